using System.Collections.Generic;

namespace Build.Common.PropertyClasses.Project.Kinetics
{
    /// <summary>
    /// The binding curve of one concentration: the association points, then the dissociation
    /// points that follow them in time.
    /// </summary>
    public class LigandsTimePlot
    {
        public double Concentration { get; set; }

        public List<LigandsTimePoint> LigantsTimeListAss { get; set; } = new List<LigandsTimePoint>();

        public List<LigandsTimePoint> LigantsTimeListDis { get; set; } = new List<LigandsTimePoint>();
    }

    /// <summary>
    /// A point of a binding curve: Time in seconds (minutes once ConverterTimeAxis has rescaled
    /// it) and Ligands, the fraction bound.
    /// </summary>
    public class LigandsTimePoint
    {
        public double Time { get; set; }

        public double Ligands { get; set; }
    }

    /// <summary>
    /// A point of the titration curve: the fraction bound at equilibrium for a concentration in M.
    /// </summary>
    public class LigandsConcentrationPoint
    {
        public double Concentration { get; set; }

        public double Ligands { get; set; }
    }
}
