/*
 * Holds the magnifier's diameter, bound two-way to a combo box of the three sizes. Changed is
 * raised with the new value whenever that value actually changes, from the box or from code.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TalvaVel.Shared.Visuals.Controls;
using TalvaVel.Vision.Utilities;

namespace TalvaVel.Vision.Visuals.Controls
{
    internal partial class DiameterControl : BaseControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(Diameter),
                typeof(DiameterControl),
                new FrameworkPropertyMetadata(
                    Diameter.Medium,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnValueChanged
                )
            );

        public event EventHandler<DiameterChangedEventArgs> Changed;

        public Diameter Value
        {
            get => (Diameter)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public IReadOnlyList<Diameter> Values { get; } = new[]
        {
            Diameter.Small,
            Diameter.Medium,
            Diameter.Large
        };

        public DiameterControl()
        {
            InitializeComponent();
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DiameterControl control && e.NewValue is Diameter value)
            {
                control.Changed?.Invoke(control, new DiameterChangedEventArgs(value));
            }
        }
    }
}
