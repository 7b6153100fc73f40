using System.Linq;
using TalvaVel.Vision.Utilities;
using Xunit;

namespace TalvaVel.Tests
{
    public class IndexTests
    {
        /// <summary>
        /// Applies a lens to an opaque colour as the Magnification API does: the row vector
        /// (r, g, b, 1, 1) times the matrix, of which the first three outputs are returned.
        /// </summary>
        private static float[] Apply(Lenses lens, float red, float green, float blue)
        {
            var matrix = Index.Find(lens).Data;
            var input = new[] { red, green, blue, 1, 1 };

            return Enumerable.Range(0, 3)
                .Select(column => Enumerable.Range(0, 5).Sum(row => input[row] * matrix[(row * 5) + column]))
                .ToArray();
        }

        private static void AssertColour(float[] expected, float[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (var i = 0; i < expected.Length; ++i)
            {
                Assert.Equal(expected[i], actual[i], 3);
            }
        }

        [Fact]
        public void LensesChangeColoursAsDescribedAndAnUnlistedValueChangesNothing()
        {
            AssertColour(new[] { 1f, 0f, 0.2f }, Apply(Lenses.ProtanNatural, 1, 0, 0));
            AssertColour(new[] { 0.2f, 0.2f, 1f }, Apply(Lenses.TritanNatural, 0, 0, 1));
            AssertColour(new[] { 0.35f, 0.35f, 0.35f }, Apply(Lenses.HighContrast, 0.5f, 0.5f, 0.5f));
            AssertColour(new[] { 1f, 1f, 1.2f }, Apply(Lenses.FogRemover, 1, 1, 1));
            AssertColour(new[] { 0f, 0.9f, 0f }, Apply(Lenses.GreenContrast, 1, 1, 1));
            AssertColour(new[] { 0.3f, 0.6f, 0.9f }, Apply((Lenses)999, 0.3f, 0.6f, 0.9f));
        }
    }
}
