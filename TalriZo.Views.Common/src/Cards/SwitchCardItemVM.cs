namespace TalriZo.Views.Common.Cards
{
    using System;

    using Caliburn.Micro;

    /// <summary>
    /// A card item that can be toggled on and off.
    /// </summary>
    public class SwitchCardItemVM : PropertyChangedBase
    {
        private bool _isChecked;

        /// <summary>
        /// The primary text of this card item.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// The secondary text of this card item.
        /// </summary>
        public string Subtitle { get; }

        public SwitchCardItemVM(string title, string subtitle, bool initialValue, Action<bool> onCheckedChange)
        {
            if (string.IsNullOrWhiteSpace(title)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(title));

            this.Title = title;
            this.Subtitle = subtitle;
            // Assigning the field directly keeps the initial value from calling onCheckedChange.
            _isChecked = initialValue;
            _onCheckedChange = onCheckedChange ?? throw new ArgumentNullException(nameof(onCheckedChange));
        }

        public bool HasSubtitle => !string.IsNullOrWhiteSpace(this.Subtitle);

        /// <summary>
        /// A subtitle adds a second line, so the row is 72 with one and 56 without.
        /// </summary>
        public int Height => HasSubtitle ? 72 : 56;

        /// <summary>
        /// Checked or unchecked.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // The callback runs only on a real change, after PropertyChanged. Setting the same
                // value does nothing.
                if (Set(ref _isChecked, value))
                {
                    _onCheckedChange(value);
                }
            }
        }

        /// <summary>
        /// Goes through IsChecked, so toggling both notifies and invokes the callback.
        /// </summary>
        public void ToggleIsChecked()
        {
            this.IsChecked = !_isChecked;
        }

        private readonly Action<bool> _onCheckedChange;
    }
}
