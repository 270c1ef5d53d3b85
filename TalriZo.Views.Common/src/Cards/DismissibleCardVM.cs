namespace TalriZo.Views.Common.Cards
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A card view, but the user can dismiss it.
    /// </summary>
    public class DismissibleCardVM
    {
        /// <summary>
        /// The title text of this card.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// The items of this card.
        /// </summary>
        public IReadOnlyCollection<object> CardItems { get; }

        /// <summary>
        /// This method is called when the user wants to dismiss this card in the UI.
        /// </summary>
        private readonly Action _onDismissCallback;

        /// <summary>
        /// Title must be non-blank, and cardItems and onDismissCallback must be non-null. cardItems
        /// is kept by reference.
        /// </summary>
        public DismissibleCardVM(string title, IReadOnlyCollection<object> cardItems, Action onDismissCallback)
        {
            if (string.IsNullOrWhiteSpace(title)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(title));

            this.Title = title;
            this.CardItems = cardItems ?? throw new ArgumentNullException(nameof(cardItems));
            _onDismissCallback = onDismissCallback ?? throw new ArgumentNullException(nameof(onDismissCallback));
        }

        /// <summary>
        /// Invokes the callback on every call. Nothing here removes the card or blocks a second
        /// call.
        /// </summary>
        public void OnDismiss()
        {
            _onDismissCallback();
        }
    }
}
