/*
 * The colour-correction lenses that Index maps to colour matrices; NormalVision leaves colours as
 * they are.
 */
namespace TalvaVel.Vision.Utilities
{
    internal enum Lenses
    {
        NormalVision,
        ProtanNatural,
        ProtanHighlighter,
        ProtanContrast,
        DeutanNatural,
        DeutanHighlighter,
        DeutanContrast,
        TritanNatural,
        TritanHighlighter,
        TritanContrast,
        HighContrast,
        FogRemover,
        GreenContrast
    }
}
