/*
 * Scales the main window's content to fit the current screen, owns the tray icon, and reacts to
 * application messages published elsewhere. The constructor subscribes to open, close, quit and
 * service-toggle messages. Handlers that need an answer show a modal dialog and write its result
 * back into the message; the others show the window or switch the tray icon. Hiding the window
 * triggers Product.Close, so concealing it leads into the close-message flow. Size is recomputed
 * after load and on every move, DPI change and display-settings change. Initiate shows the startup
 * balloon and sets the icon to the current service state.
 */
using TalvaVel.Common.Extensions;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TalvaVel.Shared.Visuals.Windows
{
    internal partial class MainWindow : BaseWindow
    {
        /// <summary>
        /// Design size in device-independent units, matching the XAML size; the content is never
        /// scaled above it.
        /// </summary>
        private const double _defaultHeight = 736;
        private const double _defaultWidth = 592;
        /// <summary>
        /// Differences of one unit or less are ignored, so tiny rounding changes don't cause
        /// repeated resizing while LocationChanged keeps calling UpdateSize.
        /// </summary>
        private const double _tolerance = 1;

        public static readonly DependencyProperty ActiveIconProperty =
            DependencyProperty.Register("ActiveIcon", typeof(ImageSource), typeof(MainWindow));
        public static readonly DependencyProperty InactiveIconProperty =
            DependencyProperty.Register("InactiveIcon", typeof(ImageSource), typeof(MainWindow));

        public MainWindow()
        {
            InitializeComponent();
            Loaded += HandleWindowLoaded;
            IsVisibleChanged += HandleWindowVisibleChanged;
            Publisher<ProductClosed>.Subscribe(HandleProductClosed);
            Publisher<ProductOpened>.Subscribe(HandleProductOpened);
            Publisher<ProductQuitting>.Subscribe(HandleProductQuitting);
            Publisher<ServiceToggling>.Subscribe(HandleServiceToggling);
            Publisher<ServiceToggled>.Subscribe(HandleServiceToggled);
        }

        public void Initiate()
        {
            ShowNotification();
            UpdateTrayIcon(Service.Enabled);
        }

        public ImageSource ActiveIcon
        {
            get { return (ImageSource)GetValue(ActiveIconProperty); }
            set { SetValue(ActiveIconProperty, value); }
        }

        public ImageSource InactiveIcon
        {
            get { return (ImageSource)GetValue(InactiveIconProperty); }
            set { SetValue(InactiveIconProperty, value); }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Removes the handler from the static SystemEvents event, which would otherwise keep a
            // reference to this window.
            SystemEvents.DisplaySettingsChanged -= HandleDisplaySettingsChanged;
        }

        private void HandleWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Fixes the grid at the Viewbox's first laid-out size, so later shrinking scales the
            // content as one piece instead of reflowing it.
            ContentGrid.Width = MainViewbox.ActualWidth;
            ContentGrid.Height = MainViewbox.ActualHeight;
            // These handlers are attached only after load, so UpdateSize always runs on a laid-out
            // window that has a handle.
            LocationChanged += HandleWindowLocationChanged;
            DpiChanged += HandleWindowDpiChanged;
            SystemEvents.DisplaySettingsChanged += HandleDisplaySettingsChanged;
            UpdateSize();
        }

        private void HandleWindowLocationChanged(object sender, EventArgs e)
        {
            UpdateSize();
        }

        private void HandleWindowDpiChanged(object sender, System.Windows.DpiChangedEventArgs e)
        {
            UpdateSize();
        }

        private void HandleDisplaySettingsChanged(object sender, EventArgs e)
        {
            UpdateSize();
        }

        private void HandleProductClosed(ProductClosed message)
        {
            // Starts from the message's own Silenced value, so a silent close keeps it unchanged.
            // Otherwise the dialog's checkbox decides, and the result is written back into the
            // message.
            message.Silenced = this.Sync(() =>
            {
                bool silenced = message.Silenced;

                if (message.Silent == false)
                {
                    CloseWindow window = new CloseWindow
                    {
                        Icon = ActiveIcon,
                        Owner = this,
                        Caption = Caption
                    };
                    window.DisplayModal();
                    silenced = window.Silenced;
                }

                return silenced;
            });
        }

        private void HandleProductOpened(ProductOpened message)
        {
            this.Dispatch(() =>
            {
                Display();
            });
        }

        private void HandleProductQuitting(ProductQuitting message)
        {
            // QuitWindow.Canceled starts true, so quitting goes ahead only when Quit is clicked.
            message.Cancel = this.Sync(() =>
            {
                QuitWindow window = new QuitWindow
                {
                    Icon = ActiveIcon,
                    Owner = this,
                    Caption = Caption
                };
                window.DisplayModal();
                return window.Canceled;
            });
        }

        private void HandleServiceToggling(ServiceToggling message)
        {
            message.Cancel = this.Sync(() =>
            {
                bool cancel = false;

                // Only turning the service off asks for confirmation; turning it on is never
                // cancelled here.
                if (message.Enabled)
                {
                    DisableWindow window = new DisableWindow
                    {
                        Icon = ActiveIcon,
                        Owner = this,
                        Caption = Caption
                    };
                    window.DisplayModal();
                    cancel = window.Canceled;
                }

                return cancel;
            });
        }

        private void HandleServiceToggled(ServiceToggled toggled)
        {
            this.Dispatch(() =>
            {
                UpdateTrayIcon(toggled.Enabled);
            });
        }

        private void HandleTrayDoubleClick(object sender, RoutedEventArgs e)
        {
            // Double-click and left mouse-up on the tray icon both open the product.
            Product.Open();
        }

        private void HandleLeftMouseClick(object sender, RoutedEventArgs e)
        {
            Product.Open();
        }

        private void HandleOpenClick(object sender, RoutedEventArgs e)
        {
            Product.Open();
        }

        private void HandleProductToggleClick(object sender, RoutedEventArgs e)
        {
            Product.Toggle();
        }

        private void HandleServiceToggleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Service.Toggle();
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void HandleQuitClick(object sender, RoutedEventArgs e)
        {
            Product.Quit();
        }

        private void HandleWindowVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible == false)
            {
                // Any hide, including the title-bar close that the base converts to Conceal, leads
                // to Product.Close.
                this.Post(() =>
                {
                    Product.Close();
                });
            }
        }

        private void UpdateSize()
        {
            try
            {
                // The work area comes in physical pixels and is converted to WPF units using the
                // DPI scale. Example: 1920×1040 at 150% gives 1280×693.3. That yields scales of
                // 2.16 and 0.942, so contentScale is 0.942 and the window becomes about
                // 557.7×693.3.
                Rectangle area = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea;
                DpiScale dpiScale = VisualTreeHelper.GetDpi(this);
                double width = area.Width / dpiScale.DpiScaleX;
                double height = area.Height / dpiScale.DpiScaleY;
                double widthScale = width / _defaultWidth;
                double heightScale = height / _defaultHeight;
                // Capped at 1, so the window never grows beyond its design size on large screens.
                double contentScale = Math.Min(1, Math.Min(widthScale, heightScale));
                double resizeHeight = _defaultHeight * contentScale;
                double resizeWidth = _defaultWidth * contentScale;

                if (Math.Abs(resizeWidth - Width) > _tolerance ||
                    Math.Abs(resizeHeight - Height) > _tolerance)
                {
                    // Dispatcher processing is held off while height, width and transform change,
                    // so they take effect together.
                    using (Dispatcher.DisableProcessing())
                    {
                        Height = resizeHeight;
                        Width = resizeWidth;
                        // Scales the fixed-size content grid down to fit the smaller window.
                        MainViewbox.LayoutTransform = new ScaleTransform(contentScale, contentScale);
                    }
                }
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void ShowNotification()
        {
            try
            {
                string title = "Notification";
                string text = "App will continue working in background on start up, for more convenient use.";
                Tray.ShowBalloonTip(title, text, BalloonIcon.None);
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void UpdateTrayIcon(bool enabled)
        {
            try
            {
                // The icons are cast with as, so an ImageSource that is not a BitmapImage is set
                // as null. Tray errors are logged and swallowed.
                Tray.IconSource = enabled ? ActiveIcon as BitmapImage : InactiveIcon as BitmapImage;
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }
    }
}
