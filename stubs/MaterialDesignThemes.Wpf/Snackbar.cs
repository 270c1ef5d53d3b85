// Stand-in for the Snackbar control of MaterialDesignThemes.Wpf (not served here): shows the
// current message of its MessageQueue and collapses while there is none.
using System;
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Its look (a dark rounded box with white text, at the bottom centre) is in Themes/Generic.xaml.
    /// </summary>
    public class Snackbar : Control
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            nameof(MessageQueue),
            typeof(SnackbarMessageQueue),
            typeof(Snackbar),
            new PropertyMetadata(null, OnMessageQueueChanged));

        private static readonly DependencyPropertyKey MessagePropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(Message),
            typeof(object),
            typeof(Snackbar),
            new PropertyMetadata(null));

        public static readonly DependencyProperty MessageProperty = MessagePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsActivePropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(IsActive),
            typeof(bool),
            typeof(Snackbar),
            new PropertyMetadata(false));

        public static readonly DependencyProperty IsActiveProperty = IsActivePropertyKey.DependencyProperty;

        static Snackbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Snackbar), new FrameworkPropertyMetadata(typeof(Snackbar)));
        }

        /// <summary>
        /// The queue is followed only while the Snackbar is loaded, so a closed window does not
        /// swallow messages.
        /// </summary>
        public Snackbar()
        {
            Loaded += (sender, e) => MessageQueue?.Attach(this);
            Unloaded += (sender, e) => MessageQueue?.Detach(this);
        }

        public SnackbarMessageQueue MessageQueue
        {
            get => (SnackbarMessageQueue)GetValue(MessageQueueProperty);
            set => SetValue(MessageQueueProperty, value);
        }

        /// <summary>
        /// The message shown now, or null.
        /// </summary>
        public object Message => GetValue(MessageProperty);

        public bool IsActive => (bool)GetValue(IsActiveProperty);

        internal void ShowMessage(object content)
        {
            SetValue(MessagePropertyKey, content ?? throw new ArgumentNullException(nameof(content)));
            SetValue(IsActivePropertyKey, true);
        }

        /// <summary>
        /// Hides only the given message, so a message shown since by another queue stays.
        /// </summary>
        internal void HideMessage(object content)
        {
            if (!Equals(Message, content))
            {
                return;
            }

            SetValue(IsActivePropertyKey, false);
            SetValue(MessagePropertyKey, null);
        }

        private static void OnMessageQueueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var snackbar = (Snackbar)d;
            (e.OldValue as SnackbarMessageQueue)?.Detach(snackbar);

            if (snackbar.IsLoaded)
            {
                (e.NewValue as SnackbarMessageQueue)?.Attach(snackbar);
            }
        }
    }
}
