/*
 * Holds the two vial tables of an assay and the text totals under them. MainViewModel's
 * FillVialsKinetics clears VialParameters and refills it from the kinetic plots, then writes the
 * time, volume, Aos and mass totals; FillVialsTitration does the same with the members ending in
 * 2. Both parse the pump rate and MolecularWeight with the invariant culture, so a value that
 * fails to parse leaves the rows without volume, amount and mass, and sets those totals to "0".
 */
using System.Collections.ObjectModel;
using Build.Common.PropertyClasses.Base;

namespace Build.Common.PropertyClasses.Project
{
    /// <summary>
    /// The vials of an assay with their totals: the kinetics table (VialParameters) and the
    /// titration table (VialParameters2), the molecular weight in g/mol and the pump rates in
    /// µl/min that their volumes, amounts and masses are worked out from. Numbers are kept as the
    /// text that the pages show.
    /// </summary>
    public class Assay : PropertyChangedBase
    {
        /// <summary>
        /// The fill commands clear and refill this same instance rather than assigning a new one,
        /// so a view bound to it follows through collection changes; assigning a new collection
        /// here raises PropertyChanged instead.
        /// </summary>
        private ObservableCollection<VialParametersItem> vialParameters = new ObservableCollection<VialParametersItem>();
        private ObservableCollection<VialParametersItem> vialParameters2 = new ObservableCollection<VialParametersItem>();
        private VialParametersItem selectedVialParameters;
        private VialParametersItem selectedVialParameters2;
        /// <summary>
        /// Used as g/mol in SetAmounts: with Volume 100 µl and Concentration 1.00E-09 M, Aos is 100
        /// / 1E06 × 1E-09 = 1E-13 mol and Mass is 1E-13 × 150000 × 1E6 = 1.5E-02.
        /// </summary>
        private string molecularWeight = "150000";
        private string volumeTotal = "0";
        /// <summary>
        /// The sum of the association and dissociation totals, each summed from the rows' rounded
        /// text, so it is in seconds, or in whole minutes when TimeString contains "min".
        /// </summary>
        private string timeTotal = "0";
        private string timeTotalAssociation = "0";
        private string timeTotalDissociation = "0";
        /// <summary>
        /// Summed from each row's Aos after that Aos was rounded to two significant digits, then
        /// shown as "0.0E+00".
        /// </summary>
        private string aosTotal = "0";
        private string massTotal = "0";
        /// <summary>
        /// The pump rate times TimeTotal2 parsed back from its whole-minute text: with rate 10 and
        /// 37.6 minutes summed, TimeTotal2 is "38" and this is "380".
        /// </summary>
        private string volumeTotal2 = "0";
        private string timeTotal2 = "0";
        private string aosTotal2 = "0";
        private string massTotal2 = "0";
        /// <summary>
        /// Parsed, not looked up, so nothing here requires it to be one of PumpRateCollection; each
        /// kinetic row's Volume is its association time times this rate.
        /// </summary>
        private string selectedPumpRate = "50";
        /// <summary>
        /// Read only by the titration fill; the default "10" is one of the PumpRateCollection2
        /// entries.
        /// </summary>
        private string selectedPumpRate2 = "10";
        private ObservableCollection<string> pumpRateCollection = new ObservableCollection<string> { "1", "3", "5", "10", "20", "30", "50", "1000", "2000", "4000" };
        private ObservableCollection<string> pumpRateCollection2 = new ObservableCollection<string> { "1", "3", "5", "10", "20", "30", "50", "1000", "2000", "4000" };

        public ObservableCollection<VialParametersItem> VialParameters
        {
            get { return vialParameters; }
            set { vialParameters = value; OnPropertyChanged(); }
        }

        public ObservableCollection<VialParametersItem> VialParameters2
        {
            get { return vialParameters2; }
            set { vialParameters2 = value; OnPropertyChanged(); }
        }

        public VialParametersItem SelectedVialParameters
        {
            get { return selectedVialParameters; }
            set { selectedVialParameters = value; OnPropertyChanged(); }
        }

        public VialParametersItem SelectedVialParameters2
        {
            get { return selectedVialParameters2; }
            set { selectedVialParameters2 = value; OnPropertyChanged(); }
        }

        public string MolecularWeight
        {
            get { return molecularWeight; }
            set { molecularWeight = value; OnPropertyChanged(); }
        }

        public string VolumeTotal
        {
            get { return volumeTotal; }
            set { volumeTotal = value; OnPropertyChanged(); }
        }

        public string TimeTotal
        {
            get { return timeTotal; }
            set { timeTotal = value; OnPropertyChanged(); }
        }

        public string TimeTotalAssociation
        {
            get { return timeTotalAssociation; }
            set { timeTotalAssociation = value; OnPropertyChanged(); }
        }

        public string TimeTotalDissociation
        {
            get { return timeTotalDissociation; }
            set { timeTotalDissociation = value; OnPropertyChanged(); }
        }

        public string AosTotal
        {
            get { return aosTotal; }
            set { aosTotal = value; OnPropertyChanged(); }
        }

        public string MassTotal
        {
            get { return massTotal; }
            set { massTotal = value; OnPropertyChanged(); }
        }

        public string VolumeTotal2
        {
            get { return volumeTotal2; }
            set { volumeTotal2 = value; OnPropertyChanged(); }
        }

        public string TimeTotal2
        {
            get { return timeTotal2; }
            set { timeTotal2 = value; OnPropertyChanged(); }
        }

        public string AosTotal2
        {
            get { return aosTotal2; }
            set { aosTotal2 = value; OnPropertyChanged(); }
        }

        public string MassTotal2
        {
            get { return massTotal2; }
            set { massTotal2 = value; OnPropertyChanged(); }
        }

        public string SelectedPumpRate
        {
            get { return selectedPumpRate; }
            set { selectedPumpRate = value; OnPropertyChanged(); }
        }

        public string SelectedPumpRate2
        {
            get { return selectedPumpRate2; }
            set { selectedPumpRate2 = value; OnPropertyChanged(); }
        }

        public ObservableCollection<string> PumpRateCollection
        {
            get { return pumpRateCollection; }
            set { pumpRateCollection = value; OnPropertyChanged(); }
        }

        public ObservableCollection<string> PumpRateCollection2
        {
            get { return pumpRateCollection2; }
            set { pumpRateCollection2 = value; OnPropertyChanged(); }
        }
    }
}
