/*
 * Card item holding a nested collection of other card items, laid out in a single orientation.
 */
namespace TalriZo.Views.Common.Cards
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;

    public class ListCardItemVM
    {
        public ListCardItemVM(Orientation orientation, IReadOnlyCollection<object> items)
        {
            // A null collection throws; an empty one is kept as is.
            this.Items = items ?? throw new ArgumentNullException(nameof(items));
            this.Orientation = orientation;
        }

        public IReadOnlyCollection<object> Items { get; }

        public Orientation Orientation { get; }
    }
}
