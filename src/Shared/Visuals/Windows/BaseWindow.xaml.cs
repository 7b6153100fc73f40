/*
 * Provides a base window that hides instead of closing and can act as a modal dialog by blocking
 * in a nested dispatcher frame while its owner window is disabled. DisplayModal disables the
 * owner, shows the window and blocks in the frame. When the window later becomes invisible, the
 * visibility handler re-enables the owner and ends the frame, so DisplayModal returns. Closing is
 * always cancelled and turned into Conceal, so hiding is the one path that ends a modal session.
 * Dependency properties carry the body, caption, home page and terms address for subclasses and
 * their XAML bindings.
 */
using TalvaVel.Shared.Visuals.Components;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace TalvaVel.Shared.Visuals.Windows
{
    internal class BaseWindow : Window
    {
        /// <summary>
        /// Body has no default, so it stays null until a subclass or its XAML sets it.
        /// </summary>
        public static readonly DependencyProperty BodyProperty =
            DependencyProperty.Register("Body", typeof(BaseComponent), typeof(BaseWindow));
        /// <summary>
        /// Caption defaults to "Application"; the dialogs copy their owner's caption into it and
        /// bind their title to it.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(BaseWindow), new PropertyMetadata("Application"));
        public static readonly DependencyProperty HomepageProperty =
            DependencyProperty.Register("Homepage", typeof(string), typeof(BaseWindow), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty TermsProperty =
            DependencyProperty.Register("Terms", typeof(string), typeof(BaseWindow), new PropertyMetadata("https://assets.talvavel.example/talvavel-legal-text.html"));

        /// <summary>
        /// Win32 EnableWindow; passing false stops mouse and keyboard input to the owner while a
        /// modal dialog is up.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        private static extern bool EnableWindow(nint handle, bool enable);

        /// <summary>
        /// Non-null only while DisplayModal is blocked, which is how the visibility handler knows a
        /// modal session is running.
        /// </summary>
        private DispatcherFrame _frame = null;

        public BaseWindow()
        {
            IsVisibleChanged += HandleIsVisibleChanged;
        }

        public BaseComponent Body
        {
            get { return (BaseComponent)GetValue(BodyProperty); }
            set { SetValue(BodyProperty, value); }
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public string Homepage
        {
            get { return (string)GetValue(HomepageProperty); }
            set { SetValue(HomepageProperty, value); }
        }

        public string Terms
        {
            get { return (string)GetValue(TermsProperty); }
            set { SetValue(TermsProperty, value); }
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Creates the Win32 handle before the window is first shown, so code that needs it can
            // run while the window is still hidden.
            new WindowInteropHelper(this).EnsureHandle();
            base.OnInitialized(e);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // Set after the base call, so any subscriber's choice is overridden and the window is
            // only hidden, never closed, by this route.
            e.Cancel = true;
            Conceal();
        }

        public void Conceal()
        {
            ShowActivated = false;
            Visibility = Visibility.Collapsed;
        }

        public void Display()
        {
            MoveToCenter();
            ShowActivated = false;
            // Topmost is set here and cleared after Activate, which brings the window to the front
            // without leaving it pinned above other windows.
            Topmost = true;

            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }

            Show();
            Activate();
            Topmost = false;
        }

        public void DisplayModal()
        {
            // A second modal session on the same window is refused while one is still blocked.
            if (_frame != null)
            {
                throw new InvalidOperationException();
            }

            // The owner is disabled before the frame starts, so no input reaches it during the
            // dialog.
            DisableParent();
            _frame = new DispatcherFrame();
            Display();
            // Blocks here, still pumping messages, until HandleIsVisibleChanged sets Continue to
            // false when the window is hidden.
            Dispatcher.PushFrame(_frame);
            // Cleared so the same window can be shown modally again.
            _frame = null;
        }

        public async Task DisplayModalAsync(CancellationToken cancellationToken)
        {
            // Task.Yield hands control back to the caller before DisplayModal starts blocking.
            await Task.Yield();

            // On cancellation the window is concealed, which ends the modal frame. The true
            // argument routes the callback through the captured synchronization context. A token
            // cancelled before registering runs Conceal at once, so the window is then not shown.
            using (CancellationTokenRegistration registration = cancellationToken.Register(Conceal, true))
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    DisplayModal();
                }
            }
        }

        private void MoveToCenter()
        {
            System.Windows.Rect area = SystemParameters.WorkArea;
            // Example: a work area 1920 wide with a window 400 wide gives Left = 760. If the
            // window is wider than the area, Math.Max keeps it at the area's left edge.
            Left = Math.Max(area.Left, area.Left + ((area.Width - Width) / 2));
            Top = Math.Max(area.Top, area.Top + ((area.Height - Height) / 2));
        }

        private void DisableParent()
        {
            if (Owner != null)
            {
                EnableWindow(new WindowInteropHelper(Owner).Handle, false);
            }
        }

        private void EnableParent()
        {
            if (Owner != null)
            {
                EnableWindow(new WindowInteropHelper(Owner).Handle, true);
            }
        }

        private void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a hide during a modal session ends it. The owner is re-enabled before the frame
            // stops.
            if (IsVisible == false && _frame != null)
            {
                EnableParent();
                _frame.Continue = false;
            }
        }
    }
}
