// Stand-in for Telerik UI for WPF, which no package registry here serves: the combo box and the
// chart of the Kinetics page. The chart holds the axes, series, annotations, zoom and pan that the
// page sets and draws nothing of its own.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Telerik.Windows.Controls.ChartView;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.ChartView")]

namespace Telerik.Windows.Controls
{
    public class RadComboBox : ComboBox
    {
    }

    /// <summary>
    /// The axes, the series and the series provider are Freezable values of dependency
    /// properties, so their bindings find the chart's DataContext.
    /// </summary>
    public class RadCartesianChart : Control
    {
        public static readonly DependencyProperty HorizontalAxisProperty =
            DependencyProperty.Register(nameof(HorizontalAxis), typeof(CartesianAxis), typeof(RadCartesianChart));

        public static readonly DependencyProperty VerticalAxisProperty =
            DependencyProperty.Register(nameof(VerticalAxis), typeof(CartesianAxis), typeof(RadCartesianChart));

        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(FreezableCollection<ScatterPointSeries>), typeof(RadCartesianChart));

        public static readonly DependencyProperty SeriesProviderProperty =
            DependencyProperty.Register(nameof(SeriesProvider), typeof(ChartSeriesProvider), typeof(RadCartesianChart));

        public RadCartesianChart()
        {
            SetValue(SeriesProperty, new FreezableCollection<ScatterPointSeries>());
        }

        public CartesianAxis HorizontalAxis
        {
            get { return (CartesianAxis)GetValue(HorizontalAxisProperty); }
            set { SetValue(HorizontalAxisProperty, value); }
        }

        public CartesianAxis VerticalAxis
        {
            get { return (CartesianAxis)GetValue(VerticalAxisProperty); }
            set { SetValue(VerticalAxisProperty, value); }
        }

        public FreezableCollection<ScatterPointSeries> Series
        {
            get { return (FreezableCollection<ScatterPointSeries>)GetValue(SeriesProperty); }
        }

        public ChartSeriesProvider SeriesProvider
        {
            get { return (ChartSeriesProvider)GetValue(SeriesProviderProperty); }
            set { SetValue(SeriesProviderProperty, value); }
        }

        public Collection<CartesianGridLineAnnotation> Annotations { get; } = new Collection<CartesianGridLineAnnotation>();

        public Size Zoom { get; set; } = new Size(1, 1);

        public Point PanOffset { get; set; }
    }
}
