using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Build.Common.PropertyClasses.Project;
using Build.Common.PropertyClasses.Project.Kinetics;
using Build.ViewModels.Base;

namespace Build.ViewModel
{
    /// <summary>
    /// The view model of the pages. Its commands work out the binding curves of the selected
    /// kinetic assay and fill the vial tables of the selected assay from them.
    /// </summary>
    public class MainViewModel
    {
        /// <summary>
        /// True while CmdRecalculateAffinityConstatsAndTimePlots runs, so the slider events that
        /// its own writes raise do not run it again.
        /// </summary>
        private bool isRecalculating;

        public MainViewModel()
        {
            ProjectSelection = new ProjectSelection();
            HelpWindow = "Home2.html";
            CmdCalculateLigandsTimePlots = new RelayCommand(CalculateLigandsTimePlots);
            CmdFillVialsKinetics = new RelayCommand(FillVialsKinetics);
            CmdFillVialsTitration = new RelayCommand(FillVialsTitration);
            CmdRecalculateAffinityConstatsAndTimePlots = new RelayCommand(RecalculateAffinityConstantsAndTimePlots, parameter => !isRecalculating);

            // The pages fill the vial tables as soon as they are created, so the plots they read
            // must already be there.
            CalculateLigandsTimePlots(null);
        }

        public static MainViewModel VMProject { get; set; } = new MainViewModel();

        public ProjectSelection ProjectSelection { get; set; }

        /// <summary>
        /// The page of HelpFiles that the help dialog opens.
        /// </summary>
        public string HelpWindow { get; set; }

        public ICommand CmdCalculateLigandsTimePlots { get; }

        public ICommand CmdFillVialsKinetics { get; }

        public ICommand CmdFillVialsTitration { get; }

        public ICommand CmdRecalculateAffinityConstatsAndTimePlots { get; }

        /// <summary>
        /// Works out the concentrations of both series, then the binding curve over time of each
        /// kinetic concentration and the equilibrium point of each titration concentration. As
        /// ConverterTimeAxis expects: in automatic mode a series takes the automatic range around
        /// Kd; in manual mode it takes the typed range only while its IsManualCalc flag is raised,
        /// and otherwise its plot and warnings stay as they are. A typed range with a bad field
        /// only sets the warnings and leaves its plot as it was.
        /// </summary>
        private void CalculateLigandsTimePlots(object parameter)
        {
            KineticAssay assay = ProjectSelection.SelectedKineticAssay;

            if (assay.IsAuto || assay.IsManualCalc)
            {
                string[] warnings = { "", "", "" };
                List<double> concentrations;
                if (!assay.IsAuto)
                {
                    concentrations = TypedConcentrations(assay.CHigh, assay.CLow, assay.CPoints, warnings);
                }
                else
                {
                    concentrations = AutomaticConcentrations(assay.Kd, assay.ConcentrationSpacing, assay.CPoints, 5);
                    assay.CHigh = concentrations.Last().ToString("0.00E+00", CultureInfo.InvariantCulture);
                    assay.CLow = concentrations.First().ToString("0.00E+00", CultureInfo.InvariantCulture);
                    assay.CPoints = concentrations.Count.ToString(CultureInfo.InvariantCulture);
                }
                assay.CHighWarning = warnings[0];
                assay.CLowWarning = warnings[1];
                assay.CPointsWarning = warnings[2];
                if (concentrations != null)
                {
                    assay.LigandsTimePlots = LigandsTimePlots(assay, concentrations);
                }
            }

            if (assay.IsAuto || assay.IsManualCalc2)
            {
                string[] warnings2 = { "", "", "" };
                List<double> concentrations2;
                if (!assay.IsAuto)
                {
                    concentrations2 = TypedConcentrations(assay.CHigh2, assay.CLow2, assay.CPoints2, warnings2);
                }
                else
                {
                    concentrations2 = AutomaticConcentrations(assay.Kd, assay.ConcentrationSpacing2, assay.CPoints2, 12);
                    assay.CHigh2 = concentrations2.Last().ToString("0.00E+00", CultureInfo.InvariantCulture);
                    assay.CLow2 = concentrations2.First().ToString("0.00E+00", CultureInfo.InvariantCulture);
                    assay.CPoints2 = concentrations2.Count.ToString(CultureInfo.InvariantCulture);
                }
                assay.CHighWarning2 = warnings2[0];
                assay.CLowWarning2 = warnings2[1];
                assay.CPointsWarning2 = warnings2[2];
                if (concentrations2 != null)
                {
                    assay.LigandsConcentrationPlot = new ObservableCollection<LigandsConcentrationPoint>(
                        concentrations2.Select(c => new LigandsConcentrationPoint { Concentration = c, Ligands = c / (c + assay.Kd) }));
                }
            }
        }

