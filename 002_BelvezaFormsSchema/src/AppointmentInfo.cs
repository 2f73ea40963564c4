/*
 * Holds an appointment's date, duration and caption for display.
 */
using System;

namespace Belveza.Forms.Schema
{
    public class AppointmentInfo
    {

        public System.DateTime Date { get; set; }
        public TimeSpan Duration { get; set; }
        public string Caption { get; set; }

        public override string ToString()
        {
            // The short date follows the current culture; the time and duration are left out.
            return this.Caption + " - " + this.Date.ToShortDateString();
        }
    }
}
