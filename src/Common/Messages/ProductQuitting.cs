/*
 * Published when the user asks to quit; a handler that sets Cancel keeps the application running.
 */
namespace TalvaVel.Common.Messages
{
    internal class ProductQuitting
    {
        public bool Cancel { get; set; }
    }
}
