/*
 * Ties a calendar event to a department and a location, each nullable.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Calendar_Event_Apply : BaseEntity
    {
        public int calendar_event_id { get; set; }
        public int? dept_id { get; set; }
        public int? loc_id { get; set; }
    }
}
