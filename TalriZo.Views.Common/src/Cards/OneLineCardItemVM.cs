/*
 * Card item that shows a single line of text.
 */
namespace TalriZo.Views.Common.Cards
{
    using System;

    public class OneLineCardItemVM
    {
        public OneLineCardItemVM(string primaryText)
        {
            // Null, empty or whitespace-only text throws ArgumentException, so the item always has
            // visible text.
            if (string.IsNullOrWhiteSpace(primaryText)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(primaryText));

            this.PrimaryText = primaryText;
        }


        /// <summary>
        /// The primary text of the item.
        /// </summary>
        public string PrimaryText { get; }
    }
}