        /// <summary>
        /// The typed range: cPoints concentrations evenly on a log scale from cLow to cHigh. Each
        /// field that fails gets its warning in warnings (high, low, points), and then null is
        /// returned.
        /// </summary>
        private static List<double> TypedConcentrations(string cHigh, string cLow, string cPoints, string[] warnings)
        {
            bool highValid = TryParseNumber(cHigh, out double high) && high > 0;
            bool lowValid = TryParseNumber(cLow, out double low) && low > 0 && (!highValid || low < high);
            bool pointsValid = TryParsePoints(cPoints, out int points);
            if (!highValid)
            {
                warnings[0] = "Enter a concentration above 0 (M).";
            }
            if (!lowValid)
            {
                warnings[1] = "Enter a concentration above 0 (M) and below the highest one.";
            }
            if (!pointsValid)
            {
                warnings[2] = "Enter a whole number of at least 2.";
            }
            if (!highValid || !lowValid || !pointsValid)
            {
                return null;
            }
            return Enumerable.Range(0, points).Select(i => low * Math.Pow(high / low, i / (double)(points - 1))).ToList();
        }

        /// <summary>
        /// The automatic range: the points lie around kd, each spacing times the one before it.
        /// cPoints gives their number where it is a whole number of at least 2.
        /// </summary>
        private static List<double> AutomaticConcentrations(double kd, double spacing, string cPoints, int defaultPoints)
        {
            int points = TryParsePoints(cPoints, out int typedPoints) ? typedPoints : defaultPoints;
            return Enumerable.Range(0, points).Select(i => kd * Math.Pow(spacing, i - (points - 1) / 2.0)).ToList();
        }

        /// <summary>
        /// One curve per concentration, in seconds: 50 association points up to the time that the
        /// lowest concentration needs to come near equilibrium, then 50 dissociation points over
        /// three dissociation time constants.
        /// </summary>
        private static ObservableCollection<LigandsTimePlot> LigandsTimePlots(KineticAssay assay, List<double> concentrations)
        {
            double timeAssociation = 3 / (assay.Kon * concentrations.First() + assay.Koff);
            double timeDissociation = 3 / assay.Koff;
            ObservableCollection<LigandsTimePlot> plots = new ObservableCollection<LigandsTimePlot>();
            foreach (double concentration in concentrations)
            {
                double kObserved = assay.Kon * concentration + assay.Koff;
                double ligandsEquilibrium = concentration / (concentration + assay.Kd);
                double ligandsEnd = ligandsEquilibrium * (1 - Math.Exp(-kObserved * timeAssociation));
                LigandsTimePlot plot = new LigandsTimePlot { Concentration = concentration };
                for (int i = 0; i < 50; i++)
                {
                    double time = timeAssociation * i / 49;
                    plot.LigantsTimeListAss.Add(new LigandsTimePoint { Time = time, Ligands = ligandsEquilibrium * (1 - Math.Exp(-kObserved * time)) });
                }
                for (int i = 0; i < 50; i++)
                {
                    double time = timeDissociation * i / 49;
                    plot.LigantsTimeListDis.Add(new LigandsTimePoint { Time = timeAssociation + time, Ligands = ligandsEnd * Math.Exp(-assay.Koff * time) });
                }
                plots.Add(plot);
            }
            return plots;
        }

        /// <summary>
        /// Derives the checked constant from the other two, unless the parameter names that
        /// constant itself, then recalculates the plots.
        /// </summary>
        private void RecalculateAffinityConstantsAndTimePlots(object parameter)
        {
            KineticAssay assay = ProjectSelection.SelectedKineticAssay;
            isRecalculating = true;
            try
            {
                if (assay.IsKdChecked && !Equals(parameter, "KdChanged"))
                {
                    assay.Kd = assay.Koff / assay.Kon;
                }
                else if (assay.IsKonChecked && !Equals(parameter, "KonChanged"))
                {
                    assay.Kon = assay.Koff / assay.Kd;
                }
                else if (assay.IsKoffChecked && !Equals(parameter, "KoffChanged"))
                {
                    assay.Koff = assay.Kd * assay.Kon;
                }
                CalculateLigandsTimePlots(parameter);
            }
            finally
            {
                isRecalculating = false;
            }
        }

