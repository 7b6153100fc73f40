/*
 * The view offered while the product is disabled. Its button calls Product.Enable, with no error
 * handling in this view.
 */
using TalvaVel.Common.Utilities;
using System.Windows;

namespace TalvaVel.Shared.Visuals.Components
{
	internal partial class PassiveComponent : BaseComponent
    {
		public PassiveComponent()
		{
			InitializeComponent();
		}

		private void HandleEnableClick(object sender, RoutedEventArgs e)
		{
			Product.Enable();
		}
	}
}
