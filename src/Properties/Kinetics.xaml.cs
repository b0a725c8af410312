/*
 * Code-behind for a WPF page where the user sets the binding constants Kd, Kon and Koff of the
 * selected kinetic assay, either with sliders or by choosing a preset interaction, and sees time
 * and concentration charts plus per-vial volumes, amounts and masses. Slider handlers raise the
 * assay's manual flags and ask the shared MainViewModel.VMProject to recalculate. A page-wide
 * mouse release then commits the change: it matches the new constants against the presets and, for
 * custom values, recomputes the plots and refills the vial lists. Pump-rate and molecular-weight
 * handlers rebuild the per-vial Volume, Aos and Mass strings and their totals, parsing and
 * formatting with the invariant culture. Most handlers keep one order: write assay fields, run
 * CmdCalculateLigandsTimePlots, run CmdFillVialsKinetics and/or CmdFillVialsTitration, then reset
 * the chart zoom.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using Build.ViewModel;
using Build.Common.PropertyClasses.Project;
using Build.Common.PropertyClasses.Project.Kinetics;

namespace Build.Pages.Properties
{
    public partial class Kinetics
    {
        /// <summary>
        /// Pending flag set by KdSlider_OnValueChanged while the slider moves and consumed by
        /// OnMouseLeftButtonUp. This way the preset check and the vial refill run once per button
        /// release, not on every value change during a drag.
        /// </summary>
        private bool kdChanged;
        /// <summary>
        /// Pending flag for the Kon slider, set and cleared the same way as kdChanged.
        /// </summary>
        private bool konChanged;
        /// <summary>
        /// Pending flag for the Koff slider, set and cleared the same way as kdChanged.
        /// </summary>
        private bool koffChanged;
        /// <summary>
        /// The tunneling PreviewMouseLeftButtonUp is used, so the page sees a release even when a
        /// child such as a slider thumb handles the bubbling MouseLeftButtonUp. The vial lists are
        /// filled before the page is first shown.
        /// </summary>
        public Kinetics()
        {
            InitializeComponent();

            MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
            MainViewModel.VMProject.CmdFillVialsTitration.Execute("");

            // Annotations are added only here. A second call would add another full set of 360
            // lines on top of the first.
            AddLogarithmicAxisAnnotations();
            // The fields already start false. Resetting them here means the page begins with no
            // pending slider commit.
            koffChanged = false;
            konChanged = false;
            kdChanged = false;
            this.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
        }
        /// <summary>
        /// Only allow Kd sliders to be selected to change the Kd value, so that the Kon and KOff values remain fixed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KdSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Both manual flags are raised before the recalculation so the command sees them. They
            // stay raised until the mouse-up handler clears them after its own work.
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc = true;
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc2 = true;
            kdChanged = true;
            // When CanExecute is false the slider still moves and the pending flag is still set,
            // so the mouse-up handler still runs its preset check, but no recalculation happens
            // here.
            if (MainViewModel.VMProject.CmdRecalculateAffinityConstatsAndTimePlots.CanExecute(""))
            {
                // The parameter names the slider that moved. The Kon and Koff handlers pass
                // KonChanged and KoffChanged to the same command.
                MainViewModel.VMProject.CmdRecalculateAffinityConstatsAndTimePlots.Execute("KdChanged");
            }
        }
        /// <summary>
        /// Only allow Kon sliders to be selected to change the Kon value, so that the Kd and KOff values remain fixed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KonSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same sequence as KdSlider_OnValueChanged; only the pending flag and the command
            // parameter differ.
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc = true;
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc2 = true;
            konChanged = true;
            if (MainViewModel.VMProject.CmdRecalculateAffinityConstatsAndTimePlots.CanExecute(""))
            {
                MainViewModel.VMProject.CmdRecalculateAffinityConstatsAndTimePlots.Execute("KonChanged");
            }
        }
        /// <summary>
        /// Only allow KOff sliders to be selected to change the KOff value, so that the Kd and Kon values remain fixed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KoffSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same sequence as KdSlider_OnValueChanged, with koffChanged and the KoffChanged
            // parameter.
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc = true;
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc2 = true;
            koffChanged = true;
            if (MainViewModel.VMProject.CmdRecalculateAffinityConstatsAndTimePlots.CanExecute(""))
            {
                MainViewModel.VMProject.CmdRecalculateAffinityConstatsAndTimePlots.Execute("KoffChanged");
            }
        }
        /// <summary>
        /// Commits slider changes when the left button is released anywhere on the page. A release
        /// with no pending flag does nothing. If more than one flag is pending, the preset check
        /// and the refill run once for each flag, in the order Kd, Kon, Koff.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // The pending flag and both manual-calc flags are cleared after the inner branch,
            // whether or not a preset was matched.
            if (kdChanged)
            {
                // CheckIfDefinedProtein sets all three Update*SliderValues flags to one shared
                // value. The test below is therefore true exactly when the new constants matched
                // no preset and the label became Custom....
                CheckIfDefinedProtein();
                if (MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues)
                {
                    // For a matched preset this block is skipped, and the plots and vials stay as
                    // the slider recalculation left them.
                    MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                    MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                    MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                    // Zoom and pan are reset after the refill so the recomputed series are shown
                    // over their whole range.
                    UndoZoom(LigandsTimeChart);
                    UndoZoom(LigandsConcentrationChart);
                }
                kdChanged = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc2 = false;
            }
            if (konChanged)
            {
                // Same commit as the Kd branch, tested against UpdateKonSliderValues.
                CheckIfDefinedProtein();
                if (MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues)
                {
                    MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                    MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                    MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                    UndoZoom(LigandsTimeChart);
                    UndoZoom(LigandsConcentrationChart);
                }
                konChanged = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc2 = false;
            }
            if (koffChanged)
            {
                // Same commit as the Kd branch, tested against UpdateKoffSliderValues.
                CheckIfDefinedProtein();
                if (MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues)
                {
                    MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                    MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                    MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                    UndoZoom(LigandsTimeChart);
                    UndoZoom(LigandsConcentrationChart);
                }
                koffChanged = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc2 = false;
            }
        }
        /// <summary>
        /// Adds vertical grid lines at j·10^i for i from -20 to 19 and j from 1 to 9, which is 360
        /// lines in all. This is the minor-grid pattern of a logarithmic axis. For example, i = -3
        /// and j = 2 put a line at 0.002, and the whole set spans 1E-20 to 9E19.
        /// </summary>
        private void AddLogarithmicAxisAnnotations()
        {
            for (int i = -20; i < 20; i++)
            {
                for (int j = 1; j < 10; j++)
                {
                    CartesianGridLineAnnotation line = new CartesianGridLineAnnotation { Axis = LigandsConcentrationChart.HorizontalAxis, Value = Math.Pow(10, i) * j };
                    LigandsConcentrationChart.Annotations.Add(line);
                }
            }
        }
        /// <summary>
        /// if checked display both sliders
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KdCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            // Checking one constant's box unchecks the other two, disables that constant's slider
            // and enables the other two, so only one slider is locked at a time. The null checks
            // let the handler run before every named control has been assigned.
            if (KonCheckBox != null) { KonCheckBox.IsChecked = false; }
            if (KoffCheckBox != null) { KoffCheckBox.IsChecked = false; }
            if (KdSlider != null){ KdSlider.IsEnabled = false; }
            if (KonSlider != null) { KonSlider.IsEnabled = true; }
            if (KoffSlider != null) { KoffSlider.IsEnabled = true; }
        }
        /// <summary>
        /// if checked display both sliders
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KonCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            // Same pattern with the Kon slider locked and the Kd and Koff sliders enabled.
            if (KdCheckBox != null) { KdCheckBox.IsChecked = false; }
            if (KoffCheckBox != null) { KoffCheckBox.IsChecked = false; }
            if (KdSlider != null) { KdSlider.IsEnabled = true; }
            if (KonSlider != null) { KonSlider.IsEnabled = false; }
            if (KoffSlider != null) { KoffSlider.IsEnabled = true; }
        }
        /// <summary>
        /// if checked display both sliders
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KoffCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            // Same pattern with the Koff slider locked and the Kd and Kon sliders enabled.
            if (KonCheckBox != null) { KonCheckBox.IsChecked = false; }
            if (KdCheckBox != null) { KdCheckBox.IsChecked = false; }
            if (KdSlider != null){ KdSlider.IsEnabled = true; }
            if (KonSlider != null) { KonSlider.IsEnabled = true; }
            if (KoffSlider != null) { KoffSlider.IsEnabled = false; }
        }
        /// <summary>
        /// Maps the assay's Kd, Kon and Koff back to a preset label. A preset matches when any two
        /// of its three constants match, because a single value is not unique: Koff 0.061 belongs
        /// to two presets. Presets are tested in order and the first match returns. Every outcome
        /// sets the three Update*SliderValues flags to one shared value: false for a preset, true
        /// for Custom....
        /// </summary>
        private void CheckIfDefinedProtein()
        {
            // item is the same object that the flag writes below reach through the full
            // SelectedKineticAssay path.
            var item = MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay;
            // A difference smaller than double.Epsilon is only possible when two doubles are
            // equal, so each test is an exact comparison, and NaN never matches. Rounding first
            // lets values that differ only in far digits still match: a Koff of 5.0000004E-06
            // rounds to 5E-06 at six places and, with Kd at exactly 7.14E-14, selects this preset.
            if ((Math.Abs(item.Kd - 7.14E-14) < double.Epsilon && Math.Abs(Math.Round(item.Koff, 6) - 5E-06) < double.Epsilon) || (Math.Abs(item.Kon - 7.00E+07) < double.Epsilon && Math.Abs(Math.Round(item.Koff, 6) - 5E-06) < double.Epsilon) || (Math.Abs(item.Kd - 7.14E-14) < double.Epsilon && Math.Abs(item.Kon - 7.00E+07) < double.Epsilon))
            {
                item.SelectedProtein = "Kd = 50 fM | Biotin - Streptavidin | Small molecule – protein: among the strongest non-covalent interactions known";
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                return;
            }
            // Kon is compared without rounding in every preset, so it only counts when it equals
            // the preset value exactly, here 3.00E+07. Kd is rounded to 14 places, which keeps
            // 1.33E-12 intact.
            if ((Math.Abs(Math.Round(item.Kd, 14) - 1.33E-12) < double.Epsilon && Math.Abs(item.Kon - 3.00E+07) < double.Epsilon) || (Math.Abs(item.Kon - 3.00E+07) < double.Epsilon && Math.Abs(Math.Round(item.Koff, 5) - 4E-05) < double.Epsilon) || (Math.Abs(Math.Round(item.Kd, 14) - 1.33E-12) < double.Epsilon && Math.Abs(Math.Round(item.Koff, 5) - 4E-05) < double.Epsilon))
            {
                item.SelectedProtein = "Kd = 1 pM | Adalimumab – hTNFa | FDA approved antibody with very high affinity for TNF alpha";
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                return;
            }
            // Kd is rounded to 11 places, so 1.25E-09 keeps its three significant digits while
            // slider noise beyond them is dropped.
            if ((Math.Abs(Math.Round(item.Kd, 11) - 1.25E-09) < double.Epsilon && Math.Abs(item.Kon - 40000) < double.Epsilon) || (Math.Abs(item.Kon - 40000) < double.Epsilon && Math.Abs(Math.Round(item.Koff, 5) - 5E-05) < double.Epsilon) || (Math.Abs(Math.Round(item.Koff, 5) - 5E-05) < double.Epsilon && Math.Abs(Math.Round(item.Kd, 11) - 1.25E-09) < double.Epsilon))
            {
                item.SelectedProtein = "Kd = 1 nM | mAb – PSA | Monoclonal antibody against prostate specific antigen";
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                return;
            }
            // Koff 0.061 also belongs to the 1 µM preset further down. With Koff 0.061 and Kon
            // 63000, none of these three pairs holds, so the test falls through and the later
            // preset is chosen.
            if ((Math.Abs(Math.Round(item.Kd, 11) - 5.08E-09) < double.Epsilon && Math.Abs(item.Kon - 1.20E+07) < double.Epsilon) || (Math.Abs(item.Kon - 1.20E+07) < double.Epsilon && Math.Abs(Math.Round(item.Koff, 3) - 0.061) < double.Epsilon) || (Math.Abs(Math.Round(item.Koff, 3) - 0.061) < double.Epsilon && Math.Abs(Math.Round(item.Kd, 11) - 5.08E-09) < double.Epsilon))
            {
                item.SelectedProtein = "Kd = 5 nM | Pol 1(KF) – DNA | DNA binding protein: DNA polymerase 1 binding to dsDNA";
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                return;
            }
            // Kd is rounded to 10 places and Koff to 3, so for example a Koff of 0.0794 still
            // counts as 0.079.
            if ((Math.Abs(Math.Round(item.Kd, 10) - 2.63E-08) < double.Epsilon && Math.Abs(item.Kon - 3.00E+06) < double.Epsilon) || (Math.Abs(item.Kon - 3.00E+06) < double.Epsilon && Math.Abs(Math.Round(item.Koff, 3) - 0.079) < double.Epsilon) || (Math.Abs(Math.Round(item.Koff, 3) - 0.079) < double.Epsilon && Math.Abs(Math.Round(item.Kd, 10) - 2.63E-08) < double.Epsilon))
            {
                item.SelectedProtein = "Kd = 25 nM | Acetazolamide – CAII | Strong interaction of a small molecule with a protein (carbonic anhydrase)";
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                return;
            }
            // Reached only when the 5 nM preset did not match, even though both share Koff 0.061.
            if ((Math.Abs(Math.Round(item.Kd, 9) - 9.68E-07) < double.Epsilon && Math.Abs(item.Kon - 63000) < double.Epsilon) || (Math.Abs(item.Kon - 63000) < double.Epsilon && Math.Abs(Math.Round(item.Koff, 3) - 0.061) < double.Epsilon) || (Math.Abs(Math.Round(item.Koff, 3) - 0.061) < double.Epsilon && Math.Abs(Math.Round(item.Kd, 9) - 9.68E-07) < double.Epsilon))
            {
                item.SelectedProtein = "Kd = 1 µM | Furosemide – CAII | Moderate interaction of a small molecule with a protein (carbonic anhydrase)";
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                return;
            }
            // Koff is rounded to two places here, so any Koff from 0.375 up to just under 0.385
            // counts as 0.38.
            if ((Math.Abs(Math.Round(item.Kd, 7) - 4.75E-05) < double.Epsilon && Math.Abs(item.Kon - 8000) < double.Epsilon) || (Math.Abs(item.Kon - 8000) < double.Epsilon && Math.Abs(Math.Round(item.Koff, 2) - 0.38) < double.Epsilon) || (Math.Abs(Math.Round(item.Koff, 2) - 0.38) < double.Epsilon && Math.Abs(Math.Round(item.Kd, 7) - 4.75E-05) < double.Epsilon))
            {
                item.SelectedProtein = "Kd = 50 µM | Sulpiride – CAII | Weak interaction of a small molecule with a protein (carbonic anhydrase)";
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                return;
            }
            // Koff is compared unrounded here and in the next preset, so only exactly 500 or 13
            // counts.
            if ((Math.Abs(Math.Round(item.Kd, 8) - 8.33E-06) < double.Epsilon && Math.Abs(item.Kon - 6.00E+07) < double.Epsilon) || (Math.Abs(item.Kon - 6.00E+07) < double.Epsilon && Math.Abs(item.Koff - 500) < double.Epsilon) || (Math.Abs(item.Koff - 500) < double.Epsilon && Math.Abs(Math.Round(item.Kd, 8) - 8.33E-06) < double.Epsilon))
            {
                item.SelectedProtein = "Kd = 10 µM | Ca2+ – Calmodulin | Binding of calcium ion to a protein";
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                return;
            }
            if ((Math.Abs(Math.Round(item.Kd, 5) - 0.00065) < double.Epsilon && Math.Abs(item.Kon - 20000) < double.Epsilon) || (Math.Abs(item.Kon - 20000) < double.Epsilon && Math.Abs(item.Koff - 13) < double.Epsilon) || (Math.Abs(item.Koff - 13) < double.Epsilon && Math.Abs(Math.Round(item.Kd, 5) - 0.00065) < double.Epsilon))
            {
                item.SelectedProtein = "Kd = 1 mM | O2 – Myoglobin | Interaction of oxygen with a protein";
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                return;
            }
            // Reached only when no preset returned. The true flags make the mouse-up handler
            // recompute the plots and refill both vial lists.
            item.SelectedProtein = "Custom...";
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = true;
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = true;
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = true;
        }

        /// <summary>
        /// A double-click restores the full view after the user has zoomed or panned the time
        /// chart.
        /// </summary>
        private void LigandsTimeChart_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            UndoZoom(LigandsTimeChart);
        }
        /// <summary>
        /// Zoom (1, 1) is the unzoomed scale and PanOffset (0, 0) removes any scrolling. A null
        /// chart is ignored.
        /// </summary>
        private static void UndoZoom(RadCartesianChart chart)
        {
            if (chart != null)
            {
                chart.Zoom = new System.Windows.Size(1, 1);
                //reset also the offset on the chart
                chart.PanOffset = new System.Windows.Point(0, 0);
            }
        }
        /// <summary>
        /// Every spacing change recomputes the plots and both vial lists and resets the zoom of
        /// both charts, without raising any manual flag.
        /// </summary>
        private void ConcentrationSpacingSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
            MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
            MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
            MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
            UndoZoom(LigandsTimeChart);
            UndoZoom(LigandsConcentrationChart);
        }
        /// <summary>
        /// Same refresh for the second spacing slider.
        /// </summary>
        private void ConcentrationSpacingSlider2_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
            MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
            MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
            UndoZoom(LigandsTimeChart);
            UndoZoom(LigandsConcentrationChart);
        }

        /// <summary>
        /// Reads the label from the view model, not from the event arguments, then loads that
        /// preset's constants. Each stored Kd is Koff/Kon to three significant figures, for example
        /// 5E-06 / 7E+07 = 7.14E-14, so any two of the three identify the preset in
        /// CheckIfDefinedProtein. A label with no case, such as Custom..., changes nothing.
        /// </summary>
        private void ProteinComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.SelectedProtein)
            {
                case "Kd = 50 fM | Biotin - Streptavidin | Small molecule – protein: among the strongest non-covalent interactions known":
                    {
                        // The constants are written before the commands run so the plots and vials
                        // are computed from the preset values.
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kd = 7.14E-14;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kon = 7.00E+07;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Koff = 5E-06;
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                        MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                        UndoZoom(LigandsTimeChart);
                        UndoZoom(LigandsConcentrationChart);
                        // After the refresh the assay is set to automatic mode and the
                        // slider-update flags are cleared, the same flag state
                        // CheckIfDefinedProtein leaves after a preset match.
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsAuto = true;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                        // Each preset also picks its pump rate. In case order these are 1000, 200,
                        // 100, 500, 50, 50, 50, 20 and 10.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = "1000";
                        break;
                    }
                case "Kd = 1 pM | Adalimumab – hTNFa | FDA approved antibody with very high affinity for TNF alpha":
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kd = 1.33E-12;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kon = 3.00E+07;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Koff = 4E-05;
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                        MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                        UndoZoom(LigandsTimeChart);
                        UndoZoom(LigandsConcentrationChart);
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsAuto = true;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = "200";
                        break;
                    }
                case "Kd = 1 nM | mAb – PSA | Monoclonal antibody against prostate specific antigen":
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kd = 1.25E-09;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kon = 40000;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Koff = 5E-05;
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                        MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                        UndoZoom(LigandsTimeChart);
                        UndoZoom(LigandsConcentrationChart);
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsAuto = true;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = "100";
                        break;
                    }
                case "Kd = 5 nM | Pol 1(KF) – DNA | DNA binding protein: DNA polymerase 1 binding to dsDNA":
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kd = 5.08E-09;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kon = 1.20E+07;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Koff = 0.061;
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                        MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                        UndoZoom(LigandsTimeChart);
                        UndoZoom(LigandsConcentrationChart);
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsAuto = true;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = "500";
                        break;
                    }
                case "Kd = 25 nM | Acetazolamide – CAII | Strong interaction of a small molecule with a protein (carbonic anhydrase)":
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kd = 2.63E-08;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kon = 3.00E+06;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Koff = 0.079;
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                        MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                        UndoZoom(LigandsTimeChart);
                        UndoZoom(LigandsConcentrationChart);
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsAuto = true;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = "50";
                        break;
                    }
                case "Kd = 1 µM | Furosemide – CAII | Moderate interaction of a small molecule with a protein (carbonic anhydrase)":
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kd = 9.68E-07;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kon = 63000;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Koff = 0.061;
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                        MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                        UndoZoom(LigandsTimeChart);
                        UndoZoom(LigandsConcentrationChart);
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsAuto = true;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = "50";
                        break;
                    }
                case "Kd = 50 µM | Sulpiride – CAII | Weak interaction of a small molecule with a protein (carbonic anhydrase)":
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kd = 4.75E-05;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kon = 8000;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Koff = 0.38;
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                        MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                        UndoZoom(LigandsTimeChart);
                        UndoZoom(LigandsConcentrationChart);
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsAuto = true;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = "50";
                        break;
                    }
                case "Kd = 10 µM | Ca2+ – Calmodulin | Binding of calcium ion to a protein":
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kd = 8.33E-06;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kon = 6.00E+07;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Koff = 500;
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                        MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                        UndoZoom(LigandsTimeChart);
                        UndoZoom(LigandsConcentrationChart);
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsAuto = true;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = "20";
                        break;
                    }
                case "Kd = 1 mM | O2 – Myoglobin | Interaction of oxygen with a protein":
                    {
                        // 6.50E-04 is 13 / 20000, following the same Koff/Kon rule as the other
                        // presets.
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kd = 6.50E-04;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Kon = 20000;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.Koff = 13;
                        MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
                        MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
                        MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
                        UndoZoom(LigandsTimeChart);
                        UndoZoom(LigandsConcentrationChart);
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsAuto = true;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKonSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKoffSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.UpdateKdSliderValues = false;
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = "10";
                        break;
                    }
            }
        }

        /// <summary>
        /// A double-click restores the full view of the concentration chart.
        /// </summary>
        private void LigandsConcentrationChart_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            UndoZoom(LigandsConcentrationChart);
        }

        /// <summary>
        /// Handles text edits of the association pump rate, then rebuilds every kinetics vial's
        /// Volume, Aos and Mass and the three totals. A typed rate not yet in the list is added if
        /// it is at most 4000; a larger one is clamped to 4000 and an info dialog is shown. Text
        /// that does not parse leaves the list and SelectedPumpRate unchanged, and the
        /// recalculation still runs with the current SelectedPumpRate.
        /// </summary>
        private void PumpRateComboBox_OnSelectionChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (PumpRateComboBox.Text != null)
            {   //falls eine neue pumpenrate eingegeben wird, muss sie der pumpenrateliste hinzugefügt werden
                // Any compares strings exactly, so 10.0 counts as new even though 10 is listed.
                // The branch runs only when the text also parses as a number.
                if (!MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Any(x => x == PumpRateComboBox.Text) && Double.TryParse(PumpRateComboBox.Text, System.Globalization.CultureInfo.InvariantCulture, out double newPumpRateValue))
                {
                    if (newPumpRateValue <= 4000)
                    {
                        // The list is rebuilt from the ten fixed rates plus the typed one, so only
                        // one custom entry is kept: typing 75 and then 80 leaves only 80 beside
                        // the fixed rates.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Clear();
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add("1");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add("3");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add("5");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add("10");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add("20");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add("30");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add("50");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add("1000");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add("2000");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add("4000");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection.Add(PumpRateComboBox.Text);
                        // The typed text becomes the selected rate, which the calculation below
                        // parses.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = PumpRateComboBox.Text;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsPumpRateOver4000 = false;
                    }
                    else
                    {
                        // Rates above 4000 are not added to the list. The selection is forced to
                        // 4000 and the over-limit flag is raised before the dialog is shown.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate = "4000";
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsPumpRateOver4000 = true;
                        // The same guidance text appears in PumpRateComboBox2_OnSelectionChanged
                        // and showInfoTextPumpRate.
                        var infotext = "During the association phase, the pump rate should be chosen high enough so the kinetics are not limited by mass-transport (diffusion) of analyte molecules to the sensor surface.\nkon < 1E5 1/Ms -> flow rate 0 – 10 µl/min \nkon ~ 1E6 1/Ms -> flow rate 10 – 100 µl/min\nkon > 1E7 1/Ms -> flow rate >> 100 µl/min (switchSENSE: up to 4000 µl/min possible)" +
    "\n\nThese are approximate values for switchSENSE surfaces, which are optimized with respect to very low nanolever densities (typically <1E10 nanolevers/cm^2), so that mass-transport effects during the association phase are minimal. Likewise, rebinding effects during the dissociation phase are usually negligible and can be avoided by applying low to moderate flow rates (1-10 µl/min)." +
    "Note that other biosensors usually feature 10 – 10,000x higher ligand densities, which in turn necessitates higher flow rates to avoid mass-transport-limited kinetics.";
                        var caption = "Info"; var btnsave = MessageBoxButton.OK;
                        ModernDialog.ShowMessage(infotext, caption, btnsave);
                    }
                }
                // The volumes use the parsed SelectedPumpRate, not the typed text. If it does not
                // parse, no vial or total is touched.
                if (Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate, System.Globalization.CultureInfo.InvariantCulture, out double pumpRateValue))
                {
                    // The totals start at 0 because the loop adds Aos and Mass into them.
                    // VolumeTotal is overwritten on every pass instead.
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal = "0";
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal = "0";
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal = "0";
                    foreach (var ele in MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters)
                    {
                        // When TimeAssociation does not parse, the vial keeps its old Volume, and
                        // value is 0 for the branch tests below.
                        if (Double.TryParse(ele.TimeAssociation, System.Globalization.CultureInfo.InvariantCulture, out double value))
                        {
                            // Volume is time multiplied by rate. Times given in minutes, or
                            // seconds above 60, give a whole number: 90 s at rate 10 gives 900.
                            // Exactly 60 s gives 60/60 = 1, which is not above 1, so it takes the
                            // decimal branch.
                            if (MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") || (!MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") && value / 60 > 1))
                            {
                                ele.Volume = (value * pumpRateValue).ToString("0", System.Globalization.CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                ele.Volume = (value * pumpRateValue).ToString("0.#####", System.Globalization.CultureInfo.InvariantCulture);
                                // ControlDecimalNumber cuts the volume to its first significant
                                // decimal. For example, 2 × 0.0123 = 0.0246 gives 2 places and
                                // becomes 0.02, while 1.5 gives 1 place and stays 1.5.
                                ele.Volume = Math.Round(Convert.ToDouble(ele.Volume, System.Globalization.CultureInfo.InvariantCulture), ControlDecimalNumber(ele.Volume)).ToString("0.#####", System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        // Aos is volume / 1E6 × concentration, written with two significant
                        // digits. For example, volume 250 and concentration 2E-6 give 5.0E-10.
                        ele.Aos = ((Convert.ToDouble(ele.Volume, System.Globalization.CultureInfo.InvariantCulture) / 1E06) * Convert.ToDouble(ele.Concentration, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                        // The mass is that amount times the molecular weight times 1E6. For
                        // example, a volume of 100, a concentration of 1E-6 and a weight of 50000
                        // give 5.0E+00. The same factor is used in MolecularWeight_OnTextChanged
                        // as 1E3 times 1E3. A weight that does not parse keeps the old mass,
                        // which is still added to the total, as in that handler.
                        if (Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MolecularWeight, System.Globalization.CultureInfo.InvariantCulture, out double molecularWeight))
                        {
                            ele.Mass = ((Convert.ToDouble(ele.Volume, System.Globalization.CultureInfo.InvariantCulture) / 1E06) * Convert.ToDouble(ele.Concentration, System.Globalization.CultureInfo.InvariantCulture) * molecularWeight * 1E6).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                        }

                        // Same whole-number rule as for the volume. When TimeAssociation failed to
                        // parse, value is 0, so only the min text decides.
                        if (MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") || (!MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") && value / 60 > 1))
                        {
                            // VolumeTotal is the volume of the first vial with the highest
                            // concentration, not a sum over vials. It is recomputed on every pass,
                            // so the value left after the loop is the one read after the last
                            // vial's volume was updated.
                            double maxConc = MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters.Max(x => Convert.ToDouble(x.Concentration, System.Globalization.CultureInfo.InvariantCulture));
                            MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal = Convert.ToDouble(
                                MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters.Where(y => Convert.ToDouble(y.Concentration, System.Globalization.CultureInfo.InvariantCulture) == maxConc)
                                    .Select(x => x.Volume)
                                    .First(), System.Globalization.CultureInfo.InvariantCulture).ToString("0", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            double maxConc = MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters.Max(x => Convert.ToDouble(x.Concentration, System.Globalization.CultureInfo.InvariantCulture));
                            MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal = Convert.ToDouble(
                                MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters.Where(y => Convert.ToDouble(y.Concentration, System.Globalization.CultureInfo.InvariantCulture) == maxConc)
                                    .Select(x => x.Volume)
                                    .First(), System.Globalization.CultureInfo.InvariantCulture).ToString("0.#####", System.Globalization.CultureInfo.InvariantCulture);
                            // Same first-significant-decimal cut as the vial volume, applied to
                            // the chosen vial's volume.
                            MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal = Math.Round(Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal, System.Globalization.CultureInfo.InvariantCulture), ControlDecimalNumber(MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal)).ToString("0.#####", System.Globalization.CultureInfo.InvariantCulture);
                        }

                        // The flag follows VolumeTotal after each pass, and the last pass sets the
                        // final value.
                        if (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal, System.Globalization.CultureInfo.InvariantCulture) > 5000)
                        {
                            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsVolumeOver5000 = true;
                        }
                        else
                        {
                            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsVolumeOver5000 = false;
                        }
                        // The totals are summed from the formatted strings and reformatted after
                        // each addition, so every step keeps two significant digits: 1.3E-06 plus
                        // 1.3E-06 gives 2.6E-06.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDouble(ele.Aos, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDouble(ele.Mass, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

            }
        }

        /// <summary>
        /// Recomputes Mass for the vials of both lists from their current Volume and Concentration,
        /// and rebuilds MassTotal and MassTotal2. This happens only when an assay is selected and
        /// the molecular weight parses; otherwise every mass and total stays as it was. Volumes are
        /// not changed here.
        /// </summary>
        private void MolecularWeight_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (MainViewModel.VMProject.ProjectSelection.SelectedAssay != null && double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MolecularWeight, System.Globalization.CultureInfo.InvariantCulture, out var molecularWeight))
            {
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal2 = "0";
                foreach (var ele in MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters)
                {
                    // A vial whose volume or concentration does not parse keeps its previous Mass,
                    // and that Mass is still added to the total.
                    if (Double.TryParse(ele.Volume, System.Globalization.CultureInfo.InvariantCulture, out var vol) && Double.TryParse(ele.Concentration, System.Globalization.CultureInfo.InvariantCulture, out var conc))
                    {
                        // For example, volume 200, concentration 5E-7 and weight 150000 give 2E-4
                        // × 5E-7 × 1E3 × 150000 × 1E3 = 1.5E+01.
                        ele.Mass = ((vol / 1E6) * conc * 1E3 * molecularWeight * 1E3).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDouble(ele.Mass, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                }
                // The second vial list is handled the same way but summed into MassTotal2.
                foreach (var ele in MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters2)
                {
                    if (Double.TryParse(ele.Volume, System.Globalization.CultureInfo.InvariantCulture, out var vol) && Double.TryParse(ele.Concentration, System.Globalization.CultureInfo.InvariantCulture, out var conc))
                    {
                        ele.Mass = ((vol / 1E6) * conc * 1E3 * molecularWeight * 1E3).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal2 = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal2, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDouble(ele.Mass, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        private void ManualInputConcentrationsChanged(object sender, TextChangedEventArgs e)
        {
            //Once a manual changed is made, the manual values need to be respected when recalculating the ranges
            //manually calculate the updated concentrations
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc = true;
            // Only the kinetics vial list is refilled here; the titration list is left as it is.
            MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
            MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
            //Once the calculations are finished, reset manual calc.
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc = false;
        }
        private void ManualInputConcentrationsChanged2(object sender, TextChangedEventArgs e)
        {
            //Once a manual changed is made, the manual values need to be respected when recalculating the ranges
            //manually calculate the updated concentrations
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc2 = true;
            // Only the titration list is refilled, and only IsManualCalc2 is raised, so the
            // kinetics side is not affected.
            MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
            MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
            //Once the calculations are finished, reset manual calc.
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc2 = false;
        }
        /// <summary>
        ///control decimal number
        /// </summary>
        /// <param name="numberString"></param>
        /// <returns></returns>
        private int ControlDecimalNumber(string numberString)
        {
            //Control decimal number
            int count = 0;
            // Returns how many characters follow the decimal point, up to and including the first
            // non-zero one: 0.0246 gives 2, 12.5 gives 1 and 1.000 gives 3. A string with no
            // point, or an empty one, gives 0. Callers format with 0.#####, which drops trailing
            // zeros, so their result is at most 5.
            bool afterDecPoint = false;
            for (int j = 0; j < numberString.Length; j++)
            {
                // Counting before the non-zero test includes the first significant digit itself.
                // Testing for the point last keeps the point out of the count.
                if (afterDecPoint)
                {
                    count++;
                }
                if (afterDecPoint && numberString[j] != '0')
                {
                    break;
                }
                if (numberString[j] == '.')
                {
                    afterDecPoint = true;
                }
            }
            return count;
        }

        /// <summary>
        /// Switching back to automatic mode clears the six warnings of both vial lists and both
        /// manual flags, then recomputes the plots and refills both lists with the manual flags
        /// off.
        /// </summary>
        private void AutoManualCheckBox_Onchecked(object sender, RoutedEventArgs e)
        {
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.CHighWarning = "";
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.CHighWarning2 = "";
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.CLowWarning = "";
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.CLowWarning2 = "";
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.CPointsWarning = "";
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.CPointsWarning2 = "";
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc = false;
            MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsManualCalc2 = false;
            MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
            MainViewModel.VMProject.CmdCalculateLigandsTimePlots.Execute("");
            MainViewModel.VMProject.CmdFillVialsKinetics.Execute("");
            MainViewModel.VMProject.CmdFillVialsTitration.Execute("");
        }

        /// <summary>
        /// Same rate-list handling as PumpRateComboBox_OnSelectionChanged, applied to the second
        /// list and SelectedPumpRate2. Here every vial gets the same volume, rate × TimeTotal2 as a
        /// whole number: rate 10 and TimeTotal2 120 give 1200 for each vial and for VolumeTotal2.
        /// </summary>
        private void PumpRateComboBox2_OnSelectionChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (PumpRateComboBox2.Text != null)
            {   //falls eine neue pumpenrate eingegeben wird, muss sie der pumpenrateliste hinzugefügt werden
                if (!MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Any(x => x == PumpRateComboBox2.Text) && Double.TryParse(PumpRateComboBox2.Text, System.Globalization.CultureInfo.InvariantCulture, out double newPumpRateValue))
                {
                    if (newPumpRateValue <= 4000)
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Clear();
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add("1");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add("3");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add("5");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add("10");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add("20");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add("30");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add("50");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add("1000");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add("2000");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add("4000");
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.PumpRateCollection2.Add(PumpRateComboBox2.Text);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate2 = PumpRateComboBox2.Text;
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsPumpRate2Over4000 = false;
                    }
                    else
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate2 = "4000";
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsPumpRate2Over4000 = true;
                        var infotext = "During the association phase, the pump rate should be chosen high enough so the kinetics are not limited by mass-transport (diffusion) of analyte molecules to the sensor surface.\nkon < 1E5 1/Ms -> flow rate 0 – 10 µl/min \nkon ~ 1E6 1/Ms -> flow rate 10 – 100 µl/min\nkon > 1E7 1/Ms -> flow rate >> 100 µl/min (switchSENSE: up to 4000 µl/min possible)" +
    "\n\nThese are approximate values for switchSENSE surfaces, which are optimized with respect to very low nanolever densities (typically <1E10 nanolevers/cm^2), so that mass-transport effects during the association phase are minimal. Likewise, rebinding effects during the dissociation phase are usually negligible and can be avoided by applying low to moderate flow rates (1-10 µl/min)." +
    "Note that other biosensors usually feature 10 – 10,000x higher ligand densities, which in turn necessitates higher flow rates to avoid mass-transport-limited kinetics.";
                        var caption = "Info"; var btnsave = MessageBoxButton.OK;
                        ModernDialog.ShowMessage(infotext, caption, btnsave);
                    }
                }
                if (Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedPumpRate2, System.Globalization.CultureInfo.InvariantCulture, out var pumpRateValue))
                {
                    // VolumeTotal2 equals one vial's volume, since every vial in this list shares
                    // it.
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal2 = (pumpRateValue * Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal2, System.Globalization.CultureInfo.InvariantCulture)).ToString("0", System.Globalization.CultureInfo.InvariantCulture);
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal2 = "0";
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal2 = "0";
                    foreach (var ele in MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters2)
                    {
                        // The volume does not depend on the vial, so the time and rate are read
                        // the same way on every pass.
                        ele.Volume = (pumpRateValue * Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal2, System.Globalization.CultureInfo.InvariantCulture)).ToString("0", System.Globalization.CultureInfo.InvariantCulture);
                        ele.Aos = ((Convert.ToDouble(ele.Volume, System.Globalization.CultureInfo.InvariantCulture) / 1E06) * Convert.ToDouble(ele.Concentration, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                        if (Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MolecularWeight, System.Globalization.CultureInfo.InvariantCulture, out double molecularWeight))
                        {
                            // Same mass formula as MolecularWeight_OnTextChanged. A weight that
                            // does not parse keeps the old Mass, which is still added to
                            // MassTotal2.
                            ele.Mass = ((Convert.ToDouble(ele.Volume, System.Globalization.CultureInfo.InvariantCulture) / 1E06) * Convert.ToDouble(ele.Concentration, System.Globalization.CultureInfo.InvariantCulture) * 1E3 * molecularWeight * 1E3).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal2 = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal2, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDouble(ele.Aos, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal2 = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal2, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDouble(ele.Mass, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.0E+00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

            }
        }

        /// <summary>
        /// Shows the same pump-rate guidance as the over-4000 branches, on request, in a ModernUI
        /// dialog with one OK button.
        /// </summary>
        private void showInfoTextPumpRate(object sender, RoutedEventArgs e)
        {
            var infotext = "During the association phase, the pump rate should be chosen high enough so the kinetics are not limited by mass-transport (diffusion) of analyte molecules to the sensor surface.\nkon < 1E5 1/Ms -> flow rate 0 – 10 µl/min \nkon ~ 1E6 1/Ms -> flow rate 10 – 100 µl/min\nkon > 1E7 1/Ms -> flow rate >> 100 µl/min (switchSENSE: up to 4000 µl/min possible)" +
    "\n\nThese are approximate values for switchSENSE surfaces, which are optimized with respect to very low nanolever densities (typically <1E10 nanolevers/cm^2), so that mass-transport effects during the association phase are minimal. Likewise, rebinding effects during the dissociation phase are usually negligible and can be avoided by applying low to moderate flow rates (1-10 µl/min)." +
    "Note that other biosensors usually feature 10 – 10,000x higher ligand densities, which in turn necessitates higher flow rates to avoid mass-transport-limited kinetics.";
            var caption = "Info"; var btnsave = MessageBoxButton.OK;
            ModernDialog.ShowMessage(infotext, caption, btnsave);
        }

        /// <summary>
        /// 回车聚焦
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Keyboard.IsKeyDown reads the current key state instead of e.Key, so the check passes
            // whenever Return is held during any key-down event. Moving focus to the chart takes
            // it away from the edited field.
            if (Keyboard.IsKeyDown(Key.Return))//Enter键
            {
                LigandsTimeChart.Focus();
            }
        }

        /// <summary>
        ///  行定位，保证箭头作用在相应的行上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linePosition(object sender, RoutedEventArgs e)
        {
            // The right margin is W/2 + (W/2 − 120)/2 for grid width W: W = 800 gives 400 + 140 =
            // 540. ActualWidth is 0 before layout, which gives a margin of −60.
            LineTextBlock.Margin = new Thickness(0, -5, (ConcentrationTitrationGrid.ActualWidth / 2 + (ConcentrationTitrationGrid.ActualWidth / 2 - 120) / 2), 0);
        }


        private void linePosition2(object sender, RoutedEventArgs e)
        {
            // Same formula, measured against the kinetics grid, for the second text block.
            LineTextBlock2.Margin = new Thickness(0, -5, (ConcentrationKineticsGrid.ActualWidth / 2 + (ConcentrationKineticsGrid.ActualWidth / 2 - 120) / 2), 0);
        }

        private void Thumb_OnDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Both margins are re-applied after a drag so the text blocks follow the grids' new
            // widths.
            LineTextBlock.Margin = new Thickness(0, -5, (ConcentrationTitrationGrid.ActualWidth / 2 + (ConcentrationTitrationGrid.ActualWidth / 2 - 120) / 2), 0);
            LineTextBlock2.Margin = new Thickness(0, -5, (ConcentrationKineticsGrid.ActualWidth / 2 + (ConcentrationKineticsGrid.ActualWidth / 2 - 120) / 2), 0);
        }

        private void FrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same re-application on any size change, so both margins track the current grid
            // widths.
            LineTextBlock.Margin = new Thickness(0, -5, (ConcentrationTitrationGrid.ActualWidth / 2 + (ConcentrationTitrationGrid.ActualWidth / 2 - 120) / 2), 0);
            LineTextBlock2.Margin = new Thickness(0, -5, (ConcentrationKineticsGrid.ActualWidth / 2 + (ConcentrationKineticsGrid.ActualWidth / 2 - 120) / 2), 0);
        }

    }
}
