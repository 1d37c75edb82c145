namespace Renrelor
{
    using CommonUI.UserControls;
    using Renrelor.Utilities;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// PhysicalMapView View
    /// </summary>
    public partial class PhysicalMapView : UserControl
    {
        private MouseButton m_MouseButtonDown;
        private Point m_OrigZoomAndPanControlMouseDownPoint;
        private Point m_OrigContentMouseDownPoint;
        private MouseHandlingMode m_MouseHandlingMode;
        private PhysicalMapViewModel m_PhysicalMapViewModel;

        /// <summary>
        /// PhysicalMapView View constructor
        /// </summary>
        public PhysicalMapView()
        {
            InitializeComponent();

            // The view model receives the canvas, so it is created only after InitializeComponent
            // has assigned content.
            m_PhysicalMapViewModel = new PhysicalMapViewModel(content);
            DataContext = m_PhysicalMapViewModel;
            IsVisibleChanged += PhysicalMapView_IsVisibleChanged;

            // The canvas has a fixed extent of 10000 x 10000 content units; at scale 2.0 it spans
            // 20000 x 20000 on screen.
            content.Width = Globals.CONTENT_WIDTH;
            content.Height = Globals.CONTENT_HEIGHT;
        }

        /// <summary>
        /// IsVisibleChanged event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Property changed event args</param>
        public void PhysicalMapView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // IsVisible always supplies a bool. Exceptions from the setter are discarded here.
                m_PhysicalMapViewModel.IsViewModelShown = (bool)e.NewValue;
            }
            catch
            {
            }
        }

        /// <summary>
        /// zoomAndPanControl_MouseWheel event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Mouse wheel event args</param>
        private void zoomAndPanControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The event is handled before any check so the ScrollViewer never scrolls on the
            // wheel. A Delta of zero does nothing.
            e.Handled = true;

            if (e.Delta > 0)
            {
                Point curContentMousePoint = e.GetPosition(content);
                ZoomIn(curContentMousePoint);
            }
            else if (e.Delta < 0)
            {
                Point curContentMousePoint = e.GetPosition(content);
                ZoomOut(curContentMousePoint);
            }
        }

        /// <summary>
        /// ZoomIn
        /// </summary>
        /// <param name="contentZoomCenter">Content zoom center point</param>
        private void ZoomIn(Point contentZoomCenter)
        {
            // The step is additive: from 1.0, one notch gives 1.02, or 1.1 with Ctrl held.
            double zoom = (Keyboard.Modifiers & ModifierKeys.Control) != 0 ? (zoomAndPanControl.ContentScale + .1) : (zoomAndPanControl.ContentScale + .02);
            zoomAndPanControl.ZoomAboutPoint(zoom, contentZoomCenter);
        }

        /// <summary>
        /// ZoomOut
        /// </summary>
        /// <param name="contentZoomCenter">Content zoom center point</param>
        private void ZoomOut(Point contentZoomCenter)
        {
            // This mirrors ZoomIn: from 1.0, one notch gives 0.98, or 0.9 with Ctrl held.
            double zoom = (Keyboard.Modifiers & ModifierKeys.Control) != 0 ? (zoomAndPanControl.ContentScale - .1) : (zoomAndPanControl.ContentScale - .02);
            zoomAndPanControl.ZoomAboutPoint(zoom, contentZoomCenter);
        }

        /// <summary>
        /// zoomAndPanControl_MouseDown event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Mouse button event args</param>
        private void zoomAndPanControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //
            // Save starting point, used later when determining how much to scroll.
            //
            Point posCurContentMouseDown = e.GetPosition(content);

            content.Focus();
            // The canvas takes keyboard focus on every press, whether or not a mode starts.
            Keyboard.Focus(content);

            m_MouseButtonDown = e.ChangedButton;
            // The control-space point feeds the drag threshold; the content-space point feeds
            // panning and the rectangle.
            m_OrigZoomAndPanControlMouseDownPoint = e.GetPosition(zoomAndPanControl);
            m_OrigContentMouseDownPoint = posCurContentMouseDown;

            // Shift is checked first, so Shift+left zooms rather than pans. Other buttons leave
            // the mode unchanged and the event unhandled.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0
                && (e.ChangedButton == MouseButton.Left
                    || e.ChangedButton == MouseButton.Right))
            {
                //
                // Shift + left- or right-down initiates zooming mode.
                //
                m_MouseHandlingMode = MouseHandlingMode.Zooming;
            }
            else if (m_MouseButtonDown == MouseButton.Left
                     && zoomAndPanControl != null)
            {
                //
                // Just a plain old left-down initiates panning mode.
                //
                m_MouseHandlingMode = MouseHandlingMode.Panning;
            }

            if (m_MouseHandlingMode != MouseHandlingMode.None)
            {
                //
                // Capture the mouse so that we eventually receive the mouse up event.
                //
                zoomAndPanControl.CaptureMouse();

                e.Handled = true;
            }
        }

        /// <summary>
        /// zoomAndPanControl_MouseMove event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Mouse event args</param>
        private void zoomAndPanControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_MouseHandlingMode == MouseHandlingMode.Panning)
            {
                //
                // The user is left-dragging the mouse.
                // Pan the viewport by the appropriate amount.
                //
                Point curContentMousePoint = e.GetPosition(content);
                // The offset is in content coordinates from a fixed start point. Applying it puts
                // the grabbed point back under the cursor, so the start is not updated while
                // dragging.
                Vector dragOffset = curContentMousePoint - m_OrigContentMouseDownPoint;

                zoomAndPanControl.ContentOffsetX -= dragOffset.X;
                zoomAndPanControl.ContentOffsetY -= dragOffset.Y;

                e.Handled = true;
            }
            else if (m_MouseHandlingMode == MouseHandlingMode.Zooming)
            {
                Point curZoomAndPanMousePoint = e.GetPosition(zoomAndPanControl);
                // The threshold is compared in control coordinates, so 10 units means the same on
                // screen at any scale. Shift+right never starts a rectangle.
                Vector dragOffset = curZoomAndPanMousePoint - m_OrigZoomAndPanControlMouseDownPoint;
                double dragThreshold = 10;
                if (m_MouseButtonDown == MouseButton.Left &&
                    (Math.Abs(dragOffset.X) > dragThreshold ||
                        Math.Abs(dragOffset.Y) > dragThreshold))
                {
                    //
                    // When Shift + left-down zooming mode and then the user drags beyond the drag threshold,
                    // initiate dragging zoom rect.
                    //
                    m_MouseHandlingMode = MouseHandlingMode.DragZooming;
                    Point curContentMousePoint = e.GetPosition(content);
                    InitDragZoomRect(m_OrigContentMouseDownPoint, curContentMousePoint);
                }
                e.Handled = true;
            }
            else if (m_MouseHandlingMode == MouseHandlingMode.DragZooming)
            {
                //
                // When in drag zooming mode continously update the position of the rectangle
                // that the user is dragging out.
                //
                Point curContentMousePoint = e.GetPosition(content);
                SetDragZoomRect(m_OrigContentMouseDownPoint, curContentMousePoint);

                e.Handled = true;
            }
        }

        /// <summary>
        /// Create and position the rectangle used when dragging out a rectangle for zooming into.
        /// </summary>
        /// <param name="pt1">First content point</param>
        /// <param name="pt2">Second content point</param>
        private void SetDragZoomRect(Point pt1, Point pt2)
        {
            double x, y, width, height;

            //
            // Determine x,y,width and height of the rect inverting the points if necessary.
            // 
            if (pt2.X < pt1.X)
            {
                x = pt2.X;
                width = pt1.X - pt2.X;
            }
            else
            {
                x = pt1.X;
                width = pt2.X - pt1.X;
            }

            if (pt2.Y < pt1.Y)
            {
                y = pt2.Y;
                height = pt1.Y - pt2.Y;
            }
            else
            {
                y = pt1.Y;
                height = pt2.Y - pt1.Y;
            }

            //
            // Update the coordinates of the rectangle used for drag zooming.
            //
            Canvas.SetLeft(dragZoomBorder, x);
            Canvas.SetTop(dragZoomBorder, y);
            dragZoomBorder.Width = width;
            dragZoomBorder.Height = height;
        }

        /// <summary>
        /// Initialize the rectangle used for drag zomming.
        /// </summary>
        /// <param name="pt1">First content point</param>
        /// <param name="pt2">Second content point</param>
        private void InitDragZoomRect(Point pt1, Point pt2)
        {
            // The rectangle is placed before its canvas becomes visible, so it never shows at a
            // stale position.
            SetDragZoomRect(pt1, pt2);

            dragZoomCanvas.Visibility = Visibility.Visible;
            dragZoomBorder.Opacity = 0.5;
        }

        /// <summary>
        /// zoomAndPanControl_MouseUp event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Mouse button event args</param>
        private void zoomAndPanControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (m_MouseHandlingMode != MouseHandlingMode.None)
            {
                // A Shift click that stayed within the threshold zooms one step about the press
                // point.
                if (m_MouseHandlingMode == MouseHandlingMode.Zooming)
                {
                    if (m_MouseButtonDown == MouseButton.Left)
                    {
                        ZoomIn(m_OrigContentMouseDownPoint);
                    }
                    else if (m_MouseButtonDown == MouseButton.Right)
                    {
                        ZoomOut(m_OrigContentMouseDownPoint);
                    }
                }
                else if (m_MouseHandlingMode == MouseHandlingMode.DragZooming)
                {
                    ApplyDragZoomRect();
                }

                // Every up that ended a mode releases capture and returns to None.
                zoomAndPanControl.ReleaseMouseCapture();
                m_MouseHandlingMode = MouseHandlingMode.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// When the user has finished dragging out the rectangle the zoom operation is applied.
        /// </summary>
        private void ApplyDragZoomRect()
        {
            // The border's own layout values hold the final rectangle in content coordinates.
            double x = Canvas.GetLeft(dragZoomBorder);
            double y = Canvas.GetTop(dragZoomBorder);
            double width = dragZoomBorder.Width;
            double height = dragZoomBorder.Height;

            AnimationHelper.StartAnimation(dragZoomBorder, UIElement.OpacityProperty, 0.0, 0.1, (sender, e) => dragZoomCanvas.Visibility = Visibility.Collapsed);
            zoomAndPanControl.ZoomTo(new Rect(x, y, width, height));
        }

        /// <summary>
        /// Zoom the view to 100 percent.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Routed event args</param>
        private void OneHundredPercent_Executed(object sender, RoutedEventArgs e)
        {
            zoomAndPanControl.AnimatedZoomTo(1.0);
        }

        /// <summary>
        /// Zoom into the content.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Routed event args</param>
        private void ZoomIn_Executed(object sender, RoutedEventArgs e)
        {
            // Without a mouse position, the buttons zoom about the control's current focus point.
            ZoomIn(new Point(zoomAndPanControl.ContentZoomFocusX, zoomAndPanControl.ContentZoomFocusY));
        }

        /// <summary>
        /// Zoom out of the content.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Routed event args</param>
        private void ZoomOut_Executed(object sender, RoutedEventArgs e)
        {
            ZoomOut(new Point(zoomAndPanControl.ContentZoomFocusX, zoomAndPanControl.ContentZoomFocusY));
        }

        /// <summary>
        /// Deselect items on mouse double click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Mouse button event args</param>
        private void zoomAndPanControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //Deselect items
            foreach (UIElement child in content.Children)
            {
                // Connectors are reached only through this branch, so they are cleared only when
                // their Content is non-null and not a NetworkItem.
                if (child is ContentControl && ((ContentControl)child).Content != null)
                {
                    NetworkItem networkItem = ((ContentControl)child).Content as NetworkItem;
                    if (networkItem != null)
                    {
                        networkItem.IsSelected = false;
                    }
                    else
                    {
                        Connector con = child as Connector;
                        if (con != null)
                        {
                            con.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CheckBox Checked event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Routed event args</param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// ContextMenu Mouse Enter
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Mouse event args</param>
        private void ContextMenu_MouseEnter(object sender, MouseEventArgs e)
        {
            Globals.IsContexMenuInShowQueryOpen = true;
        }

        /// <summary>
        /// ContextMenu Mouse Leave
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Mouse event args</param>
        private void ContextMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            Globals.IsContexMenuInShowQueryOpen = false;
        }
    }
}
