/*
 * Asks whether to turn the service off. Disable clears Canceled and hides the dialog, while Cancel
 * only hides it; either way the modal session ends.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace TalvaVel.Shared.Visuals.Windows
{
    internal partial class DisableWindow : BaseWindow
    {
        public DisableWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts true, so any way of dismissing the dialog other than Disable, including the
        /// title-bar close, counts as cancelled.
        /// </summary>
        public bool Canceled
        {
            get;
            private set;
        } = true;

        private void HandleDisableClick(object sender, RoutedEventArgs e)
        {
            Canceled = false;
            Conceal();
        }

        private void HandleCancelClick(object sender, RoutedEventArgs e)
        {
            Conceal();
        }

        private void HandleRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Opens the link's address through the shell. Handled is set only on success; a
                // failure is logged and the event is left unhandled.
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
                e.Handled = true;
            }
            catch (Exception error)
            {
                Common.Utilities.Logger.Error(error);
            }
        }
    }
}
