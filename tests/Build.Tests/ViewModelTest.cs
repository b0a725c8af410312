using System;
using System.Collections.Generic;
using Build.Common.PropertyClasses.Project;
using Build.Common.PropertyClasses.Project.Kinetics;
using Build.ViewModel;
using Xunit;

// Every test replaces the one MainViewModel.VMProject, so they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Build.Tests
{
    /// <summary>
    /// Starts each test from a new MainViewModel.VMProject with the default assay.
    /// </summary>
    public abstract class ViewModelTest
    {
        protected ViewModelTest()
        {
            MainViewModel.VMProject = new MainViewModel();
        }

        protected static MainViewModel VM => MainViewModel.VMProject;

        protected static KineticAssay Kinetic => MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay;

        protected static Assay SelectedAssay => MainViewModel.VMProject.ProjectSelection.SelectedAssay;
    }

    /// <summary>
    /// Doubles that agree to nine significant digits.
    /// </summary>
    public class NearComparer : IEqualityComparer<double>
    {
        public bool Equals(double x, double y)
        {
            return Math.Abs(x - y) <= Math.Abs(x) * 1E-09;
        }

        public int GetHashCode(double obj)
        {
            return 0;
        }
    }
}
