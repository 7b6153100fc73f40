/*
 * Holds a true/false tracking choice shown as two toggle buttons: Attach for true and Separate for
 * false. The pair behaves like radio buttons. Checking one sets Value, and the callback then
 * re-syncs both buttons under _syncing and raises Changed.
 */
using System;
using System.Windows;
using TalvaVel.Shared.Visuals.Controls;
using TalvaVel.Vision.Utilities;

namespace TalvaVel.Vision.Visuals.Controls
{
    internal partial class TrackingControl : BaseControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(bool),
                typeof(TrackingControl),
                new PropertyMetadata(true, OnValueUpdated)
            );

        /// <summary>
        /// Set while the control changes IsChecked itself, so the Checked and Unchecked handlers
        /// ignore those changes.
        /// </summary>
        private bool _syncing;

        public event EventHandler<TrackingChangedEventArgs> Changed;

        public bool Value
        {
            get => (bool)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public TrackingControl()
        {
            InitializeComponent();

            // The default true doesn't trigger the callback, so Attach is checked and Separate
            // cleared here.
            Apply(Value);
        }

        private static void OnValueUpdated(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TrackingControl control && e.NewValue is bool value)
            {
                control.Apply(value);

                control.Changed?.Invoke(control, new TrackingChangedEventArgs(value));
            }
        }

        private void Apply(bool value)
        {
            _syncing = true;

            try
            {
                Attach.IsChecked = value;
                Separate.IsChecked = !value; 
            }
            finally
            {
                _syncing = false;
            }
        }

        private void HandleAttachChecked(object sender, RoutedEventArgs e)
        {
            if (!_syncing)
            {
                Value = true;
            }
        }

        private void HandleAttachUnchecked(object sender, RoutedEventArgs e)
        {
            // Clicking the already-checked Attach would uncheck it. Re-checking it keeps one
            // button always checked and leaves Value unchanged.
            if (!_syncing)
            {
                _syncing = true;

                Attach.IsChecked = true;

                _syncing = false;
            }
        }

        private void HandleSeparateChecked(object sender, RoutedEventArgs e)
        {
            if (!_syncing)
            {
                // Example: with Value true, clicking Separate sets Value to false. Apply then
                // unchecks Attach without re-entering the handlers, and Changed reports false.
                Value = false;
            }
        }

        private void HandleSeparateUnchecked(object sender, RoutedEventArgs e)
        {
            if (!_syncing)
            {
                _syncing = true;

                Separate.IsChecked = true;

                _syncing = false;
            }
        }
    }
}
