/*
 * Extension methods that walk the WPF visual tree, either upward from a control through its
 * parents or downward through all its descendants, depth first.
 */
namespace TalriZo.Views.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    public static class ViewHelpers
    {
        /// <summary>
        /// Returns the nearest object of type T, starting with the control itself; First throws
        /// InvalidOperationException if nothing up to the root matches.
        /// </summary>
        public static T FindRequiredAncestorIncludingMe<T>(this DependencyObject control)
            => control == null ? throw new ArgumentNullException(nameof(control)) : FindAncestorIncludingMe(control).OfType<T>().First();

        public static IEnumerable<DependencyObject> FindAncestorIncludingMe(this DependencyObject control)
        {
            // Iterator methods run lazily, so this null check fires on first enumeration, not at
            // the call.
            if (control == null) throw new ArgumentNullException(nameof(control));

            while (control != null)
            {
                yield return control;
                control = VisualTreeHelper.GetParent(control);
            }
        }

        public static IEnumerable<DependencyObject> FindDescendants(this DependencyObject control)
        {
            if (control == null) throw new ArgumentNullException(nameof(control));

            var count = VisualTreeHelper.GetChildrenCount(control);

            // Pre-order recursion: each child is yielded before its own descendants, and the
            // control itself is not yielded, e.g. A with children B (holding C) and D yields B, C,
            // D.
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(control, i);
                yield return child;
                foreach (DependencyObject descendant in FindDescendants(child))
                {
                    yield return descendant;
                }
            }
        }
    }

}
