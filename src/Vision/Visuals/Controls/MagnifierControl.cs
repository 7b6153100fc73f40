/*
 * Hosts a native magnifier child window inside WPF and keeps it in step with the lens, zoom, size
 * and cursor position. BuildWindowCore creates the window and then pushes the exclusion list, the
 * colour scheme and the zoom. Before that, Lens and Zoom only store values; afterwards they also
 * update the window. Size and DPI changes resize the window in physical pixels, and Refresh
 * combines that size with the zoom to pick the screen area around a point. Native failures are
 * logged rather than thrown, except when creation fails.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using TalvaVel.Common.Natives.Libraries;
using TalvaVel.Common.Utilities;
using TalvaVel.Vision.Native.Libraries;
using TalvaVel.Vision.Native.WinUser;
using static TalvaVel.Vision.Native.WinUser.Constants;
using TalvaVel.Vision.Utilities;

namespace TalvaVel.Vision.Visuals.Controls
{
    internal class MagnifierControl : HwndHost
    {
        /// <summary>
        /// Evaluated once per process. In the designer a plain placeholder window is built and
        /// _handle stays zero, so every magnifier call below is skipped; DestroyWindowCore
        /// destroys whichever window BuildWindowCore returned.
        /// </summary>
        private static readonly bool IsInDesignMode = DesignerProperties.GetIsInDesignMode(new DependencyObject());

        private IntPtr _handle = IntPtr.Zero;

        private Lenses _lens;

        /// <summary>
        /// Host size in device pixels as last set by Resize. Both are zero until the first resize,
        /// and Refresh does nothing while either is zero.
        /// </summary>
        private int _physicalHeight;
        private int _physicalWidth;
        
        private float _zoom = 2.0f;

        public Lenses Lens
        {
            get => _lens;
            set => ApplyLens(value);
        }

        public float Zoom
        {
            get => _zoom;
            set => ApplyZoom(value);
        }

        /// <summary>
        /// Example: a 400×300 pixel window at zoom 2 on a screen spanning 0–1920 wide gives a
        /// 200×150 source area, so point (1000, 500) maps to a top-left of (900, 425). At x = 30
        /// the value 30 − 100 is raised to the left edge. At x = 1900 the value 1800 is lowered to
        /// 1920 − 200 = 1720, so the area stays on screen.
        /// </summary>
        public void Refresh(int x, int y)
        {
            try
            {
                if (!IsInDesignMode && _handle != IntPtr.Zero && _physicalWidth > 0 && _physicalHeight > 0)
                {
                    var rectangle = new Rectangle
                    {
                        X = Math.Max(Screen.Left, x - (int)(_physicalWidth / (2.0f * _zoom))),
                        Y = Math.Max(Screen.Top, y - (int)(_physicalHeight / (2.0f * _zoom))),

                        Width = (int)(_physicalWidth / _zoom),
                        Height = (int)(_physicalHeight / _zoom)
                    };
                    rectangle.X = Math.Min(Screen.Right - rectangle.Width, rectangle.X);
                    rectangle.Y = Math.Min(Screen.Bottom - rectangle.Height, rectangle.Y);

                    Magnifier.SourceWindow(_handle, rectangle);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        protected override HandleRef BuildWindowCore(HandleRef parent)
        {
            if (IsInDesignMode)
            {
                IntPtr designHandle = User32.CreateWindowEx(
                    WindowStylesEx.WS_EX_LEFT,
                    "Static",
                    "",
                    WindowStyles.WS_CHILD | WindowStyles.WS_VISIBLE,
                    0, 
                    0,
                    100,
                    100, 
                    parent.Handle,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    IntPtr.Zero
                );

                return new HandleRef(this, designHandle);
            }

            var instanceHandle = Kernel32.GetModuleHandle(null);

            // The "Magnifier" class belongs to the Windows Magnification API. If that class is
            // unavailable, CreateWindowEx returns zero and the check below throws.
            _handle = User32.CreateWindowEx(
                WindowStylesEx.WS_EX_LEFT,
                "Magnifier",
                "MagnifierControl",
                WindowStyles.WS_CHILD | WindowStyles.WS_VISIBLE | WindowStyles.WS_CLIPSIBLINGS | WindowStyles.WS_CLIPCHILDREN,
                0,
                0,
                100,
                100,
                parent.Handle,
                IntPtr.Zero,
                instanceHandle,
                IntPtr.Zero
            );

            if (_handle == IntPtr.Zero)
            {
                throw new InvalidOperationException(nameof(BuildWindowCore));
            }

            // The tool's own top-level window is passed to ExcludeWindow so the magnifier doesn't
            // capture it into the magnified image.
            var applicationHandle = ((HwndSource)PresentationSource.FromVisual(this)).Handle;

            Magnifier.ExcludeWindow(_handle, new[] { applicationHandle });

            // A lens or zoom set before the window existed was only stored; both are applied here.
            Magnifier.ColorWindow(_handle, Index.Find(_lens));

            Magnifier.MagnifyWindow(_handle, _zoom);

            return new HandleRef(this, _handle);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            if (hwnd.Handle != IntPtr.Zero)
            {
                User32.DestroyWindow(hwnd.Handle);

                // Zeroed so that the property setters, Resize and Refresh skip the destroyed
                // window.
                _handle = IntPtr.Zero;
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // WPF sizes are in device-independent units; the DPI scale converts them to the pixel
            // size the native window needs.
            Resize(sizeInfo.NewSize, VisualTreeHelper.GetDpi(this));
        }

        protected override void OnDpiChanged(DpiScale oldDpi, DpiScale newDpi)
        {
            base.OnDpiChanged(oldDpi, newDpi);

            // After a DPI change the logical size can stay the same while the pixel size changes,
            // so the window is resized with the new scale.
            Resize(RenderSize, newDpi);
        }

        private void ApplyLens(Lenses lens)
        {
            try
            {
                if (_lens != lens)
                {
                    _lens = lens;
                    
                    if (_handle != IntPtr.Zero)
                    {
                        Magnifier.ColorWindow(_handle, Index.Find(_lens));
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private void ApplyZoom(float zoom)
        {
            try
            {
                // Values below 1 are raised to 1, so 0.5 magnifies at 1×. Changes smaller than
                // 0.0001 count as no change and make no native call.
                if (zoom < 1)
                {
                    zoom = 1;
                }

                if (Math.Abs(_zoom - zoom) > 0.0001f)
                {
                    _zoom = zoom;
                    
                    if (_handle != IntPtr.Zero)
                    {
                        Magnifier.MagnifyWindow(_handle, _zoom);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private void Resize(Size size, DpiScale dpi)
        {
            try
            {
                if (!IsInDesignMode && _handle != IntPtr.Zero)
                {
                    // Example: 200×150 units at a 1.5 scale become 300×225 pixels; each side is
                    // kept at least 1.
                    var height = Math.Max(1, (int)Math.Round(size.Height * dpi.DpiScaleY));
                    var width = Math.Max(1, (int)Math.Round(size.Width * dpi.DpiScaleX));
                    
                    if (width != _physicalWidth || height != _physicalHeight)
                    {
                        _physicalWidth = width;
                        _physicalHeight = height;

                        // Called only when the pixel size differs. The window is placed at 0,0 of
                        // the host area without changing z-order or activation.
                        User32.SetWindowPos(
                            _handle,
                            IntPtr.Zero,
                            0,
                            0,
                            width,
                            height,
                            SetWindowPosFlags.SWP_NOZORDER | SetWindowPosFlags.SWP_NOACTIVATE
                        );
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
    }
}
