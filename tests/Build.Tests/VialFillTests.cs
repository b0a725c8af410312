/*
 * Tests the vial rows and totals that CmdFillVialsKinetics and CmdFillVialsTitration write into
 * the selected assay. It covers rounding when times are in minutes, the IsVolumeOver5000 and
 * IsTimeOver3Days flags, and rows filled without a molecular weight.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Build.Common.PropertyClasses.Project;
using Build.Common.PropertyClasses.Project.Kinetics;
using Xunit;

namespace Build.Tests
{
    /// <summary>
    /// The time units, the limit flags and a molecular weight that does not parse in the vial
    /// fills.
    /// </summary>
    public class VialFillTests : ViewModelTest
    {
        [Theory]
        [InlineData("Time (s)", "12.4", "17.75", "3.72")]
        [InlineData("Time (min)", "12", "18", "4")]
        public void FillVialsKinetics_MinutesAreWholeNumbers(string timeString, string timeAssociation, string timeDissociation, string volume)
        {
            // A plot as ConverterTimeAxis leaves it: association up to 12.4, dissociation to 30.15.
            var plot = new LigandsTimePlot { Concentration = 1E-06 };
            plot.LigantsTimeListAss.AddRange(new[] { new LigandsTimePoint { Time = 0 }, new LigandsTimePoint { Time = 12.4 } });
            // Association time is the last association point, 12.4. Dissociation time is 30.15 -
            // 12.4 = 17.75. Volume is 12.4 x 0.3 = 3.72. In minutes all three round to whole
            // numbers.
            plot.LigantsTimeListDis.AddRange(new[] { new LigandsTimePoint { Time = 12.4 }, new LigandsTimePoint { Time = 30.15 } });
            Kinetic.LigandsTimePlots = new ObservableCollection<LigandsTimePlot> { plot };
            Kinetic.TimeString = timeString;
            SelectedAssay.SelectedPumpRate = "0.3";

            VM.CmdFillVialsKinetics.Execute("");

            var row = SelectedAssay.VialParameters[0];
            Assert.Equal((timeAssociation, timeDissociation, volume), (row.TimeAssociation, row.TimeDissociation, row.Volume));
            Assert.Equal(volume, SelectedAssay.VolumeTotal);
        }

        [Theory]
        [InlineData("0.09", false)]
        [InlineData("0.1", true)]
        public void FillVialsKinetics_FlagsVolumeOver5000(string pumpRate, bool over)
        {
            // 54000 s of association at 0.09 and 0.1 µl/min: 4860 and 5400 µl.
            SelectedAssay.SelectedPumpRate = pumpRate;
            // The flag starts opposite to the expected result, so the assertion shows that the
            // command set it.
            Kinetic.IsVolumeOver5000 = !over;

            VM.CmdFillVialsKinetics.Execute("");

            Assert.Equal(over, Kinetic.IsVolumeOver5000);
        }

        [Theory]
        [InlineData(1.5E-04, "4000", false)]
        [InlineData(1.2E-04, "5000", true)]
        public void FillVialsTitration_FlagsTimeOver3Days(double koff, string timeTotal, bool over)
        {
            // With Kon = 1 each of the twelve points needs about 3 / Koff / 60 minutes.
            Kinetic.Kon = 1;
            // Koff 1.5E-04 gives 333.33 minutes a point and 4000 in all, under the 4320 minutes of
            // three days. Koff 1.2E-04 gives 416.67 a point and 5000 in all, which is over it.
            Kinetic.Koff = koff;
            Kinetic.IsTimeOver3Days = !over;

            VM.CmdFillVialsTitration.Execute("");

            Assert.Equal(timeTotal, SelectedAssay.TimeTotal2);
            Assert.Equal(over, Kinetic.IsTimeOver3Days);
        }

        [Fact]
        public void FillVials_EmptyMolecularWeight_LeavesAmountsEmpty()
        {
            SelectedAssay.MolecularWeight = "";

            VM.CmdFillVialsKinetics.Execute("");
            VM.CmdFillVialsTitration.Execute("");

            var rows = new List<VialParametersItem>(SelectedAssay.VialParameters);
            rows.AddRange(SelectedAssay.VialParameters2);
            // The seventeen rows are the five kinetic and twelve titration rows of the default
            // assay.
            Assert.Equal(17, rows.Count);
            // Joining the three strings gives an empty result only if each of them is null or
            // empty.
            Assert.All(rows, row => Assert.True(string.IsNullOrEmpty(row.Volume + row.Aos + row.Mass)));
            // The totals still show "0" rather than staying empty.
            Assert.All(new[] { SelectedAssay.VolumeTotal, SelectedAssay.AosTotal, SelectedAssay.MassTotal, SelectedAssay.VolumeTotal2, SelectedAssay.AosTotal2, SelectedAssay.MassTotal2 },
                total => Assert.Equal("0", total));
            // Times do not need the molecular weight and are still filled.
            Assert.Equal("54000", SelectedAssay.VialParameters[0].TimeAssociation);
        }
    }
}
