/*
 * Card item that places arbitrary content with a given horizontal alignment; neither value is
 * checked, so content may be null.
 */
namespace TalriZo.Views.Common.Cards
{
    using System.Windows;

    public class HorizontalCardItemVM
    {
        public HorizontalCardItemVM(HorizontalAlignment horizontalAlignment, object content)
        {
            this.HorizontalAlignment = horizontalAlignment;
            this.Content = content;
        }

        public HorizontalAlignment HorizontalAlignment { get; }

        public object Content { get; }
    }
}
