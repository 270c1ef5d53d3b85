namespace TalriZo.Views.Common
{
    using System;

    /// <summary>
    /// Holds the texts for a dialog with a title, a body, a positive button and an optional
    /// negative button.
    /// </summary>
    public class SimpleDialogVM
    {
        public string Title { get; }

        public string Text { get; }

        public string PositiveActionText { get; }

        public string NegativeActionText { get; }

        /// <summary>
        /// An empty negative text means no negative button; the three-argument constructor passes
        /// an empty string for this.
        /// </summary>
        public bool ShowNegativeAction => !string.IsNullOrEmpty(NegativeActionText);

        public SimpleDialogVM(string title, string text, string positiveActionText, string negativeActionText)
        {
            Title = title ?? throw new ArgumentNullException(nameof(title));

            Text = text ?? throw new ArgumentNullException(nameof(text));

            PositiveActionText = positiveActionText ?? throw new ArgumentNullException(nameof(positiveActionText));

            // Null is refused for every text, including this one, so leaving out the negative
            // button needs the shorter overload.
            NegativeActionText = negativeActionText ?? throw new ArgumentNullException(nameof(negativeActionText));
        }

        public SimpleDialogVM(string title, string text, string positiveActionText)
            : this(title, text, positiveActionText, "")
        {
        }
    }
}
