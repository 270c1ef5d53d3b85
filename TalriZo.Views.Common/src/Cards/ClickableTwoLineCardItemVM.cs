namespace TalriZo.Views.Common.Cards
{
    using System;
    using System.Windows.Input;

    using ViewLibrary.ViewModel;

    /// <summary>
    /// A clickable card item with a primary and a secondary text.
    /// </summary>
    public class ClickableTwoLineCardItemVM
    {
        /// <summary>
        /// The secondary text defaults to an empty string.
        /// </summary>
        public ClickableTwoLineCardItemVM(string primaryText, Action onClick)
            : this(primaryText, string.Empty, onClick)
        {
        }

        /// <summary>
        /// Only primaryText and onClick are validated. secondaryText may be null, empty or blank.
        /// </summary>
        public ClickableTwoLineCardItemVM(string primaryText, string secondaryText, Action onClick)
        {
            if (string.IsNullOrWhiteSpace(primaryText)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(primaryText));

            if (onClick == null) throw new ArgumentNullException(nameof(onClick));

            this.PrimaryText = primaryText;
            this.SecondaryText = secondaryText;
            // The command parameter is ignored, and every execution calls onClick.
            this.OnClickCommand = new DelegateCommand(_ =>
            {
                onClick();
            });
        }

        /// <summary>
        /// The primary text of the item.
        /// </summary>
        public string PrimaryText { get; }

        /// <summary>
        /// The secondary text of the item.
        /// </summary>
        public string SecondaryText { get; }

        /// <summary>
        /// Action to execute when the user clicks the item.
        /// </summary>
        public ICommand OnClickCommand { get; }
    }
}
