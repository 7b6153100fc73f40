/*
 * Code-behind for the view that shows its window's Body, the product's own controls; the constructor
 * only loads the markup.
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
