/*
 * Holds the Assay and KineticAssay that MainViewModel reads at the start of each command;
 * replacing either raises PropertyChanged.
 */
using Build.Common.PropertyClasses.Base;
using Build.Common.PropertyClasses.Project.Kinetics;

namespace Build.Common.PropertyClasses.Project
{
    /// <summary>
    /// The assay and the kinetic assay that the pages show and edit.
    /// </summary>
    public class ProjectSelection : PropertyChangedBase
    {
        private Assay selectedAssay = new Assay();
        private KineticAssay selectedKineticAssay = new KineticAssay();

        public Assay SelectedAssay
        {
            get { return selectedAssay; }
            set { selectedAssay = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// A new KineticAssay starts with empty plots, so the fill commands produce empty tables
        /// until a calculation runs.
        /// </summary>
        public KineticAssay SelectedKineticAssay
        {
            get { return selectedKineticAssay; }
            set { selectedKineticAssay = value; OnPropertyChanged(); }
        }
    }
}
