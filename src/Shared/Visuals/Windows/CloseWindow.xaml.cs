/*
 * Shows the notice that the application keeps running in the background. OK hides the dialog,
 * ending its modal session. The checkbox sets Silenced, which the caller reads afterwards.
 */
using System.Windows;

namespace TalvaVel.Shared.Visuals.Windows
{
    internal partial class CloseWindow : BaseWindow
    {
        public CloseWindow()
        {
            InitializeComponent();
        }

        public bool Silenced
        {
            get;
            private set;
        }

        private void HandleOkClick(object sender, RoutedEventArgs e)
        {
            Conceal();
        }

        private void HandleSilenceChecked(object sender, RoutedEventArgs e)
        {
            Silenced = true;
        }

        private void HandleSilenceUnchecked(object sender, RoutedEventArgs e)
        {
            Silenced = false;
        }
    }
}
