/*
 * Lets a grid bound to the list sort its rows: the grid calls ApplySort, the items are reordered
 * in place with PropertyComparer, and the sort state is kept for the grid to read back.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace TigerSwLoadUtils.Lists
{
    /// <summary>
    /// Binding list that a bound grid can sort by a property, through PropertyComparer.
    /// </summary>
    /// <typeparam name="T">Generic type.</typeparam>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool isSorted;
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return this.isSorted; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return this.sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return this.sortDirection; }
        }

        /// <summary>Sorts the items by a property.</summary>
        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            // The cast holds because the class declares no constructor, so the base list always
            // creates a List<T> as its store.
            List<T> items = (List<T>)this.Items;
            items.Sort(new PropertyComparer<T>(property, direction));
            this.sortProperty = property;
            this.sortDirection = direction;
            this.isSorted = true;
            // A Reset change makes bound controls reread every row, since any position may have
            // moved.
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // Only clears the flag: the items keep their current order and the last property and
            // direction stay stored.
            this.isSorted = false;
        }
    }
}
