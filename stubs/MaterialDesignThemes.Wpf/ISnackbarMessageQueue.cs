// Stand-in for ISnackbarMessageQueue of MaterialDesignThemes.Wpf (not served here).
namespace MaterialDesignThemes.Wpf
{
    public interface ISnackbarMessageQueue
    {
        /// <summary>
        /// Queues a message; may be called from any thread.
        /// </summary>
        void Enqueue(object content);
    }
}
