// Stand-in for ViewLocator of Caliburn.Micro's WPF platform package (not served here): maps a
// view model type to its view type and creates the view.
using System;
using System.Windows;

namespace Caliburn.Micro
{
    public static class ViewLocator
    {
        /// <summary>
        /// Model type, display location and context to view type; the application assigns its
        /// own rule.
        /// </summary>
        public static Func<Type, DependencyObject, object, Type> LocateTypeForModelType;

        /// <summary>
        /// Creates the view for the model, without binding it.
        /// </summary>
        public static UIElement LocateForModel(object model, DependencyObject displayLocation, object context)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            var viewType = LocateTypeForModelType(model.GetType(), displayLocation, context);
            return (UIElement)Activator.CreateInstance(viewType);
        }
    }
}
