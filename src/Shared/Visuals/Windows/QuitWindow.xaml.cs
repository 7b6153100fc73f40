/*
 * Asks whether to quit. Quit clears Canceled and hides the dialog; Cancel, or closing the window
 * any other way, leaves Canceled true.
 */
using System.Windows;

namespace TalvaVel.Shared.Visuals.Windows
{
    internal partial class QuitWindow : BaseWindow
    {
        public QuitWindow()
        {
            InitializeComponent();
        }

        public bool Canceled
        {
            get;
            private set;
        } = true;

        private void HandleQuitClick(object sender, RoutedEventArgs e)
        {
            Canceled = false;
            Conceal();
        }

        private void HandleCancelClick(object sender, RoutedEventArgs e)
        {
            Conceal();
        }
    }
}
