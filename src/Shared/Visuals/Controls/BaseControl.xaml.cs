/*
 * Empty user-control base for control types; it adds no members.
 */
using System.Windows.Controls;

namespace TalvaVel.Shared.Visuals.Controls
{
    internal class BaseControl : UserControl
    {
    }
}
