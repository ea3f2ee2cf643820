/*
 * Pairs a location id with its name inside a calendar event's location list.
 */
namespace WebApi.Models.DataModels
{
    public class CalendarEvent_LocationDTO
    {
        public int location_id { get; set; }
        public string location_name { get; set; }
    }
}
