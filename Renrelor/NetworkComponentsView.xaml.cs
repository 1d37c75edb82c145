namespace Renrelor
{
    using CommonUI.UserControls;
    using Renrelor.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// NetworkComponentsView View
    /// </summary>
    public partial class NetworkComponentsView : UserControl
    {
        private MouseButton m_MouseButtonDown;
        private Point m_OrigZoomAndPanControlMouseDownPoint;
        private Point m_OrigContentMouseDownPoint;
        private MouseHandlingMode m_MouseHandlingMode;
        private NetworkComponentsViewModel m_NetworkComponentsViewModel;

        /// <summary>
        /// Network components view constructor
        /// </summary>
        public NetworkComponentsView()
        {
            InitializeComponent();

            // The view model is handed the canvas, so it must be built after InitializeComponent,
            // which is what assigns the named field content.
            m_NetworkComponentsViewModel = new NetworkComponentsViewModel(content);
            DataContext = m_NetworkComponentsViewModel;
            IsVisibleChanged += NetworkComponentsView_IsVisibleChanged;

            // The canvas has a fixed extent of 10000 x 10000 content units for the zoom control to
            // scroll and zoom over. At scale 0.5 it spans 5000 x 5000 on screen.
            content.Width = Globals.CONTENT_WIDTH;
            content.Height = Globals.CONTENT_HEIGHT;
        }

        /// <summary>
        /// Update discovery elements
        /// </summary>
        /// <param name="components">Components list</param>
        /// <param name="networkTraffics">Traffic lines list</param>
        public void UpdateDiscoveryElements(List<DAL.Common.Entity> components, List<DAL.Common.Entity> networkTraffics)
        {
            m_NetworkComponentsViewModel.UpdateDiscoveryElements(components, networkTraffics);
        }

        /// <summary>
        /// IsVisibleChanged event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Property changed event args</param>
        public void NetworkComponentsView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // IsVisible always supplies a bool here. Any exception from the view model setter
                // is discarded, so it never escapes this handler.
                m_NetworkComponentsViewModel.IsViewModelShown = (bool)e.NewValue;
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
            // The event is marked handled first so the wheel never scrolls the ScrollViewer. A
            // Delta of zero is consumed without zooming.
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
            // Steps are added to the scale, not multiplied. At 1.0 one notch gives 1.02, or 1.1
            // with Ctrl held, and the step is the same at every scale.
            double zoom = (Keyboard.Modifiers & ModifierKeys.Control) != 0 ? (zoomAndPanControl.ContentScale + .1) : (zoomAndPanControl.ContentScale + .02);
            zoomAndPanControl.ZoomAboutPoint(zoom, contentZoomCenter);
        }

        /// <summary>
        /// ZoomOut
        /// </summary>
        /// <param name="contentZoomCenter">Content zoom center point</param>
        private void ZoomOut(Point contentZoomCenter)
        {
            // This subtracts the same fixed step as ZoomIn, so at 1.0 one notch gives 0.98, or 0.9
            // with Ctrl.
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
            // Focus moves to the canvas on every press, before a mode is chosen, so keyboard input
            // goes to the map even when the press is left unhandled.
            Keyboard.Focus(content);

            m_MouseButtonDown = e.ChangedButton;
            // Two start points are kept. The control point drives the drag threshold, which
            // ignores scale, and the content point drives panning and the zoom rectangle.
            m_OrigZoomAndPanControlMouseDownPoint = e.GetPosition(zoomAndPanControl);
            m_OrigContentMouseDownPoint = posCurContentMouseDown;

            // Shift takes priority, so Shift+left never pans. Middle and other buttons set no
            // mode.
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

                // The event is handled only when a mode is active, so other presses keep routing
                // as usual.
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
                // Both points are in content coordinates. Subtracting the offset brings the
                // grabbed content point back under the cursor, so the start point is never
                // re-recorded during the drag.
                Vector dragOffset = curContentMousePoint - m_OrigContentMouseDownPoint;

                zoomAndPanControl.ContentOffsetX -= dragOffset.X;
                zoomAndPanControl.ContentOffsetY -= dragOffset.Y;

                e.Handled = true;
            }
            else if (m_MouseHandlingMode == MouseHandlingMode.Zooming)
            {
                Point curZoomAndPanMousePoint = e.GetPosition(zoomAndPanControl);
                // The offset is measured in control coordinates, so the 10-unit threshold does not
                // change with zoom. Only Shift+left can become a rectangle drag; Shift+right stays
                // in Zooming until release.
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
            // The position is set before the canvas is shown so the rectangle does not appear at
            // its previous place. The XAML starts with a collapsed canvas and a border at opacity
            // 0.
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
                // A Shift press that never passed the drag threshold zooms one step about the
                // press point: in for left, out for right.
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

                // Capture is released and the mode reset on every up that ended a mode, so later
                // moves are ignored until the next press.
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
            // The border's own position and size are the record of the dragged rectangle, read
            // back in content coordinates.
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
            // Buttons carry no mouse position, so the control's current zoom focus is used as the
            // centre.
            ZoomIn(new Point(this.zoomAndPanControl.ContentZoomFocusX, this.zoomAndPanControl.ContentZoomFocusY));
        }

        /// <summary>
        /// Zoom out of the content.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Routed event args</param>
        private void ZoomOut_Executed(object sender, RoutedEventArgs e)
        {
            ZoomOut(new Point(this.zoomAndPanControl.ContentZoomFocusX, this.zoomAndPanControl.ContentZoomFocusY));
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
                // Only ContentControls with non-null Content are visited. A Connector is cleared
                // only when its Content is not a NetworkItem.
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
            // This shared flag is set while the pointer is over an item's context menu and cleared
            // on leave.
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
