/*
 * Published when the product is opened, so the main window shows itself on its home tab.
 */
namespace TalvaVel.Common.Messages
{
    internal class ProductOpened
    {
    }
}
