using System.Collections.Generic;
using System.ComponentModel;

namespace TigerSwLoadUtils.Lists
{
    /// <summary>Comparer class for later use with custom comparing function 
    /// </summary>
    /// <typeparam name="T">Generic type.</typeparam>
    public class PropertyComparer<T> : IComparer<T>
    {
        private readonly System.Collections.IComparer comparer; //To get desirable comparer for the type
        private PropertyDescriptor propertyDescriptor; //Property for sorting
        private int reverse; //Flipping flag for Ascending and Descending sorting

        ///<summary>Constructor</summary>
        ///<param name="property">Property to sort.</param>
        ///<param name="direction">Direction of sorting</param>
        public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            this.propertyDescriptor = property;
            // Comparer<T>.Default is built at runtime for the property's type. It is used through
            // the non-generic IComparer, so values are compared as boxed objects.
            System.Type comparerForPropertyType = typeof(System.Collections.Generic.Comparer<>).
                                                  MakeGenericType(property.PropertyType);
            this.comparer = (System.Collections.IComparer)comparerForPropertyType.InvokeMember("Default",
                            System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public |
                            System.Reflection.BindingFlags.GetProperty, null, null, null);
            this.SetListSortDirection(direction);
        }

        /// <summary>Main method for custom comparing for IComparer</summary>
        /// <param name="x">Object 1</param>
        /// <param name="y">Object 2</param>
        ///<returns>-1 for less, 1 for greater and 0 for equal value comparing results</returns>
        public int Compare(T x, T y)
        {
            // reverse is 1 or -1, so descending order just flips the sign. Comparer.Default puts
            // null before any value, and it throws when the type is not comparable.
            return (this.reverse * this.comparer.Compare(
                            this.propertyDescriptor.GetValue(x), this.propertyDescriptor.GetValue(y)));
        }

        /// <summary>Sets the property descriptor</summary>
        /// <param name="descriptor">Property descriptor</param>
        private void SetPropertyDescriptor(PropertyDescriptor descriptor)
        {
            this.propertyDescriptor = descriptor;
        }

        /// <summary>Sets the direction of sorting</summary>
        /// <param name="direction">Sorting direction</param>
        private void SetListSortDirection(ListSortDirection direction)
        {
            this.reverse = direction == ListSortDirection.Ascending ? 1 : -1;
        }

        /// <summary>Sets the property descriptor and the direction of sorting </summary>
        /// <param name="descriptor"> Passes to SetPropertyDescriptor</param>
        /// <param name="direction">Passes to SetListSortDirection.</param>
        public void SetPropertyAndDirection(PropertyDescriptor descriptor, ListSortDirection direction)
        {
            // The comparer is fixed by the constructor's property type and is not rebuilt here.
            // The new descriptor must therefore have a property type that comparer can handle.
            SetPropertyDescriptor(descriptor);
            SetListSortDirection(direction);
        }
    }
}
