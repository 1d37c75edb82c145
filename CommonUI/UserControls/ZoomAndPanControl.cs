using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CommonUI.UserControls
{
    /// <summary>
    /// Shows its content scaled by ContentScale, inside the ScrollViewer that holds it. The offsets
    /// and zoom focus are in content units: ContentOffsetX/Y is the content point at the top left
    /// of the viewport, and panning moves the ScrollViewer.
    /// </summary>
    public class ZoomAndPanControl : ContentControl
    {
        public static readonly DependencyProperty ContentScaleProperty =
            DependencyProperty.Register("ContentScale", typeof(double), typeof(ZoomAndPanControl),
                new FrameworkPropertyMetadata(1.0, OnContentScaleChanged, CoerceContentScale));

        private const double MinimumScale = 0.05;
        private const double MaximumScale = 10.0;

        private readonly ScaleTransform m_Scale = new ScaleTransform();
        private double m_ContentOffsetX;
        private double m_ContentOffsetY;

        public ZoomAndPanControl()
        {
            Loaded += (sender, e) =>
            {
                if (Scroller != null)
                {
                    // Scrolling by the scroll bars moves the offsets too.
                    Scroller.ScrollChanged += (s, args) =>
                    {
                        m_ContentOffsetX = args.HorizontalOffset / ContentScale;
                        m_ContentOffsetY = args.VerticalOffset / ContentScale;
                    };
                }
            };
        }

        private ScrollViewer Scroller
        {
            get { return Parent as ScrollViewer; }
        }

        public double ContentScale
        {
            get { return (double)GetValue(ContentScaleProperty); }
            set { SetValue(ContentScaleProperty, value); }
        }

        public double ContentOffsetX
        {
            get { return m_ContentOffsetX; }
            set
            {
                m_ContentOffsetX = Math.Max(0, value);
                ScrollToOffsets();
            }
        }

        public double ContentOffsetY
        {
            get { return m_ContentOffsetY; }
            set
            {
                m_ContentOffsetY = Math.Max(0, value);
                ScrollToOffsets();
            }
        }

        private double ViewportWidth
        {
            get { return Scroller != null ? Scroller.ViewportWidth : ActualWidth; }
        }

        private double ViewportHeight
        {
            get { return Scroller != null ? Scroller.ViewportHeight : ActualHeight; }
        }

        /// <summary>
        /// The content point at the centre of the viewport.
        /// </summary>
        public double ContentZoomFocusX
        {
            get { return m_ContentOffsetX + ViewportWidth / 2 / ContentScale; }
        }

        public double ContentZoomFocusY
        {
            get { return m_ContentOffsetY + ViewportHeight / 2 / ContentScale; }
        }

        /// <summary>
        /// Scales the content and keeps the given content point where it is on the screen.
        /// </summary>
        public void ZoomAboutPoint(double newContentScale, Point contentZoomFocus)
        {
            double screenX = (contentZoomFocus.X - m_ContentOffsetX) * ContentScale;
            double screenY = (contentZoomFocus.Y - m_ContentOffsetY) * ContentScale;
            ContentScale = newContentScale;
            m_ContentOffsetX = Math.Max(0, contentZoomFocus.X - screenX / ContentScale);
            m_ContentOffsetY = Math.Max(0, contentZoomFocus.Y - screenY / ContentScale);
            ScrollToOffsets();
        }

        /// <summary>
        /// Scales and pans so that the content rectangle fills the viewport.
        /// </summary>
        public void ZoomTo(Rect contentRect)
        {
            if (contentRect.Width <= 0 || contentRect.Height <= 0)
                return;
            ContentScale = Math.Min(ViewportWidth / contentRect.Width, ViewportHeight / contentRect.Height);
            m_ContentOffsetX = Math.Max(0, contentRect.X + contentRect.Width / 2 - ViewportWidth / 2 / ContentScale);
            m_ContentOffsetY = Math.Max(0, contentRect.Y + contentRect.Height / 2 - ViewportHeight / 2 / ContentScale);
            ScrollToOffsets();
        }

        /// <summary>
        /// Animates the scale to the given value about the centre of the viewport.
        /// </summary>
        public void AnimatedZoomTo(double newContentScale)
        {
            Point focus = new Point(ContentZoomFocusX, ContentZoomFocusY);
            // ContentScale already holds the new value when the animation ends: the offsets put
            // the focus back at the centre.
            AnimationHelper.StartAnimation(this, ContentScaleProperty, newContentScale, 0.3, (sender, e) =>
            {
                m_ContentOffsetX = Math.Max(0, focus.X - ViewportWidth / 2 / ContentScale);
                m_ContentOffsetY = Math.Max(0, focus.Y - ViewportHeight / 2 / ContentScale);
                ScrollToOffsets();
            });
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            FrameworkElement element = newContent as FrameworkElement;
            if (element != null)
                element.LayoutTransform = m_Scale;
        }

        private void ScrollToOffsets()
        {
            if (Scroller != null)
            {
                double horizontalOffset = m_ContentOffsetX * ContentScale;
                double verticalOffset = m_ContentOffsetY * ContentScale;
                // The scroll bars take the new extent of the scaled content first.
                UpdateLayout();
                Scroller.ScrollToHorizontalOffset(horizontalOffset);
                Scroller.ScrollToVerticalOffset(verticalOffset);
            }
        }

        private static void OnContentScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ZoomAndPanControl)d;
            control.m_Scale.ScaleX = control.m_Scale.ScaleY = (double)e.NewValue;
        }

        private static object CoerceContentScale(DependencyObject d, object value)
        {
            return Math.Min(Math.Max((double)value, MinimumScale), MaximumScale);
        }
    }
}
