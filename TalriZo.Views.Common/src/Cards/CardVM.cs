namespace TalriZo.Views.Common.Cards
{
    using System;
    using System.Collections.Generic;

    public class CardVM
    {
        /// <summary>
        /// Title must be non-blank. cardItems must be non-null but may be empty, and it is kept by
        /// reference, not copied.
        /// </summary>
        public CardVM(string title, IReadOnlyCollection<object> cardItems)
        {
            if (string.IsNullOrWhiteSpace(title)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(title));

            this.Title = title;
            this.CardItems = cardItems ?? throw new ArgumentNullException(nameof(cardItems));
        }

        /// <summary>
        /// The title text of the card.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// The card items of the card. Different item types have different views.
        /// </summary>
        public IReadOnlyCollection<object> CardItems { get; }
    }
}
