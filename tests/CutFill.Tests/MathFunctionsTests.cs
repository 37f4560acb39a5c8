using System.Collections;
using TerrainLib;
using Xunit;

namespace CutFill.Tests
{
    // Rules of TerrainLib.MathFunctions that every cross-section run rests on. Lines are x,y
    // pairs in ascending x; slopes are horizontal-per-vertical ratios.
    public class MathFunctionsTests
    {
        private static void AssertPoint(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
                Assert.Equal(expected[i], actual[i], 6);
        }

        // Formation (-4,0)-(4,0); ground 2 above on the left, falling through (0,0) to 2 below on
        // the right. Left cut 2:1 rises 2 over 4 to the toe (-8,2); right fill 1.5:1 falls 2 over 3
        // to (7,-2). Cut ring (-8,2),(-4,0),(0,0),(-2,2): trapezoid (4 + 6) / 2 * 2 = 10. Fill ring
        // (0,0),(4,0),(7,-2),(2,-2): (4 + 5) / 2 * 2 = 9.
        [Fact]
        public void CrossSection_SlopesMeetGroundOnBothSides_GroundCrossingFormation()
        {
            double[] ground = { -10, 2, -2, 2, 2, -2, 10, -2 };
            double[] formation = { -4, 0, 4, 0 };
            double cut, fill;
            double[] toeL, toeR;
            ArrayList cutRegions, fillRegions;

            ArrayList all = MathFunctions.CrossSectionsOfTwoLines_Mod(ground, formation, 2, 1, 1, 1.5, 4,
                out cut, out fill, MathFunctions.CutandFillSlopes.Projected_Slope,
                out toeL, out toeR, out cutRegions, out fillRegions);

            Assert.Equal(10, cut, 6);
            Assert.Equal(9, fill, 6);
            AssertPoint(new double[] { -8, 2, 0 }, toeL);
            AssertPoint(new double[] { 7, -2, 0 }, toeR);
            Assert.Equal(2, all.Count);
            Assert.Single(cutRegions);
            Assert.Single(fillRegions);
            // Left to right, each ring closed by repeating its first point.
            AssertPoint(new double[] { -8, 2, -4, 0, 0, 0, -2, 2, -8, 2 }, (double[])all[0]);
            AssertPoint(new double[] { 0, 0, 4, 0, 7, -2, 2, -2, 0, 0 }, (double[])fillRegions[0]);
        }

        // Cut only. The left cut slope from (-4,0) would meet the ground at x = -8, beyond the
        // ground's end at -6: no toe and no carried-on formation. The right pair is zero and
        // projects nothing though the ground lies above. Area is the common range only: 8 * 2.
        [Fact]
        public void CrossSection_SlopeMissingGroundOrZeroPair_GivesNoToe()
        {
            double[] ground = { -6, 2, 6, 2 };
            double[] formation = { -4, 0, 4, 0 };
            double cut, fill;
            double[] toeL, toeR;

            ArrayList all = MathFunctions.CrossSectionsOfTwoLines_Mod(ground, formation, 2, 1, 0, 0, 3,
                out cut, out fill, MathFunctions.CutandFillSlopes.Sloped, out toeL, out toeR);

            Assert.Empty(toeL);
            Assert.Empty(toeR);
            Assert.Equal(16, cut, 6);
            Assert.Equal(0, fill, 6);
            Assert.Single(all);
        }

        // Fill only, two surveyed lines without slopes: formation y = 1 + x / 2 over 0..8, ground
        // flat at 0 over 2..6. Common range 2..6, heights 2 to 4: 4 * 3 = 12.
        [Fact]
        public void CrossSection_FillOnly_OverCommonRange()
        {
            double cut, fill;
            double[] toeL, toeR;

            ArrayList all = MathFunctions.CrossSectionsOfTwoLines_Mod(new double[] { 2, 0, 6, 0 }, new double[] { 0, 1, 8, 5 },
                0, 0, 0, 0, 4, out cut, out fill, MathFunctions.CutandFillSlopes.PointofIntersection, out toeL, out toeR);

            Assert.Equal(0, cut, 6);
            Assert.Equal(12, fill, 6);
            Assert.Single(all);
            Assert.Empty(toeL);
        }

