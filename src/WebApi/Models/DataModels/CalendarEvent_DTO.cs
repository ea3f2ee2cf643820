/*
 * Shapes a calendar event for output: Calendar_Event's own fields plus user_photo, and lists of
 * departments and locations, each entry an id paired with a name.
 */
using System;
using System.Collections.Generic;

namespace WebApi.Models.DataModels
{
    public class CalendarEvent_DTO
    {
        public int id { get; set; }
        public string title { get; set; }
        public DateTime start_date { get; set; }
        public DateTime end_date { get; set; }
        public bool is_paid { get; set; }
        public string type { get; set; }
        public string user_photo { get; set; }
        public List<CalendarEvent_DepartmentDTO> departments { get; set; }
        public List<CalendarEvent_LocationDTO> locations { get; set; }
    }
}
