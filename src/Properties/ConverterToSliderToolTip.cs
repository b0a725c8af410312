/*
 * Holds two one-way WPF value converters. ConverterTimeAxis reads the last dissociation time of
 * the first plot and chooses a step size, tick count and unit for the time axis. It writes these
 * onto the selected kinetic assay as a side effect, and for long runs it converts every point time
 * to minutes once per source list. ConverterToSliderToolTip turns a log10 slider value into a
 * tooltip string in scientific notation.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Linq;

using Build.ViewModel;

using Build.Common.PropertyClasses.Project.Kinetics;
using Build.Common.PropertyClasses.Project;
using Build.Common;
using System.Windows;

using System.Globalization;
using System.Runtime.CompilerServices;

namespace Build.Pages.Properties
{
    /// <summary>
    /// Returns a copy of the bound plot list for the chart and sets the axis settings on the
    /// currently selected kinetic assay, which must not be null.
    /// </summary>
    public class ConverterTimeAxis : IValueConverter
    {
        // Plot lists whose point times were already rescaled to minutes. The points are shared
        // with the view model, so a later run on the same list must not divide them again.
        private static readonly ConditionalWeakTable<ObservableCollection<LigandsTimePlot>, object> rescaledToMinutes = new ConditionalWeakTable<ObservableCollection<LigandsTimePlot>, object>();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ObservableCollection<LigandsTimePlot> oldCollection = value as ObservableCollection<LigandsTimePlot>;
            if (oldCollection == null)
            {
                throw new InvalidOperationException("Invalid value");
            }

            // A new collection object holding the same items, so the returned value is never the
            // source list; the minutes mark stays on the source list.
            ObservableCollection<LigandsTimePlot> collection = new ObservableCollection<LigandsTimePlot>(oldCollection);

            KineticAssay kineticAssay = MainViewModel.VMProject.ProjectSelection.SelectedKineticAssay;

            // The axis is only recomputed for automatic scaling, or for manual calculation, when
            // data is present and its times are not yet in minutes. Otherwise the copy is
            // returned unchanged.
            if (((kineticAssay.IsAuto && oldCollection.Any()) ||
                (!kineticAssay.IsAuto && kineticAssay.IsManualCalc && oldCollection.Any())) && !rescaledToMinutes.TryGetValue(oldCollection, out _))
            {
                // The axis maximum comes from the last dissociation point of the first plot, so
                // that list must be non-empty or Last() throws.
                kineticAssay.MaxX = oldCollection[0].LigantsTimeListDis.Last().Time;
                double max = kineticAssay.MaxX;
                int ticks = 0;
                int stepSize = 10;

                if(max < 600 && max >= 1)
                {
                    ticks = (int)(max / stepSize);
                    // Widens the step by 10 until at most 20 ticks remain, counting a partial last
                    // interval: 350 s starts at 35 ticks, and step 20 gives 17 plus 1 for the 10 s
                    // remainder, so 18.
                    while (ticks > 20)
                    {
                        stepSize += 10;
                        ticks = (int)(max / stepSize);
                        if (max % stepSize != 0)
                        {
                            ticks++;
                        }
                    }
                    // Short runs get a fixed five-tick axis: 40 s gives 4 ticks at step 10,
                    // replaced by step 5; 3 s gives step 1.
                    if(ticks <= 5 && max > 5)
                    {
                        stepSize = 5;
                        ticks = 5;
                    }
                    else if(ticks <= 5 && max <= 5)
                    {
                        stepSize = 1;
                        ticks = 5;
                    }
                    
                    kineticAssay.MaxX = max;
                    kineticAssay.TickCount = ticks;

                    kineticAssay.TimeString = "Time (s)";

                    kineticAssay.StepX = stepSize;
                }

                else if(max < 1)
                {
                    kineticAssay.MaxX = max;
                    // Sub-second runs use five ticks, with a step of 0.001 below 0.01 s, 0.01
                    // below 0.05 s, and 0.05 otherwise.
                    if(max < 0.05)
                    {
                        if(max < 0.01)
                        {
                            kineticAssay.StepX = 0.001;
                        }
                        else
                        {
                            kineticAssay.StepX = 0.01;
                        }
                    }
                    else
                    {
                        kineticAssay.StepX = 0.05;
                    }
                    kineticAssay.TickCount = 5;

                    kineticAssay.TimeString = "Time (s)";


                }

                else
                {
                    // Runs of 600 s or more switch to minutes: 1200 s becomes 20 min, gives 2
                    // ticks at step 10, then is recounted as 4 ticks at step 5.
                    max = max / 60;

                    ticks = (int)(max / stepSize);
                    while (ticks > 20)
                    {
                        stepSize += 10;
                        ticks = (int)(max / stepSize);
                        if (max % stepSize != 0)
                        {
                            ticks++;
                        }
                    }
                    if(ticks <= 5)
                    {
                        stepSize = 5;
                        ticks = (int)(max / stepSize);
                        if (max % stepSize != 0)
                        {
                            ticks++;
                        }
                    }
                    
                    kineticAssay.MaxX = max;
                    kineticAssay.TickCount = ticks;

                    kineticAssay.TimeString = "Time (min)";

                    kineticAssay.StepX = stepSize;


                    // Changes the point objects in place, which is why the source list is marked
                    // afterwards.
                    for (int i = 0; i < collection.Count; i++)
                    {
                        for (int a = 0; a < collection[i].LigantsTimeListAss.Count; a++)
                            collection[i].LigantsTimeListAss[a].Time /= 60;

                        for (int a = 0; a < collection[i].LigantsTimeListDis.Count; a++)
                            collection[i].LigantsTimeListDis[a].Time /= 60;
                    }
                    // Keyed by the source list to match the lookup above, which keeps Add from
                    // seeing a duplicate key.
                    rescaledToMinutes.Add(oldCollection, null);


                }


                
            }

            return collection;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ConverterToSliderToolTip : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            double d = (double)value;

            // The slider holds a base-10 exponent: 3.5 gives about 3162.28, shown as "3.16E+003".
            // A value that is not a boxed double makes the cast throw.
            return Math.Pow(10, d ).ToString("E2",System.Globalization.CultureInfo.InvariantCulture);

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


}
