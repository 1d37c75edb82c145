using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using log4net;
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using static Renrelor.DAL.Common.Enums;

namespace CommonUI.UserControls
{
    /// <summary>
    /// A node of a map: the image and address of its component (the DataContext, an
    /// AllowedComponentEntity). AnchorPoint follows the node's centre on the canvas, so the
    /// connectors bound to it follow the node as it is dragged. On the physical map a node may
    /// stand for a switch (SwitchConfiguration) or a switch port (SwitchMAC).
    /// </summary>
    public class NetworkItem : Control, IDisposable
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(typeof(NetworkItem));

        public static readonly DependencyProperty AnchorPointProperty =
            DependencyProperty.Register("AnchorPoint", typeof(Point), typeof(NetworkItem), new FrameworkPropertyMetadata(new Point()));

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(NetworkItem), new FrameworkPropertyMetadata(false));

        private readonly DragCanvas m_DragCanvas;
        private readonly Visibility m_AddressVisibility;

        static NetworkItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NetworkItem), new FrameworkPropertyMetadata(typeof(NetworkItem)));
        }

        /// <param name="dragCanvas">The canvas the node is placed on.</param>
        /// <param name="showAddress">Whether the address is written under the image.</param>
        public NetworkItem(DragCanvas dragCanvas, bool showAddress)
        {
            m_DragCanvas = dragCanvas;
            m_AddressVisibility = showAddress ? Visibility.Visible : Visibility.Collapsed;
            LayoutUpdated += OnLayoutUpdated;
        }

        public SwitchMACEntity SwitchMAC { get; set; }

        public SwitchConfigurationEntity SwitchConfiguration { get; set; }

        public Visibility AddressVisibility
        {
            get { return m_AddressVisibility; }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public Point AnchorPoint
        {
            get { return (Point)GetValue(AnchorPointProperty); }
            set { SetValue(AnchorPointProperty, value); }
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            if (m_DragCanvas == null || !m_DragCanvas.IsAncestorOf(this))
                return;
            Point centre = TransformToAncestor(m_DragCanvas).Transform(new Point(ActualWidth / 2, ActualHeight / 2));
            if (centre != AnchorPoint)
                AnchorPoint = centre;
        }

        /// <summary>
        /// Saves the node's position (its top left corner on the canvas) through the DAL, on the
        /// row it stands for: the switch port, else the switch, else the component.
        /// </summary>
        public void SaveItemPosition(double x, double y)
        {
            try
            {
                DALManager.DALQueries queries = DALManager.GetInstance().Queries;
                if (SwitchMAC != null)
                {
                    SwitchMAC.PointX = x;
                    SwitchMAC.PointY = y;
                    queries.SetData(ModificationType.Update, EntityTypes.SwitchMAC, new List<Entity> { SwitchMAC });
                }
                else if (SwitchConfiguration != null)
                {
                    SwitchConfiguration.PointX = x;
                    SwitchConfiguration.PointY = y;
                    queries.SetData(ModificationType.Update, EntityTypes.SwitchConfiguration, new List<Entity> { SwitchConfiguration });
                }
                else
                {
                    AllowedComponentEntity component = DataContext as AllowedComponentEntity;
                    if (component != null)
                    {
                        component.PointX = x;
                        component.PointY = y;
                        queries.SetData(ModificationType.Update, EntityTypes.AllowedComponent, new List<Entity> { component });
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("SaveItemPosition Exception:", ex);
            }
        }

        public void Dispose()
        {
            LayoutUpdated -= OnLayoutUpdated;
        }
    }
}
