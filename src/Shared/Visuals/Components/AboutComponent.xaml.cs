/*
 * Shows an embedded web page and sends it back to its Source each time the view is loaded, logging
 * any error.
 */
using TalvaVel.Common.Utilities;
using System;

namespace TalvaVel.Shared.Visuals.Components
{
	internal partial class AboutComponent : BaseComponent
    {
		public AboutComponent()
		{
			InitializeComponent();
		}

		private void HandleLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				WebContent.Restart();
            }
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}
	}
}
