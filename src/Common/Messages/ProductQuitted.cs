/*
 * Published once quitting has been confirmed, right before the application shuts down.
 */
namespace TalvaVel.Common.Messages
{
    internal class ProductQuitted
    {
    }
}
