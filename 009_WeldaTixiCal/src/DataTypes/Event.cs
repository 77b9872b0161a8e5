/*
 * Plain holder for one calendar event's text fields, recurrence flag and optional start and end
 * times.
 */
using System;

namespace WeldaTix.iCal.DataTypes
{
    public class Event
    {
        public string Summary { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public bool Recurring { get; set; }
        /// <summary>
        /// Null until assigned, so either time may be absent.
        /// </summary>
        public DateTime? StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
    }
}
