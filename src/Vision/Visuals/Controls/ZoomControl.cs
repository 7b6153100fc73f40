/*
 * Holds a zoom factor that is bound two-way to a slider and clamped between Minimum and Maximum.
 * Changed is raised with the clamped value whenever that value actually changes.
 */
using System;
using System.Windows;
using TalvaVel.Shared.Visuals.Controls;
using TalvaVel.Vision.Utilities;

namespace TalvaVel.Vision.Visuals.Controls
{
    internal partial class ZoomControl : BaseControl
    {
        /// <summary>
        /// Coercion runs before the change callback, so Changed never reports a value outside 1 to
        /// 4, and clamping to the current value raises nothing.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(float),
                typeof(ZoomControl),
                new FrameworkPropertyMetadata(
                    Default,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnValueChanged,
                    OnCoerceValue
                )
            );

        private const float Default = 2.0f;

        public event EventHandler<ZoomChangedEventArgs> Changed;

        public float Value
        {
            get => (float)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public float Minimum { get; } = 1.0f;

        public float Maximum { get; } = 4.0f;

        public ZoomControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clamps out-of-range values: 5 becomes 4 and 0.5 becomes 1. Input that isn't a float is
        /// returned unchanged.
        /// </summary>
        private static object OnCoerceValue(DependencyObject d, object baseValue)
        {
            if (d is ZoomControl control && baseValue is float value)
            {
                if (value < control.Minimum)
                {
                    return control.Minimum;
                }

                if (value > control.Maximum)
                {
                    return control.Maximum;
                }

                return value;
            }

            return baseValue;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ZoomControl control && e.NewValue is float value)
            {
                // Fires for slider moves and code assignments alike, since both go through the
                // property.
                control.Changed?.Invoke(control, new ZoomChangedEventArgs(value));
            }
        }
    }
}
