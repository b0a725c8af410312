using Build.Common.PropertyClasses.Base;

namespace Build.Common.PropertyClasses.Project
{
    /// <summary>
    /// One vial of a vial table: concentration in M, volume in µl, Aos in mol, Mass in µg. The
    /// kinetics table uses TimeAssociation and TimeDissociation, the titration table Time.
    /// </summary>
    public class VialParametersItem : PropertyChangedBase
    {
        private string concentration;
        private string volume;
        private string aos;
        private string mass;
        private string timeAssociation;
        private string timeDissociation;
        private string time;

        public string Concentration
        {
            get { return concentration; }
            set { concentration = value; OnPropertyChanged(); }
        }

        public string Volume
        {
            get { return volume; }
            set { volume = value; OnPropertyChanged(); }
        }

        public string Aos
        {
            get { return aos; }
            set { aos = value; OnPropertyChanged(); }
        }

        public string Mass
        {
            get { return mass; }
            set { mass = value; OnPropertyChanged(); }
        }

        public string TimeAssociation
        {
            get { return timeAssociation; }
            set { timeAssociation = value; OnPropertyChanged(); }
        }

        public string TimeDissociation
        {
            get { return timeDissociation; }
            set { timeDissociation = value; OnPropertyChanged(); }
        }

        public string Time
        {
            get { return time; }
            set { time = value; OnPropertyChanged(); }
        }
    }
}
