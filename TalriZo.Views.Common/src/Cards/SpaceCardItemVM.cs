/*
 * Card item that only adds empty space around itself.
 */
namespace TalriZo.Views.Common.Cards
{
    using System.Windows;

    public class SpaceCardItemVM
    {
        private readonly int _margin;

        public SpaceCardItemVM(int margin)
        {
            _margin = margin;
        }

        public Thickness Margin
        {
            get
            {
                // Builds a new Thickness on each read with the same value on all four sides, e.g.
                // 8 gives 8,8,8,8.
                return new Thickness(_margin);
            }
        }
    }
}
