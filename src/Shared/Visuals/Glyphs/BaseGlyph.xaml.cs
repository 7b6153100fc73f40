/*
 * Base for glyph user controls that adds two brushes, Highlight and Surface, for derived glyph
 * XAML to bind to. Both default to transparent, so a glyph with neither set paints nothing through
 * them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalvaVel.Shared.Visuals.Glyphs
{
    internal class BaseGlyph : UserControl
    {
        public static readonly DependencyProperty HighlightProperty =
            DependencyProperty.Register("Highlight", typeof(Brush), typeof(BaseGlyph), new PropertyMetadata(Brushes.Transparent));
        public static readonly DependencyProperty SurfaceProperty =
            DependencyProperty.Register("Surface", typeof(Brush), typeof(BaseGlyph), new PropertyMetadata(Brushes.Transparent));

        public Brush Highlight
        {
            get { return (Brush)GetValue(HighlightProperty); }
            set { SetValue(HighlightProperty, value); }
        }

        public Brush Surface
        {
            get { return (Brush)GetValue(SurfaceProperty); }
            set { SetValue(SurfaceProperty, value); }
        }
    }
}
