/*
 * Holds the inputs and outputs of MainViewModel's binding calculation. CalculateLigandsTimePlots
 * reads the rate constants, IsAuto, the IsManualCalc flags and the concentration fields, writes
 * back each series' range and warnings, and replaces LigandsTimePlots and
 * LigandsConcentrationPlot. Before that, RecalculateAffinityConstantsAndTimePlots derives one rate
 * constant from the other two by the checked flag. The fill commands then read the plots and
 * TimeString and set IsVolumeOver5000 and IsTimeOver3Days. The rate constant setters also notify
 * their log10 slider values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Build.Common.PropertyClasses.Base;

namespace Build.Common.PropertyClasses.Project.Kinetics
{
    /// <summary>
    /// The binding kinetics that the Kinetics page plans: the rate constants Kd (M), Kon (1/Ms) and
    /// Koff (1/s), the typed or automatic concentration ranges of the kinetic and the titration
    /// series with their warnings, the plots worked out from them and the flags of the page.
    /// </summary>
    public class KineticAssay : PropertyChangedBase
    {
        /// <summary>
        /// The defaults agree: Koff / Kon = 5E-05 / 40000 = 1.25E-09.
        /// </summary>
        private double kd = 1.25E-09;
        private double kon = 40000;
        private double koff = 5E-05;
        private double maxX;
        private double stepX;
        private int tickCount;
        /// <summary>
        /// FillVialsKinetics checks whether this contains "min": if it does, times and volumes are
        /// written as whole numbers, otherwise times keep up to five decimals.
        /// </summary>
        private string timeString = "Time (s)";
        private string selectedProtein = "Kd = 1 nM | mAb – PSA | Monoclonal antibody against prostate specific antigen";
        /// <summary>
        /// Null until the first calculation. In automatic mode, CalculateLigandsTimePlots
        /// overwrites CHigh, CLow and CPoints with the largest value, the smallest value and the
        /// count, in "0.00E+00". In manual mode they are parsed with the invariant culture: CHigh
        /// "1E-07", CLow "1E-09" and CPoints "3" give 1E-09, 1E-08 and 1E-07.
        /// </summary>
        private string cHigh;
        private string cLow;
        /// <summary>
        /// In automatic mode, a value that is not a whole number of at least 2 falls back to 5 and
        /// is then written back, so it reads "5" afterwards.
        /// </summary>
        private string cPoints = "5";
        /// <summary>
        /// The titration range, handled like CHigh, CLow and CPoints but with ConcentrationSpacing2
        /// and a fallback of 12 points.
        /// </summary>
        private string cHigh2;
        private string cLow2;
        private string cPoints2 = "12";
        /// <summary>
        /// Each calculation of its series resets all three to empty first; CLowWarning also covers
        /// a low value that is not below a valid CHigh.
        /// </summary>
        private string cHighWarning;
        private string cLowWarning;
        private string cPointsWarning;
        private string cHighWarning2;
        private string cLowWarning2;
        private string cPointsWarning2;
        private bool isAuto = true;
        private bool isManualCalc;
        private bool isManualCalc2;
        /// <summary>
        /// Picks the constant that RecalculateAffinityConstantsAndTimePlots derives, tested in the
        /// order Kd, Kon, Koff. The three are separate flags, and a "KdChanged" parameter skips Kd
        /// so that the next checked one is derived.
        /// </summary>
        private bool isKdChecked = true;
        private bool isKonChecked;
        private bool isKoffChecked;
        private bool updateKdSliderValues;
        private bool updateKonSliderValues;
        private bool updateKoffSliderValues;
        private bool isVolumeOver5000;
        private bool isTimeOver3Days;
        private bool isPumpRateOver4000;
        private bool isPumpRate2Over4000;
        /// <summary>
        /// The ratio between neighbouring automatic concentrations, centred on Kd: with 5 points
        /// and spacing 3 the range runs from Kd × 3^-2 to Kd × 3^2, about 1.39E-10 to 1.1E-08 M at
        /// the default Kd.
        /// </summary>
        private double concentrationSpacing = 3;
        /// <summary>
        /// With 12 points the exponents run from -5.5 to 5.5, so the range spans Kd / 2^5.5 (about
        /// Kd / 45) to about Kd × 45, and no point falls exactly on Kd.
        /// </summary>
        private double concentrationSpacing2 = 2;
        /// <summary>
        /// Replaced by a new collection on each calculation rather than edited. Each plot holds 50
        /// association and 50 dissociation points, and FillVialsKinetics takes a row's times from
        /// the last point of each list.
        /// </summary>
        private ObservableCollection<LigandsTimePlot> ligandsTimePlots = new ObservableCollection<LigandsTimePlot>();
        /// <summary>
        /// Each point's Ligands is c / (c + Kd) at the Kd of that calculation, so 0.5 where c
        /// equals Kd; FillVialsTitration makes one vial row per point.
        /// </summary>
        private ObservableCollection<LigandsConcentrationPoint> ligandsConcentrationPlot = new ObservableCollection<LigandsConcentrationPoint>();

        /// <summary>
        /// The presets of the protein list, in the order of ProteinComboBox_OnSelectionChanged.
        /// </summary>
        public List<string> Proteins { get; } = new List<string>
        {
            "Kd = 50 fM | Biotin - Streptavidin | Small molecule – protein: among the strongest non-covalent interactions known",
            "Kd = 1 pM | Adalimumab – hTNFa | FDA approved antibody with very high affinity for TNF alpha",
            "Kd = 1 nM | mAb – PSA | Monoclonal antibody against prostate specific antigen",
            "Kd = 5 nM | Pol 1(KF) – DNA | DNA binding protein: DNA polymerase 1 binding to dsDNA",
            "Kd = 25 nM | Acetazolamide – CAII | Strong interaction of a small molecule with a protein (carbonic anhydrase)",
            "Kd = 1 µM | Furosemide – CAII | Moderate interaction of a small molecule with a protein (carbonic anhydrase)",
            "Kd = 50 µM | Sulpiride – CAII | Weak interaction of a small molecule with a protein (carbonic anhydrase)",
            "Kd = 10 µM | Ca2+ – Calmodulin | Binding of calcium ion to a protein",
            "Kd = 1 mM | O2 – Myoglobin | Interaction of oxygen with a protein",
            "Custom..."
        };

        /// <summary>
        /// Also notifies KdSliderValue, since that is computed from Kd; a Kd of zero makes the
        /// slider value negative infinity, and a negative Kd makes it NaN.
        /// </summary>
        public double Kd
        {
            get { return kd; }
            set { kd = value; OnPropertyChanged(); OnPropertyChanged(nameof(KdSliderValue)); }
        }

        /// <summary>
        /// log10 of Kd, for the slider; setting it sets Kd to 10^value.
        /// </summary>
        public double KdSliderValue
        {
            get { return Math.Log10(Kd); }
            // Setting -9 gives Kd = 1E-09; going through Kd makes both notifications fire.
            set { Kd = Math.Pow(10, value); }
        }

        public double Kon
        {
            get { return kon; }
            set { kon = value; OnPropertyChanged(); OnPropertyChanged(nameof(KonSliderValue)); }
        }

        /// <summary>
        /// log10 of Kon, for the slider; setting it sets Kon to 10^value.
        /// </summary>
        public double KonSliderValue
        {
            get { return Math.Log10(Kon); }
            set { Kon = Math.Pow(10, value); }
        }

        public double Koff
        {
            get { return koff; }
            set { koff = value; OnPropertyChanged(); OnPropertyChanged(nameof(KoffSliderValue)); }
        }

        /// <summary>
        /// log10 of Koff, for the slider; setting it sets Koff to 10^value.
        /// </summary>
        public double KoffSliderValue
        {
            get { return Math.Log10(Koff); }
            set { Koff = Math.Pow(10, value); }
        }

        public double MaxX
        {
            get { return maxX; }
            set { maxX = value; OnPropertyChanged(); }
        }

        public double StepX
        {
            get { return stepX; }
            set { stepX = value; OnPropertyChanged(); }
        }

        public int TickCount
        {
            get { return tickCount; }
            set { tickCount = value; OnPropertyChanged(); }
        }

        public string TimeString
        {
            get { return timeString; }
            set { timeString = value; OnPropertyChanged(); }
        }

        public string SelectedProtein
        {
            get { return selectedProtein; }
            set { selectedProtein = value; OnPropertyChanged(); }
        }

        public string CHigh
        {
            get { return cHigh; }
            set { cHigh = value; OnPropertyChanged(); }
        }

        public string CLow
        {
            get { return cLow; }
            set { cLow = value; OnPropertyChanged(); }
        }

        public string CPoints
        {
            get { return cPoints; }
            set { cPoints = value; OnPropertyChanged(); }
        }

        public string CHigh2
        {
            get { return cHigh2; }
            set { cHigh2 = value; OnPropertyChanged(); }
        }

        public string CLow2
        {
            get { return cLow2; }
            set { cLow2 = value; OnPropertyChanged(); }
        }

        public string CPoints2
        {
            get { return cPoints2; }
            set { cPoints2 = value; OnPropertyChanged(); }
        }

        public string CHighWarning
        {
            get { return cHighWarning; }
            set { cHighWarning = value; OnPropertyChanged(); }
        }

        public string CLowWarning
        {
            get { return cLowWarning; }
            set { cLowWarning = value; OnPropertyChanged(); }
        }

        public string CPointsWarning
        {
            get { return cPointsWarning; }
            set { cPointsWarning = value; OnPropertyChanged(); }
        }

        public string CHighWarning2
        {
            get { return cHighWarning2; }
            set { cHighWarning2 = value; OnPropertyChanged(); }
        }

        public string CLowWarning2
        {
            get { return cLowWarning2; }
            set { cLowWarning2 = value; OnPropertyChanged(); }
        }

        public string CPointsWarning2
        {
            get { return cPointsWarning2; }
            set { cPointsWarning2 = value; OnPropertyChanged(); }
        }

        public bool IsAuto
        {
            get { return isAuto; }
            set { isAuto = value; OnPropertyChanged(); }
        }

        public bool IsManualCalc
        {
            get { return isManualCalc; }
            set { isManualCalc = value; OnPropertyChanged(); }
        }

        public bool IsManualCalc2
        {
            get { return isManualCalc2; }
            set { isManualCalc2 = value; OnPropertyChanged(); }
        }

        public bool IsKdChecked
        {
            get { return isKdChecked; }
            set { isKdChecked = value; OnPropertyChanged(); }
        }

        public bool IsKonChecked
        {
            get { return isKonChecked; }
            set { isKonChecked = value; OnPropertyChanged(); }
        }

        public bool IsKoffChecked
        {
            get { return isKoffChecked; }
            set { isKoffChecked = value; OnPropertyChanged(); }
        }

        public bool UpdateKdSliderValues
        {
            get { return updateKdSliderValues; }
            set { updateKdSliderValues = value; OnPropertyChanged(); }
        }

        public bool UpdateKonSliderValues
        {
            get { return updateKonSliderValues; }
            set { updateKonSliderValues = value; OnPropertyChanged(); }
        }

        public bool UpdateKoffSliderValues
        {
            get { return updateKoffSliderValues; }
            set { updateKoffSliderValues = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Set by FillVialsKinetics when the parsed VolumeTotal, the last row's volume, is above
        /// 5000; exactly 5000 does not count.
        /// </summary>
        public bool IsVolumeOver5000
        {
            get { return isVolumeOver5000; }
            set { isVolumeOver5000 = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Set by FillVialsTitration from TimeTotal2, which is in whole minutes.
        /// </summary>
        public bool IsTimeOver3Days
        {
            get { return isTimeOver3Days; }
            set { isTimeOver3Days = value; OnPropertyChanged(); }
        }

        public bool IsPumpRateOver4000
        {
            get { return isPumpRateOver4000; }
            set { isPumpRateOver4000 = value; OnPropertyChanged(); }
        }

        public bool IsPumpRate2Over4000
        {
            get { return isPumpRate2Over4000; }
            set { isPumpRate2Over4000 = value; OnPropertyChanged(); }
        }

        public double ConcentrationSpacing
        {
            get { return concentrationSpacing; }
            set { concentrationSpacing = value; OnPropertyChanged(); }
        }

        public double ConcentrationSpacing2
        {
            get { return concentrationSpacing2; }
            set { concentrationSpacing2 = value; OnPropertyChanged(); }
        }

        public ObservableCollection<LigandsTimePlot> LigandsTimePlots
        {
            get { return ligandsTimePlots; }
            set { ligandsTimePlots = value; OnPropertyChanged(); }
        }

        public ObservableCollection<LigandsConcentrationPoint> LigandsConcentrationPlot
        {
            get { return ligandsConcentrationPlot; }
            set { ligandsConcentrationPlot = value; OnPropertyChanged(); }
        }
    }
}
