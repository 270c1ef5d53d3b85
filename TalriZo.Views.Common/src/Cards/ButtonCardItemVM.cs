/*
 * View model for a card item drawn as a button, with a label, an optional trailing icon and a
 * click command that runs a caller-supplied action.
 */
namespace TalriZo.Views.Common.Cards
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    using global::MaterialDesignThemes.Wpf;

    using ViewLibrary.ViewModel;

    public class ButtonCardItemVM
    {
        /// <summary>
        /// A blank text or a null action throws before any property is set.
        /// </summary>
        public ButtonCardItemVM(string text, Action onClick, PackIconKind? rightIcon = null)
        {
            if (string.IsNullOrWhiteSpace(text)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(text));

            if (onClick == null) throw new ArgumentNullException(nameof(onClick));

            this.Text = text;
            this.RightIcon = rightIcon;
            // The command ignores its parameter, so a bound button always calls onClick with no
            // arguments.
            this.OnClickCommand = new DelegateCommand(_ =>
            {
                onClick();
            });
        }

        /// <summary>
        /// The text of the button.
        /// </summary>
        public string Text { get; }

        public PackIconKind? RightIcon { get; }

        /// <summary>
        /// Action to execute when the user clicks the button.
        /// </summary>
        public ICommand OnClickCommand { get; }

        /// <summary>
        /// Collapsed rather than Hidden, so a missing icon takes no space.
        /// </summary>
        public Visibility IconVisibility => RightIcon != null ? Visibility.Visible : Visibility.Collapsed;
    }
}
