/*
 * Lets items on a DragCanvas be selected and dragged as a group. All thumbs share one static
 * selection list, where entries are matched by the DataContext each thumb sits on, and a static
 * IsDragMode flag that records whether the current gesture has moved anything. A drag delta adds
 * the thumb to the list and moves the control of every listed thumb. Drag completion either
 * toggles a clicked item out of the list or, after a real move, saves positions and reorders the
 * canvas; a double-click clears the list. After each change SetSelectedItems marks NetworkItems
 * selected while they are listed, and connectors selected when either end is.
 */
using CommonUI.UserControls;
using Renrelor.Utilities;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Renrelor.UserControls
{
    public class MoveThumb : Thumb
    {
        #region members

        /// <summary>
        /// Shared by every MoveThumb. Two entries count as the same item when their DataContext
        /// references match. Every access locks on the list itself.
        /// </summary>
        private static List<MoveThumb> m_SelectedMoveThumbs = new List<MoveThumb>();

        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// True from the first DragDelta of a gesture until DragCompleted resets it. A gesture with
        /// no delta reaches completion with it false, which is how a click is told apart from a
        /// drag.
        /// </summary>
        public static bool IsDragMode = false;

        #endregion members

        public MoveThumb()
        {
            DragDelta += new DragDeltaEventHandler(MoveThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(MoveThumb_DragCompleted);
            this.MouseDoubleClick += new MouseButtonEventHandler(OnMouseDoubleClick);
        }

        /// <summary>
        /// Only the first delta of a gesture, while IsDragMode is still false, lifts the dragged
        /// control to ZIndex 1 and refreshes the selection visuals. Every delta then shifts each
        /// selected thumb's control by the same offset, so the group keeps its layout.
        /// </summary>
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                AddToSelectedList();
                Control control = this.DataContext as Control;
                DragCanvas dragCanvas = FindParent<DragCanvas>(this);

                if (control != null && !IsDragMode)
                {
                    if (dragCanvas != null)
                    {
                        Panel.SetZIndex(control, 1);
                    }

                    SetSelectedItems(dragCanvas);
                }

                IsDragMode = true;

                foreach (MoveThumb moveThumb in m_SelectedMoveThumbs)
                {
                    Drag(moveThumb, e);
                }
            }
            catch (System.Exception ex)
            {
                m_Logger.Error("MoveThumb_DragDelta Exception:", ex);
            }
        }

        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                // True only when the thumb was already listed and nothing moved. A click on a
                // selected item therefore deselects it, while a click on an unselected item leaves
                // it added.
                bool removeFromSelectedList = !AddToSelectedList() && !IsDragMode;
                // The snapshot is taken before the removal, so the clicked thumb still gets its
                // OnDragCompleted pass and the loop below does not iterate the shared list.
                List<MoveThumb> clonedThumbs = new List<MoveThumb>();

                lock (m_SelectedMoveThumbs)
                {
                    foreach (MoveThumb moveThumb in m_SelectedMoveThumbs)
                    {
                        clonedThumbs.Add(moveThumb);
                    }
                }

                if (removeFromSelectedList)
                {
                    RemoveFromSelectedList();
                }

                DragCanvas dragCanvas = FindParent<DragCanvas>(this);
                foreach (MoveThumb moveThumb in clonedThumbs)
                {
                    OnDragCompleted(dragCanvas, moveThumb);
                }
            }
            catch (System.Exception ex)
            {
                m_Logger.Error("MoveThumb_DragCompleted Exception:", ex);
            }

            // Reset outside the try, so an exception in the handlers still ends drag mode before
            // the next gesture.
            IsDragMode = false;
        }

        /// <summary>
        /// Canvas offsets are changed relative to their current value: Left 100 with a
        /// HorizontalChange of 15 ends at 115. The thumb's DataContext is expected to be a Control
        /// placed on a Canvas.
        /// </summary>
        private void Drag(MoveThumb moveThumb, DragDeltaEventArgs e)
        {
            Control control = moveThumb.DataContext as Control;
            double left = Canvas.GetLeft(control);
            double top = Canvas.GetTop(control);
            Canvas.SetLeft(control, left + e.HorizontalChange);
            Canvas.SetTop(control, top + e.VerticalChange);
        }

        /// <summary>
        /// Runs once for each snapshotted thumb. After a drag it may save the NetworkItem's
        /// position and then reorders the canvas; after a click it only refreshes the selection
        /// visuals.
        /// </summary>
        private void OnDragCompleted(DragCanvas dragCanvas, MoveThumb sender)
        {
            if (IsDragMode)
            {
                if (Globals.Instance.SaveComponentOnDragCompleted && sender.DataContext is ContentControl
                        && ((ContentControl)sender.DataContext).Content != null)
                {
                    NetworkItem networkItem = ((ContentControl)sender.DataContext).Content as NetworkItem;
                    if (networkItem != null)
                    {
                        // Treats the anchor as the item's centre and saves the top-left corner: an
                        // anchor of (200, 150) with an 80 by 60 size gives (160, 120).
                        double x = networkItem.AnchorPoint.X - networkItem.ActualWidth / 2;
                        double y = networkItem.AnchorPoint.Y - networkItem.ActualHeight / 2;
                        networkItem.SaveItemPosition(x, y);
                    }
                }

                if (dragCanvas != null)
                {
                    // Making sure network items will be always above the connectors. 
                    List<UIElement> clonedCanvas = new List<UIElement>();
                    // Children are copied first because the loop below edits the collection. Each
                    // child is then removed and re-appended in its original order.
                    foreach (UIElement element in dragCanvas.Children)
                    {
                        clonedCanvas.Add(element);
                    }

                    foreach (UIElement element in clonedCanvas)
                    {
                        dragCanvas.Children.Remove(element);
                        dragCanvas.Children.Add(element);
                    }

                    // Uses this thumb's control and undoes the ZIndex 1 set on the first delta.
                    Panel.SetZIndex(this.DataContext as Control, 0);
                }
            }
            else
            {
                if (dragCanvas != null)
                {
                    SetSelectedItems(dragCanvas);
                }
            }
        }

        public static void ClearSelectedList()
        {
            lock (m_SelectedMoveThumbs)
            {
                m_SelectedMoveThumbs.Clear();
            }
        }

        /// <summary>
        /// Removes the first entry that shares this thumb's DataContext, which can be a different
        /// MoveThumb instance from this one.
        /// </summary>
        private void RemoveFromSelectedList()
        {
            lock (m_SelectedMoveThumbs)
            {
                MoveThumb remove = null;
                foreach (MoveThumb moveThumb in m_SelectedMoveThumbs)
                {
                    if (moveThumb.DataContext == this.DataContext)
                    {
                        remove = moveThumb;
                        break;
                    }
                }

                if (remove != null)
                {
                    m_SelectedMoveThumbs.Remove(remove);
                }
            }
        }

        private bool IsNotInSelectedList()
        {
            lock (m_SelectedMoveThumbs)
            {
                foreach (MoveThumb moveThumb in m_SelectedMoveThumbs)
                {
                    if (moveThumb.DataContext == this.DataContext)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Returns true only when the thumb was newly added; DragCompleted reads false as "already
        /// selected". The check and the add each take the lock separately.
        /// </summary>
        private bool AddToSelectedList()
        {
            if (IsNotInSelectedList())
            {
                lock (m_SelectedMoveThumbs)
                {
                    m_SelectedMoveThumbs.Add(this);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches by NetworkItem reference through each listed thumb's ContentControl. A null
        /// networkItem never matches, because the listed Content must be a NetworkItem.
        /// </summary>
        private static bool IsItemSelected(NetworkItem networkItem)
        {
            lock (m_SelectedMoveThumbs)
            {
                foreach (MoveThumb moveThumb in m_SelectedMoveThumbs)
                {
                    ContentControl cc = moveThumb.DataContext as ContentControl;
                    if (cc != null && cc.Content is NetworkItem && cc.Content == networkItem)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Empties the whole list, then refreshes the parent canvas from the list as it stands at
        /// that moment.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clearing selection of other NetworkItems
                ClearSelectedList();

                // Setting selection on current item
                MoveThumb moveThumb = sender as MoveThumb;
                SetSelectedItems(MoveThumb.FindParent<DragCanvas>(moveThumb));
            }
            catch (System.Exception ex)
            {
                m_Logger.Error("OnMouseDoubleClick Exception:", ex);
            }
        }

        private static void SetSelectedNetworkItems(DragCanvas dragCanvas)
        {
            // Touches only ContentControl children whose Content is a NetworkItem. Each one has
            // IsSelected set or cleared, so items dropped from the list lose their highlight.
            foreach (Object child in dragCanvas.Children)
            {
                if (child is ContentControl && ((ContentControl)child).Content != null)
                {
                    NetworkItem networkItem = ((ContentControl)child).Content as NetworkItem;
                    if (networkItem != null)
                    {
                        networkItem.IsSelected = IsItemSelected(networkItem);
                    }
                }
            }
        }

        private static void SetSelectedConnectors(DragCanvas dragCanvas)
        {
            List<UIElement> changedNetworkElements = new List<UIElement>();

            foreach (UIElement element in dragCanvas.Children)
            {
                if (element is ContentControl && ((ContentControl)element).Content != null)
                {
                    Connector connector = element as Connector;
                    if (connector != null)
                    {
                        NetworkItem source = connector.Source;
                        NetworkItem destination = connector.Destination;

                        // Either selected endpoint is enough to select the connector.
                        if (IsItemSelected(source) || IsItemSelected(destination))
                        {
                            connector.IsSelected = true;
                            changedNetworkElements.Add(element);
                        }
                        else
                        {
                            connector.IsSelected = false;
                        }
                    }
                }
            }

            // Updating z-index
            foreach (UIElement element in changedNetworkElements)
            {
                // Selected connectors are moved to the end of Children so they draw above siblings
                // with the same ZIndex. The move happens after the loop so the collection is not
                // changed while it is being enumerated.
                dragCanvas.Children.Remove(element);
                dragCanvas.Children.Add(element);
            }
        }

        /// <summary>
        /// Marks network items first and then connectors from the same list. Any exception is
        /// logged and swallowed, so callers never see it.
        /// </summary>
        public static void SetSelectedItems(DragCanvas dragCanvas)
        {
            try
            {
                SetSelectedNetworkItems(dragCanvas);
                SetSelectedConnectors(dragCanvas);
            }
            catch (System.Exception ex)
            {
                m_Logger.Error("SelectNetworkItem Exception:", ex);
            }
        }

        /// <summary>
        /// Walks up the visual tree recursively and returns the nearest ancestor of type T. It
        /// never returns the child itself, and returns null at the root.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null)
            {
                return null;
            }

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;

            if (parent != null)
            {
                return parent;
            }

            return FindParent<T>(parentObject);
        }
    }
}
