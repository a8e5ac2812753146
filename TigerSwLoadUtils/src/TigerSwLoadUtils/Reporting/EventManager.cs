namespace TigerSwLoadUtils.Reporting
{
    using System;
    using TigerSwLoadUtils.Lists;

    /// <summary>
    /// Manages events.
    /// </summary>
    public class EventManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EventManager()
        {
        }

        /// <summary>
        /// Returns events by type.
        /// </summary>
        /// <param name="type">Event type</param>
        /// <returns>Returns events by type.</returns>
        public SortableBindingList<Event> GetEvents(EventType type)
        {
            // This returns a new filtered list that shares item references. Adding to it does not
            // change Events, and later events do not appear in it.
            SortableBindingList<Event> events = new SortableBindingList<Event>();
            foreach (Event item in this.Events)
            {
                if (item.Type == type)
                {
                    events.Add(item);
                }
            }
            return events;
        }

        /// <summary>
        /// Events list
        /// </summary>
        public SortableBindingList<Event> Events
        {
            get
            {
                // This returns the live list, so callers add events here directly and bound views
                // see the changes.
                return this.events;
            }
        }

        /// <summary>
        /// Events list
        /// </summary>
        private SortableBindingList<Event> events = new SortableBindingList<Event>();
    }
}
