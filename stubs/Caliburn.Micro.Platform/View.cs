// Stand-in for the View.Model attached property of Caliburn.Micro's WPF platform package (not
// served here): it composes a child view model's view into a content host and activates nothing.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    public static class View
    {
        /// <summary>
        /// Set on a ContentControl: the view located for the model becomes its content, with the
        /// model as DataContext. Null clears it.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model",
            typeof(object),
            typeof(View),
            new PropertyMetadata(null, OnModelChanged));

        public static object GetModel(DependencyObject d)
        {
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }

            return d.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject d, object value)
        {
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }

            d.SetValue(ModelProperty, value);
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement view = null;
            if (e.NewValue != null)
            {
                view = ViewLocator.LocateForModel(e.NewValue, d, null);
                if (view is FrameworkElement element)
                {
                    element.DataContext = e.NewValue;
                }
            }

            ((ContentControl)d).Content = view;
        }
    }
}
