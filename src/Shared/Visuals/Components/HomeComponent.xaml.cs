/*
 * Shows the content tab while the service is enabled and the service tab otherwise, and keeps a
 * start-up check box in step with Launcher.Enabled. User clicks write to Launcher.Enabled.
 * LauncherToggled messages and failed writes set the box back through RefreshStartup, which
 * detaches the handlers so that these changes are not written back.
 */
using TalvaVel.Common.Extensions;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TalvaVel.Shared.Visuals.Components
{
	internal partial class HomeComponent : BaseComponent
	{
		public HomeComponent()
		{
			InitializeComponent();
			Publisher<ServiceToggled>.Subscribe(HandleServiceToggled);
			Publisher<LauncherToggled>.Subscribe(HandleStartupToggled);
			// The initial value is set before the handlers are attached, so it does not cause a
			// write to Launcher.
			Startup.IsChecked = Launcher.Enabled;
			Startup.Checked += HandleStartupChecked;
			Startup.Unchecked += HandleStartupUnchecked;
			Tabs.SelectedItem = Service.Enabled ? ContentTab : ServiceTab;
		}

		private void HandleServiceToggled(ServiceToggled message)
		{
			this.Dispatch(new Action(() =>
			{
				Tabs.SelectedItem = message.Enabled ? ContentTab : ServiceTab;
            }));
        }

		private void HandleStartupToggled(LauncherToggled message)
		{
			this.Dispatch(new Action(() =>
			{
				RefreshStartup(message.Enabled);
            }));
        }

		private void HandleStartupChecked(object sender, RoutedEventArgs e)
		{
			try
			{
				Launcher.Enabled = true;
            }
			catch (Exception ex)
			{
				Logger.Error(ex);
				// On failure, the box is reset to the value Launcher now reports instead of the
				// rejected one.
				RefreshStartup(Launcher.Enabled);
			}
		}

		private void HandleStartupUnchecked(object sender, RoutedEventArgs e)
		{
			try
			{
				Launcher.Enabled = false;
            }
			catch (Exception ex)
			{
				Logger.Error(ex);
				// The same reset applies when disabling fails.
				RefreshStartup(Launcher.Enabled);
			}
		}

		private void HandleServiceEnableClick(object sender, RoutedEventArgs e)
		{
			try
			{
				Service.Enable();
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

		private void RefreshStartup(bool enabled)
		{
			if (Startup.IsChecked != enabled)
			{
				Startup.Checked -= HandleStartupChecked;
				Startup.Unchecked -= HandleStartupUnchecked;
				Startup.IsChecked = enabled;
				Startup.Checked += HandleStartupChecked;
				Startup.Unchecked += HandleStartupUnchecked;
			}
		}
	}
}
