using System;
using System.Collections.Generic;
using System.Linq;
using WebApi.Models.DataModels;

namespace WebApi.DataAccess.Data.Repository
{
    public class TimeOffPolicyRepository : ITimeOffPolicyRepository
    {
        private readonly ApplicationDbContext _context;

        public TimeOffPolicyRepository(ApplicationDbContext context)
        {
            _context = context;
        }

        public List<CalendarEvent_DTO> Get(DateTime startDate, DateTime endDate)
        {
            // Events overlapping the range are kept, even one that starts before startDate or ends
            // after endDate. Departments and locations are matched by a composite key of id and
            // event id, so each event gets only its own apply rows.
            List<CalendarEvent_DTO> calendarEvents = _context.Calendar_Events.Where(w => w.start_date <= endDate && w.end_date >= startDate).Select(s => new CalendarEvent_DTO
            
            {
                id = s.id,
                title = s.title,
                start_date = s.start_date,
                end_date = s.end_date,
                is_paid = s.is_paid,
                type = s.type,
                departments = _context.Calendar_Event_Apply.Where(cea => cea.dept_id != null).Join(_context.Departments, cea => new { department_id = cea.dept_id, event_id = cea.calendar_event_id }, d => new { department_id = (int?)d.department_id, event_id = s.id }, (cea, d) =>
                    new CalendarEvent_DepartmentDTO()
                    {
                        department_id = d.department_id,
                        department_name = d.department_name,
                    }).ToList(),
                locations = _context.Calendar_Event_Apply.Where(cea => cea.loc_id != null).Join(_context.Locations, cea => new { location_id = cea.loc_id, event_id = cea.calendar_event_id }, d => new { location_id = (int?)d.location_id, event_id = s.id }, (cea, d) =>
                    new CalendarEvent_LocationDTO()
                    {
                        location_id = d.location_id,
                        location_name = d.location_name,
                    }).ToList()
            }).ToList();

            // Time-off requests are matched only on the exact status "Approved" and use the same
            // overlap rule as events. A request whose user_id has no user row is
            // dropped by the inner join.
            List<CalendarEvent_DTO> timeOffCalEvents = _context.Time_Off_Requests.Where(ce => ce.status == "Approved" && ce.start_date <= endDate && ce.end_date >= startDate).Join(_context.Users, ce => ce.user_id, u => u.user_id, (ce, u) => new CalendarEvent_DTO()
            {
                id = ce.id,
                title = u.user_name + " " + ce.type,
                start_date = ce.start_date,
                end_date = ce.end_date,
                user_photo = u.user_photo,
                is_paid = false,
                type = "Time off",
                departments = null,
                locations = null
            }).ToList();
            // Time-off entries are always appended after all company events, and their departments
            // and locations are null rather than empty lists.
            calendarEvents.AddRange(timeOffCalEvents);

            return calendarEvents;
        }
    }
}
