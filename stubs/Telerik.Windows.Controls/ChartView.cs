// Stand-in for Telerik UI for WPF, which no package registry here serves: the axes, annotation,
// series and series provider of the Kinetics page's charts. They hold what the page sets and
// binds, and draw nothing of their own.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;

namespace Telerik.Windows.Controls.ChartView
{
    /// <summary>
    /// The common type of the chart's axes.
    /// </summary>
    public abstract class CartesianAxis : Freezable
    {
    }

    public class LinearAxis : CartesianAxis
    {
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(LinearAxis));

        public static readonly DependencyProperty MajorStepProperty =
            DependencyProperty.Register(nameof(MajorStep), typeof(double), typeof(LinearAxis));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(object), typeof(LinearAxis));

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double MajorStep
        {
            get { return (double)GetValue(MajorStepProperty); }
            set { SetValue(MajorStepProperty, value); }
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new LinearAxis();
        }
    }

    public class LogarithmicAxis : CartesianAxis
    {
        protected override Freezable CreateInstanceCore()
        {
            return new LogarithmicAxis();
        }
    }

    public class CartesianGridLineAnnotation
    {
        public CartesianAxis Axis { get; set; }

        public double Value { get; set; }
    }

    /// <summary>
    /// Holds the items that the chart would make its series of, and how it would read them.
    /// </summary>
    public class ChartSeriesProvider : Freezable
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(object), typeof(ChartSeriesProvider));

        public object Source
        {
            get { return GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Collection<ScatterSeriesDescriptor> SeriesDescriptors { get; } = new Collection<ScatterSeriesDescriptor>();

        protected override Freezable CreateInstanceCore()
        {
            return new ChartSeriesProvider();
        }
    }

    public class ScatterSeriesDescriptor
    {
        public string ItemsSourcePath { get; set; }

        public string XValuePath { get; set; }

        public string YValuePath { get; set; }
    }

    public class ScatterPointSeries : Freezable
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(ScatterPointSeries));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string XValueBinding { get; set; }

        public string YValueBinding { get; set; }

        protected override Freezable CreateInstanceCore()
        {
            return new ScatterPointSeries();
        }
    }
}
