/*
 * Keeps one colour-correction lens as the control's value and shows it across four category combo
 * boxes: Natural, Highlighter, Contrast and Clarity. Each box starts with a "None" entry. When the
 * user picks a lens in any box, that writes Value. The property callback then runs Apply, which
 * resets every box to None, selects the lens only in its own category's box, and finally raises
 * Changed. The _syncing flag is held while Apply moves the selections, so the boxes'
 * SelectionChanged handlers don't feed those changes back into Value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TalvaVel.Shared.Visuals.Controls;
using TalvaVel.Vision.Utilities;

namespace TalvaVel.Vision.Visuals.Controls
{
    internal partial class LensesControl : BaseControl
    {
        /// <summary>
        /// Defaults to NormalVision. OnValueUpdated runs only when the stored value actually
        /// changes, so assigning the current lens again neither re-syncs the boxes nor raises
        /// Changed.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(Lenses),
                typeof(LensesControl),
                new PropertyMetadata(Lenses.NormalVision, OnValueUpdated)
            );

        /// <summary>
        /// True only while Apply changes combo selections; the four selection handlers check it to
        /// ignore changes the control makes itself.
        /// </summary>
        private bool _syncing;

        public Lenses Value
        {
            get => (Lenses)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Each list feeds one combo box, which shows an item's Name and uses its Value as
        /// SelectedValue. Every list starts with NormalVision so that Apply can show "None" in the
        /// boxes whose category isn't active.
        /// </summary>
        public IReadOnlyList<Lens> NaturalValues { get; } = new[]
        {
            new Lens(Lenses.NormalVision, "None", "No modification selected."),
            new Lens(Lenses.ProtanNatural, "Protan Natural", "Gently mixes Red into Blue. Best for protan daily usage."),
            new Lens(Lenses.DeutanNatural, "Deutan Natural", "Gently mixes Green into Blue. Best for deutan daily usage."),
            new Lens(Lenses.TritanNatural, "Tritan Natural", "Gently mixes Blue into Red/Green. Best for tritan daily usage."),
        };

        public IReadOnlyList<Lens> HighlighterValues { get; } = new[]
        {
            new Lens(Lenses.NormalVision, "None", "No modification selected."),
            new Lens(Lenses.ProtanHighlighter, "Protan Highlighter", "Adds Blue tint to Red objects to make them stand out."),
            new Lens(Lenses.DeutanHighlighter, "Deutan Highlighter", "Adds Blue tint to Green objects to make them stand out."),
            new Lens(Lenses.TritanHighlighter, "Tritan Highlighter", "Adds Blue info into White/Yellow to differentiate it from dark backgrounds."),
        };

        public IReadOnlyList<Lens> ContrastValues { get; } = new[]
        {
            new Lens(Lenses.NormalVision, "None", "No modification selected."),
            new Lens(Lenses.ProtanContrast, "Protan Contrast", "Makes Red darker and Green brighter to help distinguish colors."),
            new Lens(Lenses.DeutanContrast, "Deutan Contrast", "Makes Red brighter and Green darker to help distinguish colors."),
            new Lens(Lenses.TritanContrast, "Tritan Contrast", "Brightens Blue and dims surroundings to help distinguish colors."),
        };

        public IReadOnlyList<Lens> ClarityValues { get; } = new[]
        {
            new Lens(Lenses.NormalVision, "None", "No modification selected."),
            new Lens(Lenses.HighContrast, "High Contrast", "Maximizes text readability on poor contrast websites."),
            new Lens(Lenses.FogRemover, "Fog Remover", "Crushes shadows and boosts brightness to cut through cloudy vision."),
            new Lens(Lenses.GreenContrast, "Green Contrast", "Maximizes retinal response while removing visual fog."),
        };

        /// <summary>
        /// Raised after the boxes are synced, once per real change of Value, whether it came from a
        /// box, from Reset or from code.
        /// </summary>
        public event EventHandler<LensesChangedEventArgs> Changed;

        public LensesControl()
        {
            InitializeComponent();

            // The property callback doesn't run for the default value, so this first sync puts
            // every box on None at start-up; Changed is not raised here.
            Apply(Value);
        }

        private static void OnValueUpdated(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LensesControl control && e.NewValue is Lenses value)
            {
                control.Apply(value);

                control.Changed?.Invoke(control, new LensesChangedEventArgs(value));
            }
        }

        private void Apply(Lenses value)
        {
            _syncing = true;

            try
            {
                // Clearing all four boxes first means a switch of category leaves only the new box
                // showing a lens. For example, going from DeutanContrast to ProtanHighlighter puts
                // Contrast back on None.
                Natural.SelectedValue = Lenses.NormalVision;
                Highlighter.SelectedValue = Lenses.NormalVision;
                Contrast.SelectedValue = Lenses.NormalVision;
                Clarity.SelectedValue = Lenses.NormalVision;

                // NormalVision, and any lens not listed below, fall to default, which leaves every
                // box on None.
                switch (value)
                {
                    default: break;
                    case Lenses.ProtanNatural:
                    case Lenses.DeutanNatural:
                    case Lenses.TritanNatural: Natural.SelectedValue = value; break;
                    case Lenses.ProtanHighlighter:
                    case Lenses.DeutanHighlighter:
                    case Lenses.TritanHighlighter: Highlighter.SelectedValue = value; break;
                    case Lenses.ProtanContrast:
                    case Lenses.DeutanContrast:
                    case Lenses.TritanContrast: Contrast.SelectedValue = value; break;
                    case Lenses.HighContrast: 
                    case Lenses.FogRemover:
                    case Lenses.GreenContrast: Clarity.SelectedValue = value; break;
                }
            }
            finally
            {
                // Cleared in finally so that an exception during syncing can't leave later user
                // picks ignored.
                _syncing = false;
            }
        }

        private void HandleResetButtonClick(object sender, RoutedEventArgs e)
        {
            // Goes through the property, so the callback resets the boxes and raises Changed; if
            // the value is already NormalVision, nothing happens.
            Value = Lenses.NormalVision;
        }

        private void HandleNaturalSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_syncing)
            {
                // Picking "None" gives NormalVision, and a null SelectedValue (no selection in the
                // box) is treated the same way.
                Value = (Lenses)(Natural.SelectedValue ?? Lenses.NormalVision);
            }
        }

        private void HandleHighlighterSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_syncing)
            {
                Value = (Lenses)(Highlighter.SelectedValue ?? Lenses.NormalVision);
            }
        }

        private void HandleContrastSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_syncing)
            {
                Value = (Lenses)(Contrast.SelectedValue ?? Lenses.NormalVision);
            }
        }

        private void HandleClaritySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_syncing)
            {
                Value = (Lenses)(Clarity.SelectedValue ?? Lenses.NormalVision);
            }
        }
    }
}