        // A slope met on a 100 % (-1) segment, where X + Y does not change along it.
        [Fact]
        public void SegmentIntersection_FindsCrossingsOnEverySlope_NullWhenApart()
        {
            AssertPoint(new double[] { 1, 1, 0 },
                MathFunctions.GetIntersectPointTwoLines2D(new double[] { 0, 2, 0 }, new double[] { 2, 0, 0 }, new double[] { 0, 0, 0 }, new double[] { 2, 2, 0 }, false));
            // Level segment against an upright one; Z taken along the first, 2 / 10 of the way.
            AssertPoint(new double[] { 2, 0, 2 },
                MathFunctions.GetIntersectPointTwoLines2D(new double[] { 0, 0, 0 }, new double[] { 10, 0, 10 }, new double[] { 2, -1, 0 }, new double[] { 2, 1, 0 }, false));
            Assert.Null(MathFunctions.GetIntersectPointTwoLines2D(new double[] { 0, 0, 0 }, new double[] { 1, 0, 0 }, new double[] { 2, -1, 0 }, new double[] { 2, 1, 0 }, false));
        }

        // The subgrade case: a 2:1 fill slope from the formation edge (0,0) against a subgrade
        // 0.3 below, whose segment starts at x = 0; the extension meets it at (-0.6, -0.3).
        [Fact]
        public void UnboundedIntersection_MeetsExtensions_NullWhenParallel()
        {
            double[] edge = { 0, 0, 0 };
            double[] slopeEnd = { -1000, -500, 0 };
            double[] sub1 = { 0, -0.3, 0 };
            double[] sub2 = { 3, -0.3, 0 };

            Assert.Null(MathFunctions.GetIntersectPointTwoLines2D(edge, slopeEnd, sub1, sub2, false));
            AssertPoint(new double[] { -0.6, -0.3, 0 }, MathFunctions.GetIntersectPointTwoLines2D(edge, slopeEnd, sub1, sub2, true));
            Assert.Null(MathFunctions.GetIntersectPointTwoLines2D(new double[] { 0, 0, 0 }, new double[] { 1, 0, 0 }, new double[] { 0, 1, 0 }, new double[] { 1, 1, 0 }, true));
        }

        [Fact]
        public void AreaAndOrientation_ReverseTurnsRingClockwise()
        {
            double[] ring = { 0, 0, 4, 0, 0, 3, 0, 0 };
            double[] work = new double[ring.Length / 2];

            Assert.True(MathFunctions.Is2DPolygoninCCW(ring));
            Assert.Equal(6, MathFunctions.GetAreaOfPolygon2D(ring), 9);
            MathFunctions.Reverse2DPolyline(ref ring, ref work);
            Assert.Equal(new double[] { 0, 0, 0, 3, 4, 0, 0, 0 }, ring);
            Assert.False(MathFunctions.Is2DPolygoninCCW(ring));
            Assert.Equal(6, MathFunctions.GetAreaOfPolygon2D(ring), 9);
        }

        // The worked example of the ground and formation sections: origin (100,50), x scale 2, y scale 10.
        [Fact]
        public void ScalingAboutOrigin_AndBoundingBox()
        {
            double[] scaled = MathFunctions.ScalingPoints(new double[] { 110, 52, 90, 51 }, new double[] { 100, 50, 0 }, 2, 10, 1, false);
            double[] min, max;
            MathFunctions.GetBoundingBox(scaled, false, out min, out max);

            Assert.Equal(new double[] { 120, 70, 80, 60 }, scaled);
            Assert.Equal(new double[] { 80, 60 }, new[] { min[0], min[1] });
            Assert.Equal(new double[] { 120, 70 }, new[] { max[0], max[1] });
        }

        // A diagonal through two corners of a closed square meets four edges at two points: each
        // corner is given once, so Length > 3 means two crossings.
        [Fact]
        public void PolylineCrossings_SharedVertexCountedOnce_EmptyWhenApart()
        {
            double[] square = { 0, 0, 2, 0, 2, 2, 0, 2, 0, 0 };

            AssertPoint(new double[] { 0, 0, 5, 2, 2, 5 }, MathFunctions.PointOfInterSectionOfTwoLWPolylines(new double[] { -1, -1, 3, 3 }, 5, square, 0));
            Assert.Empty(MathFunctions.PointOfInterSectionOfTwoLWPolylines(new double[] { 5, 5, 6, 7 }, 0, square, 0));
        }

        [Fact]
        public void Points2DList_SamePointToSixDecimals()
        {
            Points2DList list = new Points2DList();
            list.AddPoint(new double[] { 1, 2, 0 });

            Assert.True(list.ContainsPoint(new double[] { 1.0000004, 2, 0 }));
            Assert.False(list.ContainsPoint(new double[] { 1.000001, 2, 0 }));
        }
    }
}
