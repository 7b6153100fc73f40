/*
 * Ties the magnifier's option controls to saved preferences and to a single magnifier window. The
 * constructor copies stored values into the controls. Each change handler pushes the new value
 * into the open magnifier, if there is one, and then saves it. Start builds the window on first
 * use or shows the existing one, and the Closed handler clears the reference so the next start
 * builds a fresh window. Every handler catches and logs its own exceptions, so a failing control
 * or preference never reaches the UI.
 */
using TalvaVel.Common;
using TalvaVel.Common.Utilities;
using TalvaVel.Shared.Visuals.Windows;
using TalvaVel.Vision.Utilities;
using TalvaVel.Vision.Visuals.Controls;
using TalvaVel.Vision.Visuals.Windows;
using System;
using System.Windows;

namespace TalvaVel.Vision.Visuals.Components
{
    internal partial class BodyComponent
    {
        /// <summary>
        /// Null while no magnifier is open; ShowMagnifier sets it and only the Closed handler
        /// clears it.
        /// </summary>
        private MagnifierWindow? _magnifier;

        public BodyComponent()
        {
            this.InitializeComponent();

            // If reading one preference fails, the controls after it keep whatever value they
            // start with, and the failure is only logged.
            try
            {
                this.Diameter.Value = Preferences.Instance.Diameter;
                this.Lens.Value = Preferences.Instance.Lens;
                this.Tracking.Value = Preferences.Instance.Tracking;
                this.Zoom.Value = Preferences.Instance.Zoom;
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }

        private void HandleDiameterChanged(object sender, DiameterChangedEventArgs e)
        {
            try
            {
                // The live update runs before the save, so an exception from the window skips the
                // save and is only logged.
                if (this._magnifier is not null)
                {
                    this._magnifier.Diameter = e.Value;
                }

                Preferences.Instance.Diameter = e.Value;
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }

        private void HandleLensesChanged(object sender, LensesChangedEventArgs e)
        {
            try
            {
                if (this._magnifier is not null)
                {
                    this._magnifier.Lens = e.Value;
                }

                Preferences.Instance.Lens = e.Value;
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }

        private void HandleTrackingChanged(object sender, TrackingChangedEventArgs e)
        {
            try
            {
                if (this._magnifier is not null)
                {
                    this._magnifier.Tracking = e.Value;
                }

                Preferences.Instance.Tracking = e.Value;
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }

        private void HandleZoomChanged(object sender, ZoomChangedEventArgs e)
        {
            try
            {
                if (this._magnifier is not null)
                {
                    this._magnifier.Zoom = e.Value;
                }

                Preferences.Instance.Zoom = e.Value;
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }

        /// <summary>
        /// ShowMagnifier logs its own failures, so the usage events are still recorded even when
        /// the window could not be shown.
        /// </summary>
        private void HandleStartClick(object sender, RoutedEventArgs e)
        {
            this.ShowMagnifier();
            this.TrackAppPlayed();
        }

        private void HandleStopClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._magnifier is not null)
                {
                    // Closing raises Closed, which runs HandleMagnifierClosed to drop the
                    // reference and reset the start button.
                    this._magnifier.Close();
                }
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }

        private void HandleMagnifierClosed(object? sender, EventArgs e)
        {
            try
            {
                // A closed WPF window cannot be shown again, so the reference is dropped and the
                // next start creates a new window.
                this._magnifier!.Closed -= this.HandleMagnifierClosed;
                this._magnifier = null;
                this.Runner.Started = false;
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }

        private void ShowMagnifier()
        {
            try
            {
                if (this._magnifier is null)
                {
                    Window parent = Window.GetWindow(this);
                    // A parent deriving from BaseWindow supplies its Caption; any other window
                    // supplies its plain Title.
                    string title = parent is BaseWindow main ? main.Caption : parent.Title;

                    // The owner is the application's main window, and the new window starts from
                    // the controls' current values rather than from the preferences.
                    this._magnifier = new MagnifierWindow
                    {
                        Owner = Application.Current.MainWindow,
                        Title = title,
                        Diameter = this.Diameter.Value,
                        Lens = this.Lens.Value,
                        Tracking = this.Tracking.Value,
                        Zoom = this.Zoom.Value
                    };

                    this._magnifier.Closed += this.HandleMagnifierClosed;
                }

                this._magnifier.Show();
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }

        private void TrackAppPlayed()
        {
            try
            {
                // The very first start records AppPlayedFirst once and sets the persisted flag;
                // every start, the first included, also records AppPlayed.
                if (!Preferences.Instance.AppPlayed)
                {
                    Tracker.RecordCustomEvent("AppPlayedFirst");
                    Preferences.Instance.AppPlayed = true;
                }

                Tracker.RecordCustomEvent("AppPlayed");
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }
    }
}
