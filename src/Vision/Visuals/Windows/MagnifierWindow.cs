/*
 * The magnifier itself: a small topmost window hosting a MagnifierControl. While it is open it
 * holds the Magnification API and listens to Mouse.Poll; every poll shows the screen around the
 * cursor. With Tracking on (Attach) the window also stays centred on the cursor and lets clicks
 * pass through to what lies beneath; with it off (Separate) it stays where the user puts it.
 * Diameter sets the window's size, and Lens and Zoom go to the control, before or after it shows.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using TalvaVel.Common.Utilities;
using TalvaVel.Vision.Native.Libraries;
using TalvaVel.Vision.Utilities;
using TalvaVel.Vision.Visuals.Controls;
using static TalvaVel.Vision.Native.WinUser.Constants;

namespace TalvaVel.Vision.Visuals.Windows
{
    internal class MagnifierWindow : Window
    {
        #region C'tors

        public MagnifierWindow()
        {
            // The API is started before the control's native window is built, which happens when
            // this window shows.
            this._magnification = Magnifier.Initiate();
            this._control = new MagnifierControl();

            this.Content = this._control;
            this.ResizeMode = ResizeMode.NoResize;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            this.WindowStyle = WindowStyle.ToolWindow;
            this.Diameter = Diameter.Medium;

            Mouse.Poll += this.HandleMousePoll;
        }

        #endregion

        #region Public properties

        public Diameter Diameter
        {
            get => this._diameter;

            set
            {
                this._diameter = value;

                // Sizes in device-independent units: 200, 300 and 400.
                this.Width = this.Height = value switch
                {
                    Diameter.Small => 200,
                    Diameter.Large => 400,
                    _ => 300
                };
            }
        }

        public Lenses Lens
        {
            get => this._control.Lens;
            set => this._control.Lens = value;
        }

        public bool Tracking
        {
            get => this._tracking;

            set
            {
                this._tracking = value;

                this.ApplyTracking();
            }
        }

        public float Zoom
        {
            get => this._control.Zoom;
            set => this._control.Zoom = value;
        }

        #endregion

        #region Protected methods

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Tracking set before the window had a handle is applied now.
            this.ApplyTracking();
        }

        protected override void OnClosed(EventArgs e)
        {
            Mouse.Poll -= this.HandleMousePoll;

            this._magnification.Dispose();

            base.OnClosed(e);
        }

        #endregion

        #region Private methods

        private void HandleMousePoll(object? sender, MousePollEventArgs e)
        {
            try
            {
                this._control.Refresh(e.X, e.Y);

                if (this._tracking)
                {
                    // The cursor comes in physical pixels, the window's place in device-
                    // independent units.
                    var dpi = VisualTreeHelper.GetDpi(this);

                    this.Left = (e.X / dpi.DpiScaleX) - (this.ActualWidth / 2);
                    this.Top = (e.Y / dpi.DpiScaleY) - (this.ActualHeight / 2);
                }
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }

        private void ApplyTracking()
        {
            try
            {
                var handle = new WindowInteropHelper(this).Handle;

                if (handle == IntPtr.Zero)
                {
                    return;
                }

                // A window under the cursor would take every click, so while it follows the cursor
                // it is made layered and transparent to the mouse; Separate makes it movable again.
                var style = User32.GetWindowLong(handle, WindowLongIndexes.GWL_EXSTYLE) | WindowStylesEx.WS_EX_LAYERED;

                style = this._tracking ? style | WindowStylesEx.WS_EX_TRANSPARENT : style & ~WindowStylesEx.WS_EX_TRANSPARENT;

                User32.SetWindowLong(handle, WindowLongIndexes.GWL_EXSTYLE, style);
                User32.SetLayeredWindowAttributes(handle, 0, 255, LayeredWindowAttributes.LWA_ALPHA);
            }
            catch (Exception problem)
            {
                Logger.Error(problem);
            }
        }

        #endregion

        #region Fields

        private readonly MagnifierControl _control;
        private readonly IDisposable _magnification;

        private Diameter _diameter;
        private bool _tracking = true;

        #endregion
    }
}
