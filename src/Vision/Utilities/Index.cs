/*
 * Maps each lens choice to a fixed 5×5 colour matrix for the Windows Magnification colour effect.
 * Each matrix is row-major. Its rows stand for input red, green, blue, alpha and a constant 1, and
 * its columns for the output channels. So each entry is that input's share of an output, and the
 * last row adds a fixed offset. Find returns one shared Scheme per lens.
 */
namespace TalvaVel.Vision.Utilities
{
    internal static class Index
    {
        public static Scheme Find(Lenses lens)
        {
            // NormalVision and any value not listed both reach the default arm, so Find never
            // returns null and falls back to the identity matrix.
            return lens switch
            {
                Lenses.ProtanNatural => ProtanNatural,
                Lenses.ProtanHighlighter => ProtanHighlighter,
                Lenses.ProtanContrast => ProtanContrast,
                Lenses.DeutanNatural => DeutanNatural,
                Lenses.DeutanHighlighter => DeutanHighlighter,
                Lenses.DeutanContrast => DeutanContrast,
                Lenses.TritanNatural => TritanNatural,
                Lenses.TritanHighlighter => TritanHighlighter,
                Lenses.TritanContrast => TritanContrast,
                Lenses.HighContrast => HighContrast,
                Lenses.FogRemover => FogRemover,
                Lenses.GreenContrast => GreenContrast,
                _ => NormalVision
            };
        }

        private static readonly Scheme NormalVision = new Scheme(new float[] {
            1, 0, 0, 0, 0,
            0, 1, 0, 0, 0,
            0, 0, 1, 0, 0,
            0, 0, 0, 1, 0,
            0, 0, 0, 0, 1
        });

        /// <summary>
        /// Blue output becomes 0.2 R + 0.8 B, so pure red (1,0,0) comes out as (1,0,0.2) while
        /// white stays white.
        /// </summary>
        private static readonly Scheme ProtanNatural = new Scheme(new float[] {
            1, 0, 0.2f, 0, 0,
            0, 1, 0, 0, 0,
            0, 0, 0.8f, 0, 0,
            0, 0, 0, 1, 0,
            0, 0, 0, 0, 1
        });

        private static readonly Scheme DeutanNatural = new Scheme(new float[] {
            1, 0, 0, 0, 0,
            0, 1, 0.2f, 0, 0,
            0, 0, 0.8f, 0, 0,
            0, 0, 0, 1, 0,
            0, 0, 0, 0, 1
        });

        /// <summary>
        /// Blue input adds 0.2 to red and green, and those two are scaled by 0.8, so pure blue
        /// (0,0,1) becomes (0.2,0.2,1) and white stays (1,1,1).
        /// </summary>
        private static readonly Scheme TritanNatural = new Scheme(new float[] {
            0.8f, 0, 0, 0, 0,
            0, 0.8f, 0, 0, 0,
            0.2f, 0.2f, 1, 0, 0,
            0, 0, 0, 1, 0,
            0, 0, 0, 0, 1
        });

        private static readonly Scheme ProtanHighlighter = new Scheme(new float[] {
            1, 0, 0.6f, 0, 0,
            0, 1, 0, 0, 0,
            0, 0, 1, 0, 0,
            0, 0, 0, 1, 0,
            0, 0, 0, 0, 1
        });

        private static readonly Scheme DeutanHighlighter = new Scheme(new float[] {
            1, 0, 0, 0, 0,
            0, 1, 0.6f, 0, 0,
            0, 0, 1, 0, 0,
            0, 0, 0, 1, 0,
            0, 0, 0, 0, 1
        });

        private static readonly Scheme TritanHighlighter = new Scheme(new float[] {
            1, 0, 0, 0, 0,
            0, 1, 0, 0, 0,
            0.3f, 0.3f, 1, 0, 0,
            0, 0, 0, 1, 0,
            0, 0, 0, 0, 1
        });

        /// <summary>
        /// Only scales channels: red to 0.6 and green to 1.3 of their input, with blue unchanged.
        /// </summary>
        private static readonly Scheme ProtanContrast = new Scheme(new float[] {
            0.6f, 0, 0, 0, 0,
            0, 1.3f, 0, 0, 0,
            0, 0, 1, 0, 0,
            0, 0, 0, 1, 0,
            0, 0, 0, 0, 1
        });

        private static readonly Scheme DeutanContrast = new Scheme(new float[] {
            1.3f, 0, 0, 0, 0,
            0, 0.6f, 0, 0, 0,
            0, 0, 1, 0, 0,
            0, 0, 0, 1, 0,
            0, 0, 0, 0, 1
        });

        private static readonly Scheme TritanContrast = new Scheme(new float[] {
            0.7f, 0, 0, 0, 0,
            0, 0.7f, 0, 0, 0,
            0, 0, 1.3f, 0, 0,
            0, 0, 0, 1, 0,
            0, 0, 0, 0, 1
        });

        /// <summary>
        /// Each colour becomes 1.3x − 0.3, which keeps 1.0 fixed and pushes lower values down, so
        /// mid-grey 0.5 becomes 0.35.
        /// </summary>
        private static readonly Scheme HighContrast = new Scheme(new float[] {
            1.3f, 0.0f, 0.0f, 0.0f, 0.0f,
            0.0f, 1.3f, 0.0f, 0.0f, 0.0f,
            0.0f, 0.0f, 1.3f, 0.0f, 0.0f,
            0.0f, 0.0f, 0.0f, 1.0f, 0.0f,
            -0.3f, -0.3f, -0.3f, 0.0f, 1.0f
        });

        /// <summary>
        /// Same pattern as HighContrast but with an offset of −0.2 and blue scaled by 1.4, so white
        /// becomes (1,1,1.2).
        /// </summary>
        private static readonly Scheme FogRemover = new Scheme(new float[] {
            1.2f, 0.0f, 0.0f, 0.0f, 0.0f,
            0.0f, 1.2f, 0.0f, 0.0f, 0.0f,
            0.0f, 0.0f, 1.4f, 0.0f, 0.0f,
            0.0f, 0.0f, 0.0f, 1.0f, 0.0f,
            -0.2f, -0.2f, -0.2f, 0.0f, 1.0f
        });

        /// <summary>
        /// The red and blue outputs are all zero, so only green is shown, set to 0.3 R + 0.9 G +
        /// 0.1 B − 0.4; white gives 0.9.
        /// </summary>
        private static readonly Scheme GreenContrast = new Scheme(new float[] {
            0.0f, 0.3f, 0.0f, 0.0f, 0.0f,
            0.0f, 0.9f, 0.0f, 0.0f, 0.0f,
            0.0f, 0.1f, 0.0f, 0.0f, 0.0f,
            0.0f, 0.0f, 0.0f, 1.0f, 0.0f,
            0.0f, -0.4f, 0.0f, 0.0f, 1.0f
        });
    }
}
