/*
 * A common UserControl base for the components; it adds no members or behaviour.
 */
using System.Windows.Controls;

namespace TalvaVel.Shared.Visuals.Components
{
	internal class BaseComponent : UserControl
	{
		public BaseComponent()
		{
		}
	}
}
