/*
 * Tests how CmdCalculateLigandsTimePlots chooses, separately for the kinetics plots and the
 * titration plot, between an automatic range around Kd, the range typed into the CHigh, CLow and
 * CPoints fields, and leaving the plot as it is. A typed range is used only when IsAuto is off and
 * that plot's manual-calc flag is on. With both flags on, a typed field that fails sets its
 * warning and leaves both plots as they were.
 */
using System.Linq;
using Xunit;

namespace Build.Tests
{
    /// <summary>
    /// The choice between the automatic range, the typed range and no new plot, and the warnings
    /// of a typed range that fails.
    /// </summary>
    public class PlotCalculationTests : ViewModelTest
    {
        [Theory]
        [InlineData(true, true, false, "automatic", "automatic")]
        [InlineData(false, true, false, "typed", "kept")]
        [InlineData(false, false, true, "kept", "typed")]
        public void CalculateLigandsTimePlots_AutomaticInAutoMode_TypedOnlyWhileManualCalc(bool isAuto, bool isManualCalc, bool isManualCalc2, string kinetics, string titration)
        {
            // Kept references let Assert.Same prove that a plot was not replaced.
            var timePlots = Kinetic.LigandsTimePlots;
            var concentrationPlot = Kinetic.LigandsConcentrationPlot;
            Kinetic.CHigh = "1E-08";
            Kinetic.CLow = "1E-10";
            Kinetic.CPoints = "3";
            Kinetic.CHigh2 = "1E-07";
            Kinetic.CLow2 = "1E-09";
            Kinetic.CPoints2 = "3";
            // Seeding the warnings with "old" shows which of them the command rewrites.
            Kinetic.CHighWarning = Kinetic.CHighWarning2 = "old";
            // IsAuto outranks both manual flags: the first row gets automatic plots for both,
            // although IsManualCalc2 is off.
            Kinetic.IsAuto = isAuto;
            Kinetic.IsManualCalc = isManualCalc;
            Kinetic.IsManualCalc2 = isManualCalc2;

            VM.CmdCalculateLigandsTimePlots.Execute("");

            // Typed: evenly on a log scale. Automatic: three points around Kd, spaced by 3 and 2,
            // written back as the range. Kept: the plot and its warnings stay as they were.
            if (kinetics == "kept")
            {
                Assert.Same(timePlots, Kinetic.LigandsTimePlots);
            }
            else
            {
                // Typed 1E-10 to 1E-08 in three points puts the middle point at 1E-09. Automatic
                // kinetics uses Kd = 1.25E-09 times 1/3, 1 and 3, and automatic titration uses
                // 1/2, 1 and 2.
                Assert.Equal(kinetics == "typed" ? new[] { 1E-10, 1E-09, 1E-08 } : new[] { 1.25E-09 / 3, 1.25E-09, 3.75E-09 },
                    Kinetic.LigandsTimePlots.Select(p => p.Concentration), new NearComparer());
            }
            Assert.Equal(kinetics == "automatic" ? "3.75E-09" : "1E-08", Kinetic.CHigh);
            // A plot that is recalculated clears its warning to an empty string.
            Assert.Equal(kinetics == "kept" ? "old" : "", Kinetic.CHighWarning);
            if (titration == "kept")
            {
                Assert.Same(concentrationPlot, Kinetic.LigandsConcentrationPlot);
            }
            else
            {
                Assert.Equal(titration == "typed" ? new[] { 1E-09, 1E-08, 1E-07 } : new[] { 6.25E-10, 1.25E-09, 2.5E-09 },
                    Kinetic.LigandsConcentrationPlot.Select(p => p.Concentration), new NearComparer());
            }
            Assert.Equal(titration == "automatic" ? "6.25E-10" : "1E-09", Kinetic.CLow2);
            Assert.Equal(titration == "kept" ? "old" : "", Kinetic.CHighWarning2);
        }

        /// <summary>
        /// Text that is no number and zero both warn on CHigh, a CLow above CHigh warns on CLow,
        /// and one point or a fractional count warns on CPoints.
        /// </summary>
        [Theory]
        [InlineData("none", "1E-10", "3", true, false, false)]
        [InlineData("0", "1E-10", "3", true, false, false)]
        [InlineData("1E-08", "1E-07", "3", false, true, false)]
        [InlineData("1E-08", "1E-10", "1", false, false, true)]
        [InlineData("1E-08", "1E-10", "2.5", false, false, true)]
        public void CalculateLigandsTimePlots_BadTypedField_WarnsAndKeepsPlots(string cHigh, string cLow, string cPoints, bool highWarned, bool lowWarned, bool pointsWarned)
        {
            var timePlots = Kinetic.LigandsTimePlots;
            var concentrationPlot = Kinetic.LigandsConcentrationPlot;
            // Both manual flags are on, so both typed ranges are parsed and both must fail the
            // same way.
            Kinetic.IsAuto = false;
            Kinetic.IsManualCalc = Kinetic.IsManualCalc2 = true;
            Kinetic.CHigh = Kinetic.CHigh2 = cHigh;
            Kinetic.CLow = Kinetic.CLow2 = cLow;
            Kinetic.CPoints = Kinetic.CPoints2 = cPoints;
            Kinetic.CHighWarning = Kinetic.CLowWarning = Kinetic.CPointsWarning = "old";
            Kinetic.CHighWarning2 = Kinetic.CLowWarning2 = Kinetic.CPointsWarning2 = "old";

            VM.CmdCalculateLigandsTimePlots.Execute("");

            Assert.Same(timePlots, Kinetic.LigandsTimePlots);
            Assert.Same(concentrationPlot, Kinetic.LigandsConcentrationPlot);
            Assert.Equal(new[] { highWarned, lowWarned, pointsWarned },
                new[] { Kinetic.CHighWarning, Kinetic.CLowWarning, Kinetic.CPointsWarning }.Select(w => w != "").ToArray());
            Assert.Equal(new[] { highWarned, lowWarned, pointsWarned },
                new[] { Kinetic.CHighWarning2, Kinetic.CLowWarning2, Kinetic.CPointsWarning2 }.Select(w => w != "").ToArray());
            // A comparison with an empty string cannot tell "old" from a new warning, so this
            // checks that those four warnings were rewritten.
            Assert.DoesNotContain("old", new[] { Kinetic.CHighWarning, Kinetic.CLowWarning, Kinetic.CPointsWarning, Kinetic.CHighWarning2 });
        }
    }
}
