/*
 * Code-behind for an empty view; the constructor only loads the markup.
 */
namespace TalvaVel.Shared.Visuals.Components
{
	internal partial class ActiveComponent : BaseComponent
    {
		public ActiveComponent()
		{
			InitializeComponent();
		}
	}
}
