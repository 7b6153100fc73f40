/*
 * Shows either a Start or a Stop button depending on Started. A click raises a bubbling Start or
 * Stop routed event and then flips Started, which swaps the visible button. Setting Started from
 * code only swaps the buttons and raises no event.
 */
using System.Windows;
using TalvaVel.Shared.Visuals.Controls;

namespace TalvaVel.Vision.Visuals.Controls
{
    internal partial class StartButtonControl : BaseControl
    {
        public static readonly DependencyProperty StartedProperty =
            DependencyProperty.Register
            (
                nameof(Started),
                typeof(bool),
                typeof(StartButtonControl),
                new PropertyMetadata(false, OnStartedChanged)
            );

        /// <summary>
        /// Bubbling lets any parent handle Start or Stop without holding a reference to this
        /// control.
        /// </summary>
        public static readonly RoutedEvent StartEvent =
            EventManager.RegisterRoutedEvent(
                "Start",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(StartButtonControl)
            );

        public static readonly RoutedEvent StopEvent =
            EventManager.RegisterRoutedEvent(
                "Stop",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(StartButtonControl)
            );

        public bool Started
        {
            get => (bool)GetValue(StartedProperty);
            set => SetValue(StartedProperty, value);
        }

        public event RoutedEventHandler Start
        {
            add => AddHandler(StartEvent, value);
            remove => RemoveHandler(StartEvent, value);
        }

        public event RoutedEventHandler Stop
        {
            add => AddHandler(StopEvent, value);
            remove => RemoveHandler(StopEvent, value);
        }

        public StartButtonControl()
        {
            InitializeComponent();

            // The default false doesn't trigger the callback, so the initial Start-only view is
            // set here.
            Update(Started);
        }

        private static void OnStartedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is StartButtonControl control && e.NewValue is bool value)
            {
                control.Update(value);
            }
        }

        private void Update(bool started)
        {
            // Both buttons share one grid cell, and exactly one of them is visible at a time.
            StopButton.Visibility = started ? Visibility.Visible : Visibility.Collapsed;
            StartButton.Visibility = started ? Visibility.Collapsed : Visibility.Visible;
        }

        private void HandleStartButtonClick(object sender, RoutedEventArgs e)
        {
            // Raised before Started changes, so handlers still read Started as false; the buttons
            // swap only afterwards.
            RaiseEvent(new RoutedEventArgs(StartEvent));

            Started = true;
        }

        private void HandleStopButtonClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(StopEvent));

            Started = false;
        }
    }
}
