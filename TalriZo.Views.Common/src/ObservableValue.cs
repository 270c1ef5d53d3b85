/*
 * Wraps a single value that raises PropertyChanged for Value and calls an optional callback after
 * each real change.
 */
namespace TalriZo.Views.Common
{
    using System;

    using Caliburn.Micro;

    public class ObservableValue<T> : PropertyChangedBase
    {
        private readonly Action<T> _onChanged;

        private T _value;

        public ObservableValue(Action<T> onChanged = null)
        {
            _onChanged = onChanged;
        }

        public ObservableValue(T initialValue, Action<T> onChanged = null)
        {
            _value = initialValue;
            _onChanged = onChanged;
        }

        public T Value
        {
            get => _value;
            set
            {
                // Set returns false when the new value equals the old one, so repeated assignments
                // neither notify nor call the callback; the constructor's initial value never
                // triggers it.
                if (Set(ref _value, value))
                {
                    _onChanged?.Invoke(value);
                }
            }
        }
    }
}
