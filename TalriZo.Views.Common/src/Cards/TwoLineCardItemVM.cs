namespace TalriZo.Views.Common.Cards
{
    using System;

    public class TwoLineCardItemVM
    {
        /// <summary>
        /// Both texts must be non-blank, unlike ClickableTwoLineCardItemVM, where the secondary
        /// text may be empty.
        /// </summary>
        public TwoLineCardItemVM(string primaryText, string secondaryText)
        {
            if (string.IsNullOrWhiteSpace(primaryText)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(primaryText));

            if (string.IsNullOrWhiteSpace(secondaryText)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(secondaryText));

            this.PrimaryText = primaryText;
            this.SecondaryText = secondaryText;
        }


        /// <summary>
        /// The primary text of the item.
        /// </summary>
        public string PrimaryText { get; }

        /// <summary>
        /// The secondary text of the item.
        /// </summary>
        public string SecondaryText { get; }
    }
}
