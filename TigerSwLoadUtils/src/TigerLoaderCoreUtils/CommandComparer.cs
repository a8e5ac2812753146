/*
 * Orders SupportedCommand entries by their SupportedCommandName strings, for use with List.Sort,
 * with the direction fixed when the comparer is built. Ascending compares the first name to the
 * second, and Descending swaps the two. Any other enum value throws.
 */
#region REFERENCES

using System;
using System.Collections.Generic;

#endregion

namespace TigerLoaderCoreUtils
{
    internal class CommandComparer:IComparer<SupportedCommand>
    {
        #region ENUMS

        public enum Order
        {
            Ascending,
            Descending
        }

        #endregion


        #region VARIABLES

        private Order m_order;
 
        #endregion


        #region CONSTRUCTORS

        public CommandComparer(Order order)
        {
            m_order = order;
        }

        #endregion


        #region PUBLIC METHODS

        public int Compare(SupportedCommand sc1, SupportedCommand sc2)
        {
            switch (m_order)
            {
                case Order.Ascending:
                    return sc1.SupportedCommandName.CompareTo(sc2.SupportedCommandName);

                case Order.Descending:
                    // Swapping the operands flips the sign of the result, so "b" sorts before "a".
                    return sc2.SupportedCommandName.CompareTo(sc1.SupportedCommandName);

                default:
                    throw new Exception(m_order.ToString() + " is not supported.");
            }
        }

        #endregion
    }
}
