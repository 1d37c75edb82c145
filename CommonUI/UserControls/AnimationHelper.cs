using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace CommonUI.UserControls
{
    public static class AnimationHelper
    {
        /// <summary>
        /// Animates a double property to a value. When the animation ends the property keeps that
        /// value as its own, so later assignments take effect, and completed is called.
        /// </summary>
        public static void StartAnimation(UIElement element, DependencyProperty property, double toValue, double seconds, EventHandler completed)
        {
            var animation = new DoubleAnimation(toValue, new Duration(TimeSpan.FromSeconds(seconds)));
            animation.Completed += (sender, e) =>
            {
                element.BeginAnimation(property, null);
                element.SetValue(property, toValue);
                if (completed != null)
                    completed(element, e);
            };
            element.BeginAnimation(property, animation);
        }
    }
}
