using System.Linq;
using Xunit;

namespace Build.Tests
{
    /// <summary>
    /// Each command as the pages call it, checked against values worked out by hand from the
    /// formulas.
    /// </summary>
    public class CommandTests : ViewModelTest
    {
        [Fact]
        public void CalculateLigandsTimePlots_AutomaticRanges_GiveCurvesAroundKd()
        {
            Kinetic.ConcentrationSpacing = 2;
            Kinetic.CPoints = "3";
            Kinetic.ConcentrationSpacing2 = 3;
            Kinetic.CPoints2 = "3";

            VM.CmdCalculateLigandsTimePlots.Execute("");

            // Kd x 2^-1, Kd, Kd x 2; the lowest gives kobs = 7.5E-05, so tAss = 40000 s.
            Assert.Equal(new[] { 6.25E-10, 1.25E-09, 2.5E-09 }, Kinetic.LigandsTimePlots.Select(p => p.Concentration), new NearComparer());
            Assert.Equal(("2.50E-09", "6.25E-10", "3"), (Kinetic.CHigh, Kinetic.CLow, Kinetic.CPoints));
            var atKd = Kinetic.LigandsTimePlots[1];
            Assert.Equal(50, atKd.LigantsTimeListAss.Count);
            Assert.Equal(50, atKd.LigantsTimeListDis.Count);
            // At Kd: Req = 0.5 and kobs = 1E-04, so 0.5 (1 - e^-4) after 40000 s, then e^-3 of it
            // after the 60000 s of dissociation.
            Assert.Equal(40000, atKd.LigantsTimeListAss.Last().Time, 1E-06);
            Assert.Equal(0.490842181, atKd.LigantsTimeListAss.Last().Ligands, 1E-09);
            Assert.Equal(100000, atKd.LigantsTimeListDis.Last().Time, 1E-06);
            Assert.Equal(0.024437593, atKd.LigantsTimeListDis.Last().Ligands, 1E-09);
            // Titration at Kd / 3, Kd, 3 Kd.
            Assert.Equal(new[] { 0.25, 0.5, 0.75 }, Kinetic.LigandsConcentrationPlot.Select(p => p.Ligands), new NearComparer());
        }

        [Fact]
        public void RecalculateAffinityConstants_KonChanged_DerivesKdAndReplots()
        {
            Kinetic.Kon = 1E05;

            VM.CmdRecalculateAffinityConstatsAndTimePlots.Execute("KonChanged");

            // Kd = Koff / Kon = 5E-05 / 1E05; the automatic range reaches 9 Kd.
            Assert.Equal(5E-10, Kinetic.Kd, 1E-20);
            Assert.Equal("4.50E-09", Kinetic.CHigh);
            Assert.Equal(5E-10, Kinetic.LigandsTimePlots[2].Concentration, 1E-20);
        }

        [Fact]
        public void FillVialsKinetics_DefaultAssay_GivesRowsAndTotals()
        {
            VM.CmdFillVialsKinetics.Execute("");

            // Five rows from Kd / 9 up; all plots share tAss = 3 / (Kon Kd / 9 + Koff) = 54000 s
            // and tDis = 3 / Koff = 60000 s; the volume is 54000 x 50.
            Assert.Equal(5, SelectedAssay.VialParameters.Count);
            var first = SelectedAssay.VialParameters[0];
            Assert.Equal(("1.39E-10", "54000", "60000"), (first.Concentration, first.TimeAssociation, first.TimeDissociation));
            Assert.Equal(("2700000", "3.8E-10", "5.6E+01"), (first.Volume, first.Aos, first.Mass));
            Assert.Equal(("270000", "300000", "570000"), (SelectedAssay.TimeTotalAssociation, SelectedAssay.TimeTotalDissociation, SelectedAssay.TimeTotal));
            Assert.Equal(("2700000", "4.6E-08", "6.8E+03"), (SelectedAssay.VolumeTotal, SelectedAssay.AosTotal, SelectedAssay.MassTotal));
            Assert.True(Kinetic.IsVolumeOver5000);
        }

        [Fact]
        public void FillVialsTitration_DefaultAssay_GivesRowsAndTotals()
        {
            VM.CmdFillVialsTitration.Execute("");

            // Twelve rows from Kd x 2^-5.5; the first needs 3 / (Kon c + Koff) / 60 = 978.38 min,
            // all of them 6000 min, so each vial holds 10 x 6000 µl.
            Assert.Equal(12, SelectedAssay.VialParameters2.Count);
            var first = SelectedAssay.VialParameters2[0];
            Assert.Equal(("2.76E-11", "978.38"), (first.Concentration, first.Time));
            Assert.Equal(("60000", "1.7E-12", "2.5E-01"), (first.Volume, first.Aos, first.Mass));
            Assert.Equal(("6000", "60000"), (SelectedAssay.TimeTotal2, SelectedAssay.VolumeTotal2));
            Assert.Equal(("6.8E-09", "1.0E+03"), (SelectedAssay.AosTotal2, SelectedAssay.MassTotal2));
            Assert.True(Kinetic.IsTimeOver3Days);
        }
    }
}
