// Stand-in for ViewLocator of Caliburn.Micro's WPF platform package (not served here): maps a
// view model type to its view type and creates the view.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    public static class ViewLocator
    {
        /// <summary>
        /// Model type, display location and context to view type, or null when there is no view.
        /// The default swaps a trailing "ViewModel" or "VM" for "View" in the model's namespace and
        /// assembly; applications may assign their own rule.
        /// </summary>
        public static Func<Type, DependencyObject, object, Type> LocateTypeForModelType = DefaultLocateTypeForModelType;

        /// <summary>
        /// Creates the view for the model, without binding it. A missing or unusable view gives a
        /// TextBlock naming it, so the gap shows on screen.
        /// </summary>
        public static UIElement LocateForModel(object model, DependencyObject displayLocation, object context)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            var modelType = model.GetType();
            var viewType = LocateTypeForModelType(modelType, displayLocation, context);
            if (viewType == null)
            {
                return CreatePlaceholder($"Cannot find a view for {modelType.FullName}.");
            }

            if (!typeof(UIElement).IsAssignableFrom(viewType) || viewType.GetConstructor(Type.EmptyTypes) == null)
            {
                return CreatePlaceholder($"{viewType.FullName} is not a UIElement with a parameterless constructor.");
            }

            var view = (UIElement)Activator.CreateInstance(viewType);
            InitializeComponent(view);
            return view;
        }

        private static Type DefaultLocateTypeForModelType(Type modelType, DependencyObject displayLocation, object context)
        {
            var name = modelType.FullName;
            if (name == null)
            {
                return null;
            }

            string viewName;
            if (name.EndsWith("ViewModel", StringComparison.Ordinal))
            {
                viewName = name.Substring(0, name.Length - "ViewModel".Length) + "View";
            }
            else if (name.EndsWith("VM", StringComparison.Ordinal))
            {
                viewName = name.Substring(0, name.Length - "VM".Length) + "View";
            }
            else
            {
                return null;
            }

            return modelType.Assembly.GetType(viewName);
        }

        /// <summary>
        /// A XAML view without code-behind has no constructor that loads its markup. The generated
        /// InitializeComponent loads it only once, so calling it again is harmless.
        /// </summary>
        private static void InitializeComponent(UIElement view)
        {
            var method = view.GetType().GetMethod(
                "InitializeComponent",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                null,
                Type.EmptyTypes,
                null);

            method?.Invoke(view, null);
        }

        private static UIElement CreatePlaceholder(string text)
        {
            return new TextBlock
            {
                Text = text,
                Margin = new Thickness(8),
                TextWrapping = TextWrapping.Wrap
            };
        }
    }
}