        /// <summary>
        /// A row per kinetic plot: its association and dissociation times, and the volume that
        /// the pump moves during the association, with its amount and mass.
        /// </summary>
        private void FillVialsKinetics(object parameter)
        {
            Assay assay = ProjectSelection.SelectedAssay;
            bool minutes = ProjectSelection.SelectedKineticAssay.TimeString.Contains("min");
            string timeFormat = minutes ? "0" : "0.#####";
            bool amounts = TryParseNumber(assay.SelectedPumpRate, out double pumpRate) & TryParseNumber(assay.MolecularWeight, out double molecularWeight);
            double timeTotalAssociation = 0;
            double timeTotalDissociation = 0;
            double aosTotal = 0;
            double massTotal = 0;

            assay.VialParameters.Clear();
            foreach (LigandsTimePlot plot in ProjectSelection.SelectedKineticAssay.LigandsTimePlots)
            {
                double timeAssociation = plot.LigantsTimeListAss.Last().Time;
                VialParametersItem row = new VialParametersItem
                {
                    Concentration = plot.Concentration.ToString("0.00E+00", CultureInfo.InvariantCulture),
                    TimeAssociation = timeAssociation.ToString(timeFormat, CultureInfo.InvariantCulture),
                    TimeDissociation = (plot.LigantsTimeListDis.Last().Time - timeAssociation).ToString(timeFormat, CultureInfo.InvariantCulture)
                };
                double time = Parse(row.TimeAssociation);
                timeTotalAssociation += time;
                timeTotalDissociation += Parse(row.TimeDissociation);
                if (amounts)
                {
                    row.Volume = (time * pumpRate).ToString(minutes || time > 60 ? "0" : "0.#####", CultureInfo.InvariantCulture);
                    SetAmounts(row, molecularWeight);
                    aosTotal += Parse(row.Aos);
                    massTotal += Parse(row.Mass);
                }
                assay.VialParameters.Add(row);
            }

            assay.TimeTotalAssociation = timeTotalAssociation.ToString(timeFormat, CultureInfo.InvariantCulture);
            assay.TimeTotalDissociation = timeTotalDissociation.ToString(timeFormat, CultureInfo.InvariantCulture);
            assay.TimeTotal = (timeTotalAssociation + timeTotalDissociation).ToString(timeFormat, CultureInfo.InvariantCulture);
            // As in the handlers, the total volume is that of the highest concentration, which is
            // the last row.
            assay.VolumeTotal = amounts && assay.VialParameters.Any() ? assay.VialParameters.Last().Volume : "0";
            assay.AosTotal = amounts ? aosTotal.ToString("0.0E+00", CultureInfo.InvariantCulture) : "0";
            assay.MassTotal = amounts ? massTotal.ToString("0.0E+00", CultureInfo.InvariantCulture) : "0";
            ProjectSelection.SelectedKineticAssay.IsVolumeOver5000 = Parse(assay.VolumeTotal) > 5000;
        }

        /// <summary>
        /// A row per titration point with the time in minutes that it needs to come near
        /// equilibrium. Every vial gets the volume that the pump moves over the whole titration.
        /// </summary>
        private void FillVialsTitration(object parameter)
        {
            Assay assay = ProjectSelection.SelectedAssay;
            KineticAssay kineticAssay = ProjectSelection.SelectedKineticAssay;
            bool amounts = TryParseNumber(assay.SelectedPumpRate2, out double pumpRate) & TryParseNumber(assay.MolecularWeight, out double molecularWeight);
            double timeTotal = 0;
            double aosTotal = 0;
            double massTotal = 0;

            assay.VialParameters2.Clear();
            foreach (LigandsConcentrationPoint point in kineticAssay.LigandsConcentrationPlot)
            {
                double time = 3 / (kineticAssay.Kon * point.Concentration + kineticAssay.Koff) / 60;
                timeTotal += time;
                assay.VialParameters2.Add(new VialParametersItem
                {
                    Concentration = point.Concentration.ToString("0.00E+00", CultureInfo.InvariantCulture),
                    Time = time.ToString("0.##", CultureInfo.InvariantCulture)
                });
            }
            assay.TimeTotal2 = timeTotal.ToString("0", CultureInfo.InvariantCulture);

            string volume = (pumpRate * Parse(assay.TimeTotal2)).ToString("0", CultureInfo.InvariantCulture);
            if (amounts)
            {
                foreach (VialParametersItem row in assay.VialParameters2)
                {
                    row.Volume = volume;
                    SetAmounts(row, molecularWeight);
                    aosTotal += Parse(row.Aos);
                    massTotal += Parse(row.Mass);
                }
            }
            assay.VolumeTotal2 = amounts ? volume : "0";
            assay.AosTotal2 = amounts ? aosTotal.ToString("0.0E+00", CultureInfo.InvariantCulture) : "0";
            assay.MassTotal2 = amounts ? massTotal.ToString("0.0E+00", CultureInfo.InvariantCulture) : "0";
            // 4320 minutes are three days.
            kineticAssay.IsTimeOver3Days = Parse(assay.TimeTotal2) > 4320;
        }

        /// <summary>
        /// Aos and Mass of a row from its Volume and Concentration, by the formulas and formats of
        /// the pump rate handlers.
        /// </summary>
        private static void SetAmounts(VialParametersItem row, double molecularWeight)
        {
            double aos = Parse(row.Volume) / 1E06 * Parse(row.Concentration);
            row.Aos = aos.ToString("0.0E+00", CultureInfo.InvariantCulture);
            row.Mass = (aos * molecularWeight * 1E6).ToString("0.0E+00", CultureInfo.InvariantCulture);
        }

        private static bool TryParsePoints(string text, out int points)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out points) && points >= 2;
        }

        private static bool TryParseNumber(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static double Parse(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
