// Stand-in for SnackbarMessageQueue of MaterialDesignThemes.Wpf (not served here): messages are
// shown one after another, each for a fixed time, on the Snackbar bound to the queue.
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue : ISnackbarMessageQueue
    {
        private readonly object _gate = new object();
        private readonly Queue<object> _pending = new Queue<object>();
        private readonly TimeSpan _messageDuration;
        private Snackbar _snackbar;
        private bool _isShowing;

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            _messageDuration = messageDuration;
        }

        /// <summary>
        /// Messages queued while no Snackbar is bound wait until one is.
        /// </summary>
        public void Enqueue(object content)
        {
            lock (_gate)
            {
                _pending.Enqueue(content);
            }

            ShowNext();
        }

        /// <summary>
        /// The last Snackbar attached shows the messages.
        /// </summary>
        internal void Attach(Snackbar snackbar)
        {
            lock (_gate)
            {
                _snackbar = snackbar;
            }

            ShowNext();
        }

        internal void Detach(Snackbar snackbar)
        {
            lock (_gate)
            {
                if (_snackbar == snackbar)
                {
                    _snackbar = null;
                }
            }
        }

        private void ShowNext()
        {
            Snackbar snackbar;
            object content;

            lock (_gate)
            {
                if (_isShowing || _snackbar == null || _pending.Count == 0)
                {
                    return;
                }

                snackbar = _snackbar;
                content = _pending.Dequeue();
                _isShowing = true;
            }

            snackbar.Dispatcher.BeginInvoke(new Action(() => Show(snackbar, content)));
        }

        /// <summary>
        /// Runs on the Snackbar's dispatcher; the timer hides the message there and moves on.
        /// </summary>
        private void Show(Snackbar snackbar, object content)
        {
            snackbar.ShowMessage(content);

            var timer = new DispatcherTimer(DispatcherPriority.Normal, snackbar.Dispatcher)
            {
                Interval = _messageDuration
            };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                snackbar.HideMessage(content);

                lock (_gate)
                {
                    _isShowing = false;
                }

                ShowNext();
            };
            timer.Start();
        }
    }
}
