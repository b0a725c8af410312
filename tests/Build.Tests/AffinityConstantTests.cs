/*
 * Checks how CmdRecalculateAffinityConstatsAndTimePlots keeps Kd = Koff / Kon. The checked
 * constant is derived from the other two unless the parameter names it as the one just changed.
 * The second test checks that the command reports it cannot execute while its own property changes
 * are being raised.
 */
using System.Collections.Generic;
using Xunit;

namespace Build.Tests
{
    /// <summary>
    /// Which rate constant CmdRecalculateAffinityConstatsAndTimePlots derives, and its guard
    /// against running again from inside itself.
    /// </summary>
    public class AffinityConstantTests : ViewModelTest
    {
        [Theory]
        [InlineData("Kd", "KoffChanged", 5E-10, 1E05, 5E-05)]
        [InlineData("Kon", "KdChanged", 1.25E-09, 40000, 5E-05)]
        [InlineData("Koff", "KonChanged", 1.25E-09, 1E05, 1.25E-04)]
        [InlineData("Kd", "KdChanged", 1.25E-09, 1E05, 5E-05)]
        [InlineData("Koff", "KoffChanged", 1.25E-09, 1E05, 5E-05)]
        public void Recalculate_DerivesTheCheckedConstantUnlessItWasMoved(string checkedConstant, string parameter, double kd, double kon, double koff)
        {
            // Kon is moved away from Koff / Kd, so every derivation changes a value.
            Kinetic.Kon = 1E05;
            // Exactly one constant is checked. With the defaults Kd 1.25E-09 and Koff 5E-05, Kon
            // checked after KdChanged returns to 5E-05 / 1.25E-09 = 40000, and Koff checked after
            // KonChanged becomes 1E05 x 1.25E-09 = 1.25E-04.
            Kinetic.IsKdChecked = checkedConstant == "Kd";
            Kinetic.IsKonChecked = checkedConstant == "Kon";
            Kinetic.IsKoffChecked = checkedConstant == "Koff";

            VM.CmdRecalculateAffinityConstatsAndTimePlots.Execute(parameter);

            Assert.Equal(new[] { kd, kon, koff }, new[] { Kinetic.Kd, Kinetic.Kon, Kinetic.Koff }, new NearComparer());
        }

        [Fact]
        public void Recalculate_CannotExecuteWhileItRuns()
        {
            var canExecuteSeen = new List<bool>();
            Kinetic.PropertyChanged += (sender, e) => canExecuteSeen.Add(VM.CmdRecalculateAffinityConstatsAndTimePlots.CanExecute(""));
            Kinetic.Kon = 1E05;
            // Only the changes raised while the command runs are kept.
            canExecuteSeen.Clear();

            VM.CmdRecalculateAffinityConstatsAndTimePlots.Execute("KonChanged");

            Assert.NotEmpty(canExecuteSeen);
            Assert.DoesNotContain(true, canExecuteSeen);
            Assert.True(VM.CmdRecalculateAffinityConstatsAndTimePlots.CanExecute(""));
        }
    }
}
