/*
 * Pairs a department id with its name inside a calendar event's department list.
 */
namespace WebApi.Models.DataModels
{
    public class CalendarEvent_DepartmentDTO
    {
        public int department_id { get; set; }
        public string department_name { get; set; }
    }
}
