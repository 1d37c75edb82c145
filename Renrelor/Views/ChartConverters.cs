/*
 * WPF value converters that draw the dashboard charts without a chart control.
 * ThroughputAreaConverter scales a list of OxyPlot samples into a closed polygon outline.
 * PieSlicesConverter turns pie models into PieSlice items, each holding a geometry, a colour and a
 * label for a template to draw. Both convert one way only, and ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using CommonUI.Models;

namespace Renrelor.Views
{
    /// <summary>
    /// Turns the throughput samples (OADate, value) into the outline of an area in a 1000 x 100
    /// box, value 0 at the bottom, for a Polygon that the view stretches to its size.
    /// </summary>
    public class ThroughputAreaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var points = new PointCollection();
            List<OxyPlot.DataPoint> samples = value == null ? new List<OxyPlot.DataPoint>() : ((IList<OxyPlot.DataPoint>)value).ToList();
            if (samples.Count == 0)
                return points;
            // X is scaled against the span of the samples and Y against the largest value, and the
            // Epsilon floor keeps a single sample or all-zero values from dividing by zero. For
            // example, samples (10, 5) and (12, 20) give first 10, width 2 and top 20, so they map
            // to (0, 75) and (1000, 0).
            double first = samples.Min(p => p.X), width = Math.Max(samples.Max(p => p.X) - first, double.Epsilon);
            double top = Math.Max(samples.Max(p => p.Y), double.Epsilon);
            // The two bottom corners drop the outline to the baseline at both ends, so the polygon
            // closes as an area under the line.
            points.Add(new Point(0, 100));
            foreach (OxyPlot.DataPoint sample in samples)
                points.Add(new Point((sample.X - first) / width * 1000, 100 - sample.Y / top * 100));
            points.Add(new Point(1000, 100));
            return points;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// One drawn slice of a pie: its shape in a 100 x 100 box, its colour and its label.
    /// </summary>
    public class PieSlice
    {
        public Geometry Geometry { get; set; }
        public Brush Fill { get; set; }
        public string Label { get; set; }
    }

    /// <summary>
    /// Turns the slices of a dashboard pie into shapes whose angles follow their values.
    /// </summary>
    public class PieSlicesConverter : IValueConverter
    {
        private static readonly Brush[] Colours = { Brushes.SteelBlue, Brushes.Orange, Brushes.SeaGreen, Brushes.IndianRed, Brushes.MediumPurple, Brushes.Goldenrod, Brushes.CadetBlue, Brushes.Gray };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var slices = new List<PieSlice>();
            List<PieSliceProtocolModel> models = value == null ? new List<PieSliceProtocolModel>() : ((IEnumerable<PieSliceProtocolModel>)value).ToList();
            double total = models.Sum(m => (double)m.Value);
            double angle = 0;
            foreach (PieSliceProtocolModel model in models)
            {
                // Each slice's sweep is its share of 360 degrees. Values 1 and 3 give 90 and 270,
                // and a zero total gives every slice 0.
                double sweep = total > 0 ? model.Value / total * 360 : 0;
                Geometry geometry;
                // An arc that ends where it starts draws nothing, so a slice that covers the whole
                // pie is drawn as a full circle instead.
                if (sweep >= 359.99)
                {
                    geometry = new EllipseGeometry(new Point(50, 50), 50, 50);
                }
                else
                {
                    var figure = new PathFigure { StartPoint = new Point(50, 50), IsClosed = true };
                    figure.Segments.Add(new LineSegment(PointAt(angle), true));
                    // The large-arc flag must be set past 180 degrees, or WPF draws the shorter of
                    // the two arcs between the points.
                    figure.Segments.Add(new ArcSegment(PointAt(angle + sweep), new Size(50, 50), 0, sweep > 180, SweepDirection.Clockwise, true));
                    geometry = new PathGeometry(new[] { figure });
                }
                // The colours repeat after eight slices.
                slices.Add(new PieSlice { Geometry = geometry, Fill = Colours[slices.Count % Colours.Length], Label = model.Label });
                angle += sweep;
            }
            return slices;
        }

        private static Point PointAt(double degrees)
        {
            // Angles run clockwise from the top: 0 degrees maps to (50, 0) and 90 degrees to (100,
            // 50).
            double radians = (degrees - 90) * Math.PI / 180;
            return new Point(50 + 50 * Math.Cos(radians), 50 + 50 * Math.Sin(radians));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
