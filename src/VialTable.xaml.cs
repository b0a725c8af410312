/*
 * Code-behind for a WPF user control that rebuilds vial quantities and assay totals when text in
 * its vial tables changes. Each TextChanged handler reads the selected vial and the molecular
 * weight from the static MainViewModel.VMProject.ProjectSelection. It writes that vial's Aos and
 * Mass strings, then resets and re-sums the selected assay's totals over its whole vial
 * collection. All numbers are stored as invariant-culture strings, so each running total is
 * parsed, added to and reformatted on every step, and ControlDecimalNumber sets how many decimals
 * to keep when rounding. GetDescendantByType is a separate recursive search of the visual tree.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Build.ViewModel;
using System.Collections.ObjectModel;
using Build.Common.PropertyClasses.Project;

namespace Build.Pages
{
    public partial class VialTable : UserControl
    {
        private string volumeString;

        /// <summary>
        /// InitializeComponent loads the control's XAML, so it has to run before any named element
        /// or XAML-wired handler is used.
        /// </summary>
        public VialTable()
        {
            InitializeComponent();

            volumeString = "";
        }

        /// <summary>
        /// Depth-first search below element for the first node whose runtime type equals type
        /// exactly, so a subclass of type does not match. Returns element itself when it matches,
        /// and null when element is null or nothing below it matches.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            Visual foundElement = null;
            // Applying the template builds a control's template children first, so a control that
            // has not been templated yet still exposes its inner parts to VisualTreeHelper below.
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            // Children are visited in index order, and each is searched completely before the
            // next, so the first match in tree order wins and the loop stops there.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                // A child that is not a Visual becomes null here, and the recursive call returns
                // null for it, so it is skipped.
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }

        /// <summary>
        /// Recomputes the selected vial of VialParameters and then every total of the selected
        /// assay. Values are read from the view model, not from the sender's text, so the result
        /// reflects whatever the bound properties hold when the event fires.
        /// </summary>
        private void VialTable_OnConcentrationChanged(object sender, TextChangedEventArgs e)
        {
            double concDouble;
            double volumeDouble;
            double molecularWeight;
            // Nothing is recalculated unless the selected vial's concentration and volume and the
            // assay's molecular weight all parse with the invariant culture. If any of them fails,
            // every total is left as it was.
            if (MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters != null &&
                Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters.Concentration, CultureInfo.InvariantCulture, out concDouble) &&
                Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters.Volume, CultureInfo.InvariantCulture, out volumeDouble) &&
                Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MolecularWeight, CultureInfo.InvariantCulture, out molecularWeight))
            {
                // Aos is concentration times volume divided by 1e6, kept to two significant
                // digits. For example, concentration 10 and volume 200 give 2000 / 1e6 = 0.002,
                // written "2.0E-03".
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters.Aos = ((concDouble * volumeDouble) / 1000000).ToString("0.0E+00", CultureInfo.InvariantCulture);
                // The division by 1e6 and the multiplication by 1e6 cancel, so Mass is
                // concentration × volume × molecular weight. With the numbers above and a
                // molecular weight of 150 this is 300000, written "3.0E+05".
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters.Mass = (((concDouble * volumeDouble) / 1000000) * 1000000 * molecularWeight).ToString("0.0E+00", CultureInfo.InvariantCulture);


                // Every total restarts at "0" and is rebuilt from the whole vial list, so edits to
                // any vial are picked up, not only edits to the selected one. With no vials the
                // totals stay "0".
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal = "0";

                ObservableCollection<VialParametersItem> vials = MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters;
                // Each iteration parses a running total string, adds the vial's value and writes
                // the sum back formatted, so rounding is applied after every addition rather than
                // once at the end.
                for (int i = 0; i < vials.Count; i++)
                {
                    // TimeTotal was set to "0" above and is not changed inside this loop, so here
                    // the second half of the test is 0/60 > 1, which is false. The branch
                    // therefore depends only on whether TimeString contains "min".
                    if (MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") ||
                        !MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") && Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal, CultureInfo.InvariantCulture)/60 > 1)
                    {
                        // The "0" format rounds each partial sum to a whole number. Association
                        // times of 1.4 and 1.4 give "1" after the first vial, then 1 + 1.4 = 2.4,
                        // written "2", after the second.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].TimeAssociation, CultureInfo.InvariantCulture)).ToString("0", CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].TimeDissociation, CultureInfo.InvariantCulture)).ToString("0", CultureInfo.InvariantCulture);               
                    }
                    else
                    {
                        var maxConc = vials.Max(x => Convert.ToDouble(x.Concentration, CultureInfo.InvariantCulture));
                        // VolumeTotal is not a sum: it takes the volume of the first vial in list
                        // order whose concentration equals the highest concentration.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal =
                            Convert.ToDouble(
                                vials.Where(y => Convert.ToDouble(y.Concentration, CultureInfo.InvariantCulture) == maxConc).Select(x => x.Volume)
                                    .First(), CultureInfo.InvariantCulture).ToString("0.#####", CultureInfo.InvariantCulture);
                        // The value is rounded to the number of decimals ControlDecimalNumber
                        // finds in its own formatted string, which keeps digits up to the first
                        // non-zero decimal. For example, "12.0456" gives 2, so the value becomes
                        // 12.05.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal =
                            Math.Round(Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal, CultureInfo.InvariantCulture), ControlDecimalNumber(MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal)).ToString("0.#####", CultureInfo.InvariantCulture);

                        // In this branch the association and dissociation sums keep up to five
                        // decimals, then are trimmed the same way as VolumeTotal.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].TimeAssociation, CultureInfo.InvariantCulture)).ToString("0.#####", CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation =
                            Math.Round(Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation, CultureInfo.InvariantCulture), ControlDecimalNumber(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation)).ToString("0.#####", CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].TimeDissociation, CultureInfo.InvariantCulture)).ToString("0.#####", CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation =
                            Math.Round(Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation, CultureInfo.InvariantCulture), ControlDecimalNumber(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation)).ToString("0.#####", CultureInfo.InvariantCulture);
                    }
                    // Vial Aos and Mass strings are parsed, including their exponent, and
                    // re-rounded to two significant digits after each addition. For example,
                    // 9.5E-03 plus 9.5E-03 gives 0.019, written "1.9E-02".
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].Aos, CultureInfo.InvariantCulture)).ToString("0.0E+00", CultureInfo.InvariantCulture);
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].Mass, CultureInfo.InvariantCulture)).ToString("0.0E+00", CultureInfo.InvariantCulture);
                }

                // The count check keeps Max below from running on an empty list. TimeTotal is
                // still "0" here, so the branch again follows TimeString alone.
                if (vials.Count > 0)
                {
                    if (MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") ||
                        !MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") && Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal, CultureInfo.InvariantCulture) / 60 > 1)
                    {
                        // Total time is the association total plus the dissociation total, as a
                        // whole number. In this branch VolumeTotal is first set here, as the
                        // highest-concentration vial's volume written as a whole number, because
                        // the loop's "min" branch never touches it.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation, CultureInfo.InvariantCulture) +
                             Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation, CultureInfo.InvariantCulture)).ToString("0", CultureInfo.InvariantCulture);

                        var maxConc = vials.Max(x => Convert.ToDouble(x.Concentration, CultureInfo.InvariantCulture));
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal =
                            Convert.ToDouble(
                                vials.Where(y => Convert.ToDouble(y.Concentration, CultureInfo.InvariantCulture) == maxConc).Select(x => x.Volume)
                                    .First(), CultureInfo.InvariantCulture).ToString("0", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Outside "min" mode the total time keeps up to five decimals without
                        // ControlDecimalNumber rounding, while the volume is rounded as in the
                        // loop.
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal =
                            (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation, CultureInfo.InvariantCulture) +
                             Convert.ToDouble(
                                 MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation, CultureInfo.InvariantCulture)).ToString(
                                     "0.#####", CultureInfo.InvariantCulture);

                        var maxConc = vials.Max(x => Convert.ToDouble(x.Concentration, CultureInfo.InvariantCulture));
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal =
                            Convert.ToDouble(
                                vials.Where(y => Convert.ToDouble(y.Concentration, CultureInfo.InvariantCulture) == maxConc).Select(x => x.Volume)
                                    .First(), CultureInfo.InvariantCulture).ToString("0.#####", CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal =
                            Math.Round(Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal, CultureInfo.InvariantCulture), ControlDecimalNumber(MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal)).ToString("0.#####", CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Repeats the concentration handler's guard, formulas and resets for the same vial list.
        /// Inside the loop, though, VolumeTotal and IsVolumeOver5000 are refreshed on every
        /// iteration, and TimeTotal is written during the loop, which changes the mode test for
        /// later vials.
        /// </summary>
        private void VialTable_OnVolumeChanged(object sender, TextChangedEventArgs e)
        {
            double concDouble;
            double volumeDouble;
            double molecularWeight;
            if (MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters != null &&
                Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters.Concentration, CultureInfo.InvariantCulture, out concDouble) &&
                Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters.Volume, CultureInfo.InvariantCulture, out volumeDouble) &&
                Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MolecularWeight, CultureInfo.InvariantCulture, out molecularWeight))
            {
                // Dividing volume by 1e6 before multiplying by concentration gives the same Aos as
                // the concentration handler. The factor 1000 × 1000 restores 1e6, so Mass is again
                // concentration × volume × molecular weight.
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters.Aos = ((volumeDouble / 1000000) * concDouble).ToString("0.0E+00", CultureInfo.InvariantCulture);
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters.Mass = (((volumeDouble / 1000000) * concDouble) * 1000 * molecularWeight * 1000).ToString("0.0E+00", CultureInfo.InvariantCulture);

                MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal = "0";

                ObservableCollection<VialParametersItem> vials = MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters;
                for (int i = 0; i < vials.Count; i++)
                {
                    // TimeTotal is rewritten at the end of each iteration, so from the second vial
                    // on this test can switch to the whole-number branch. For example, with a
                    // TimeString lacking "min", a first vial with association 50 and dissociation
                    // 20 makes TimeTotal "70". Since 70/60 is above 1, the remaining vials are
                    // summed as whole numbers.
                    if (MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") ||
                        !MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") && Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal, CultureInfo.InvariantCulture) / 60 > 1)
                    {
                        // In this branch the volume total is written as a whole number on every
                        // iteration, before the over-5000 check reads it.
                        var maxConc = vials.Max(x => Convert.ToDouble(x.Concentration, CultureInfo.InvariantCulture));
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal =
                            Convert.ToDouble(
                                vials.Where(y => Convert.ToDouble(y.Concentration, CultureInfo.InvariantCulture) == maxConc).Select(x => x.Volume)
                                    .First(), CultureInfo.InvariantCulture).ToString("0", CultureInfo.InvariantCulture);

                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].TimeAssociation, CultureInfo.InvariantCulture)).ToString("0", CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].TimeDissociation, CultureInfo.InvariantCulture)).ToString("0", CultureInfo.InvariantCulture); 
                    }
                    else
                    {
                        var maxConc = vials.Max(x => Convert.ToDouble(x.Concentration, CultureInfo.InvariantCulture));
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal =
                            Convert.ToDouble(
                                vials.Where(y => Convert.ToDouble(y.Concentration, CultureInfo.InvariantCulture) == maxConc).Select(x => x.Volume)
                                    .First(), CultureInfo.InvariantCulture).ToString("0.#####", CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal =
                            Math.Round(Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal, CultureInfo.InvariantCulture), ControlDecimalNumber(MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal)).ToString("0.#####", CultureInfo.InvariantCulture);

                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].TimeAssociation, CultureInfo.InvariantCulture)).ToString("0.#####", CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation =
                            Math.Round(Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation, CultureInfo.InvariantCulture), ControlDecimalNumber(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation)).ToString("0.#####", CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].TimeDissociation, CultureInfo.InvariantCulture)).ToString("0.#####", CultureInfo.InvariantCulture);
                        MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation =
                            Math.Round(Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation, CultureInfo.InvariantCulture), ControlDecimalNumber(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation)).ToString("0.#####", CultureInfo.InvariantCulture);
                    }

                    // The check is strictly greater than 5000, so exactly 5000 leaves the flag
                    // false. A value such as 5000.4 is "5000" in the whole-number branch but stays
                    // 5000.4 in the other branch, which sets the flag. With no vials the loop does
                    // not run and the flag keeps its previous value.
                    if (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal, CultureInfo.InvariantCulture) > 5000)
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsVolumeOver5000 = true;
                    }
                    else
                    {
                        MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsVolumeOver5000 = false;
                    }


                    // Same two-significant-digit running sums as in the concentration handler.
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].Aos, CultureInfo.InvariantCulture)).ToString("0.0E+00", CultureInfo.InvariantCulture);
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].Mass, CultureInfo.InvariantCulture)).ToString("0.0E+00", CultureInfo.InvariantCulture);

                    // Inside the loop the list holds at least the current vial, so TimeTotal is
                    // rebuilt from the running association and dissociation totals on every
                    // iteration and feeds the mode test at the top of the next one.
                    if (vials.Count > 0)
                    {
                        if (MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") ||
                            !MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.TimeString.Contains("min") && Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal, CultureInfo.InvariantCulture) / 60 > 1)
                        {
                            MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal =
                                (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation, CultureInfo.InvariantCulture) +
                                 Convert.ToDouble(
                                     MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation, CultureInfo.InvariantCulture)).ToString(
                                         "0", CultureInfo.InvariantCulture); 
                        }
                        else
                        {
                            // When the mode test was false, TimeTotal keeps up to five decimals,
                            // so a total just over 60 can still flip the next iteration into the
                            // whole-number branch.
                            MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal =
                                (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalAssociation, CultureInfo.InvariantCulture) +
                                 Convert.ToDouble(
                                     MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotalDissociation, CultureInfo.InvariantCulture)).ToString(
                                         "0.#####", CultureInfo.InvariantCulture);    
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the second vial table, VialParameters2, with the same parse guard and Aos and
        /// Mass formulas applied to SelectedVialParameters2. It keeps a single time per vial and a
        /// separate set of totals.
        /// </summary>
        private void VialTable2_OnConcentrationChanged(object sender, TextChangedEventArgs e)
        {
            double concDouble;
            double volumeDouble;
            double molecularWeight;
            if (MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters2 != null &&
                Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters2.Concentration, CultureInfo.InvariantCulture, out concDouble) &&
                Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters2.Volume, CultureInfo.InvariantCulture, out volumeDouble) &&
                Double.TryParse(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MolecularWeight, CultureInfo.InvariantCulture, out molecularWeight))
            {
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters2.Aos = ((concDouble * volumeDouble) / 1000000).ToString("0.0E+00", CultureInfo.InvariantCulture);
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.SelectedVialParameters2.Mass = (((concDouble * volumeDouble) / 1000000) * 1000000 * molecularWeight).ToString("0.0E+00", CultureInfo.InvariantCulture);

                // VolumeTotal2 is reset to the fixed string "25", and this handler does not change
                // it afterwards.
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.VolumeTotal2 = "25";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal2 = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal2 = "0";
                MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal2 = "0";

                ObservableCollection<VialParametersItem> vials = MainViewModel.VMProject.ProjectSelection.SelectedAssay.VialParameters2;
                // There is no mode switch here: the time sum is rounded to a whole number after
                // each addition. With no vials, the three summed totals stay "0" and the flag
                // below is cleared.
                for (int i = 0; i < vials.Count; i++)
                {
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal2 = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal2, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].Time, CultureInfo.InvariantCulture)).ToString("0", CultureInfo.InvariantCulture);
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal2 = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.AosTotal2, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].Aos, CultureInfo.InvariantCulture)).ToString("0.0E+00", CultureInfo.InvariantCulture);
                    MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal2 = (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.MassTotal2, CultureInfo.InvariantCulture) + Convert.ToDouble(vials[i].Mass, CultureInfo.InvariantCulture)).ToString("0.0E+00", CultureInfo.InvariantCulture);
                }

                // The comparison is strict, so a total of exactly 4320 clears the flag and 4321
                // sets it. Because the flag is set on every recalculation, it also clears when
                // vials are removed or their times shortened.
                if (Convert.ToDouble(MainViewModel.VMProject.ProjectSelection.SelectedAssay.TimeTotal2, CultureInfo.InvariantCulture) > 4320)
                {
                    MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsTimeOver3Days = true;
                }
                else
                {
                    MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay.IsTimeOver3Days = false;
                }
            }
        }

        /// <summary>
        /// Counts the characters after the first '.' up to and including the first non-zero one,
        /// which is the number of decimals needed to keep the leading significant decimal digit.
        /// For example, "0.00350" gives 3 and "1.5" gives 1. A string without '.' gives 0, and one
        /// with only zeros after the point returns how many there are. Callers pass "0.#####"
        /// strings, so the result stays within 0 to 5, inside Math.Round's allowed range.
        /// </summary>
        private int ControlDecimalNumber(string numberString)
        {
            int count = 0;
            bool enable = false;
            for (int i = 0; i < numberString.Length; i++)
            {
                // Counting starts on the character after the '.', because enable is set only at
                // the end of the iteration that sees the '.'.
                if (enable)
                {
                    count++;
                }
                // The first non-zero decimal digit has already been counted at this point, so the
                // result includes it before the loop stops.
                if (enable && numberString[i] != '0')
                {

                    break;
                }

                if (numberString[i] == '.')
                {
                    enable = true;
                }
            }

            return count;
        }
    }
}
