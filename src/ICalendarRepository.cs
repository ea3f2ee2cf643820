/*
 * Reads calendar data for a calendar view in two ways. Get queries the database context directly:
 * it takes company events that overlap a date range, attaches each event's departments and
 * locations, then appends approved time-off requests as extra entries. The other two methods send
 * the active user's tenant key and user id, plus caller filters, to stored procedures through the
 * injected procedure caller. Those procedure methods return rows as plain objects and give null
 * instead of an empty sequence.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models;
using WebApi.Models.DataModels;
using WebApi.Models.DataModels.UserModels;

namespace WebApi.DataAccess.Data.Repository
{
    /// <summary>
    /// Calendar queries; the implementing class is nested inside this interface.
    /// </summary>
    public interface ICalendarRepository
    {
        List<CalendarEvent_DTO> Get(DateTime startDate, DateTime endDate);
        /// <summary>
        /// The string filters default to empty strings and are passed to the stored procedure
        /// unchanged, so their format is set by the procedure.
        /// </summary>
        IEnumerable<object> GetADaySummary(DateTime startDate, DateTime endDate, int departmentId, string locationIds = "", string depIds = "", string userIds = "", string statuses = "");
        IEnumerable<object> GetUserDataCalender(int departmentId, string locationIds = "", string depIds = "", string userIds = "", string statuses = "");
        /// <summary>
        /// Depends on the injected active user for tenant and user identity, so it only works where
        /// that user is resolved for the current call.
        /// </summary>
        public class CalendarRepository : ICalendarRepository
        {
            private readonly ApplicationDbContext _context;
            private ActiveUser _activeUser;
            private readonly ISP_Call _spCall;


            /// <summary>
            /// All three dependencies are stored as given, with no null checks.
            /// </summary>
            public CalendarRepository(ApplicationDbContext context,
                                            ActiveUser activeUser,
                                            ISP_Call spCall)
            {
                _context = context;
                _activeUser = activeUser;
                _spCall = spCall;
            }
            /// <summary>
            /// Company events come first in the returned list and time-off entries follow. In the
            /// department and location joins the keys are anonymous types, so the department and
            /// location ids are cast to int? to match the nullable foreign keys in the apply table;
            /// without the casts the two key types would differ and the joins would not compile.
            /// </summary>
            public List<CalendarEvent_DTO> Get(DateTime startDate,
                                               DateTime endDate)
            {
                // An event is returned when it overlaps the range, even if it starts before
                // startDate or ends after endDate.
                // The department and location lists are built per event inside the projection,
                // matched on both the foreign key and the event id.
                var dbResults = _context.Calendar_Events.Where(w => w.start_date <= endDate && w.end_date >= startDate).Select(s => new CalendarEvent_DTO
                {
                    id = s.id,
                    title = s.title,
                    start_date = s.start_date,
                    end_date = s.end_date,
                    is_paid = s.is_paid,
                    type = s.type,
                    departments = _context.Calendar_Event_Apply.Where(cea => cea.dept_id != null)
                                .Join(_context.Departments,
                                        cea => new { department_id = cea.dept_id, event_id = cea.calendar_event_id },
                                        d => new { department_id = (int?)d.department_id, event_id = s.id },
                                        (cea, d) => new CalendarEvent_DepartmentDTO
                                        {
                                            department_id = d.department_id,
                                            department_name = d.department_name
                                        }).ToList(),
                    locations = _context.Calendar_Event_Apply.Where(cea => cea.loc_id != null)
                                .Join(_context.Locations,
                                        cea => new { location_id = cea.loc_id, event_id = cea.calendar_event_id },
                                        d => new { location_id = (int?)d.location_id, event_id = s.id },
                                        (cea, d) => new CalendarEvent_LocationDTO
                                        {
                                            location_id = d.location_id,
                                            location_name = d.location_name
                                        }).ToList()
                }).ToList();

                // Only approved requests overlapping the range are added, and they carry
                // no departments or locations. Their ids come from the time-off table, so they can
                // equal company event ids in the same list.
                var timeOffRequests = _context.Time_Off_Requests.Where(ce => ce.status == "Approved" && ce.start_date <= endDate && ce.end_date >= startDate)
                                               .Join(_context.Users,
                                                ce => ce.user_id,
                                                u => u.user_id,
                                                (ce, u) => new CalendarEvent_DTO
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
                // AddRange changes the already materialised event list, so both queries have run
                // against the database before this point.
                dbResults.AddRange(timeOffRequests);
                return dbResults;
            }

            /// <summary>
            /// Takes no date range; only the department id and the filter strings narrow the rows
            /// returned.
            /// </summary>
            public IEnumerable<object> GetUserDataCalender(int departmentId,
                                                           string locationIds = "",
                                                           string depIds = "",
                                                           string userIds = "",
                                                           string statuses = "")
            {
                var parameters = new DynamicParameters();
                // The tenant and user ids come from the active user, not from the arguments, so
                // callers cannot query another tenant through these filters.
                parameters.Add("tenant_id", _activeUser.company_key);
                parameters.Add("activeUserId", _activeUser.UserId);
                parameters.Add("locationIds", locationIds);
                parameters.Add("departmentIds", depIds);
                parameters.Add("userIds", userIds);
                parameters.Add("userStatuses", statuses);
                // Parameter names must match the stored procedure's parameter names exactly,
                // because Dapper binds dynamic parameters by name.
                parameters.Add("department_id", departmentId);

                // The element type is object, so callers get the procedure's columns without a
                // typed model.
                var result = _spCall.ReturnList<object>(SPName.GetUserDataCalender, parameters);
                // Count() enumerates the result. An empty result becomes null, so callers must
                // check for null before they enumerate.
                if (result.Count() == 0)
                {
                    return null;
                }
                return result;
            }

            /// <summary>
            /// Same tenant, user and filter parameters as GetUserDataCalender, plus the start and
            /// end of the summary range.
            /// </summary>
            public IEnumerable<object> GetADaySummary(DateTime startDate,
                                                      DateTime endDate,
                                                      int departmentId,
                                                      string locationIds = "",
                                                      string depIds = "",
                                                      string userIds = "",
                                                      string statuses = "")
            {
                var parameters = new DynamicParameters();
                parameters.Add("tenant_id", _activeUser.company_key);
                parameters.Add("activeUserId", _activeUser.UserId);
                parameters.Add("locationIds", locationIds);
                parameters.Add("departmentIds", depIds);
                parameters.Add("userIds", userIds);
                parameters.Add("userStatuses", statuses);
                parameters.Add("start_date", startDate);
                // The key is spelled "end_Date", unlike "start_date"; it is bound by name, so the
                // spelling must stay in step with the procedure's parameter.
                parameters.Add("end_Date", endDate);
                parameters.Add("department_id", departmentId);

                // Calls a different stored procedure from GetUserDataCalender but applies the same
                // rule that an empty result becomes null.
                var result = _spCall.ReturnList<object>(SPName.GetADaySummaryCalender, parameters);
                if (result.Count() == 0)
                {
                    return null;
                }
                return result;
            }
        }
    }
}
