using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CommonUI.UserControls
{
    /// <summary>
    /// A line between two nodes of a map, from SourcePoint to DestinationPoint in canvas
    /// coordinates. It is drawn with the selected brush while selected, else the not-selected one.
    /// Protocol holds the ids of the protocols seen on the link.
    /// </summary>
    public class Connector : ContentControl
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(NetworkItem), typeof(Connector));

        public static readonly DependencyProperty DestinationProperty =
            DependencyProperty.Register("Destination", typeof(NetworkItem), typeof(Connector));

        public static readonly DependencyProperty SourcePointProperty =
            DependencyProperty.Register("SourcePoint", typeof(Point), typeof(Connector), new FrameworkPropertyMetadata(new Point(), OnPointChanged));

        public static readonly DependencyProperty DestinationPointProperty =
            DependencyProperty.Register("DestinationPoint", typeof(Point), typeof(Connector), new FrameworkPropertyMetadata(new Point(), OnPointChanged));

        private readonly Brush m_SelectedBrush;
        private readonly Line m_Line;
        private bool m_IsSelected;

        public Connector(Brush selectedBrush, Brush notSelectedBrush, List<int> protocol, double thickness)
        {
            m_SelectedBrush = selectedBrush;
            NotSelectedBrush = notSelectedBrush;
            Protocol = protocol;
            m_Line = new Line { Stroke = notSelectedBrush, StrokeThickness = thickness };
            Content = m_Line;
        }

        public Brush NotSelectedBrush { get; private set; }

        public List<int> Protocol { get; private set; }

        public NetworkItem Source
        {
            get { return (NetworkItem)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public NetworkItem Destination
        {
            get { return (NetworkItem)GetValue(DestinationProperty); }
            set { SetValue(DestinationProperty, value); }
        }

        public Point SourcePoint
        {
            get { return (Point)GetValue(SourcePointProperty); }
            set { SetValue(SourcePointProperty, value); }
        }

        public Point DestinationPoint
        {
            get { return (Point)GetValue(DestinationPointProperty); }
            set { SetValue(DestinationPointProperty, value); }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                m_Line.Stroke = value ? m_SelectedBrush : NotSelectedBrush;
            }
        }

        private static void OnPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var connector = (Connector)d;
            connector.m_Line.X1 = connector.SourcePoint.X;
            connector.m_Line.Y1 = connector.SourcePoint.Y;
            connector.m_Line.X2 = connector.DestinationPoint.X;
            connector.m_Line.Y2 = connector.DestinationPoint.Y;
        }
    }
}
