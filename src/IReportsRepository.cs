/*
 * Declares report operations: scheduling a report, attendance listings and exports, request
 * reports, and logs of deactivations, departments, time-off status changes and payroll updates.
 * Filters such as locations and departments are passed as strings. Most methods are synchronous,
 * while the request and deactivation reports return Tasks.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using WebApi.DataAccess;
using WebApi.Models;
using WebApi.Models.Report;
using WebApi.Models.ViewModels;
using WebApi.Models.ViewModels.TimeRequest;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IReportsRepository
    {
        /// <summary>
        /// Stores a report schedule and returns nothing, so callers get no id or status back.
        /// </summary>
        void Add(ReportScheduleDTO model);

        /// <summary>
        /// Attendance Reports
        /// </summary>
        object GetAttendanceUsers(string user_id, string locationIds,  string department, string dateFrom, string dateTo, string _user_status = null);
        /// <summary>
        /// Besides the shared filters, userToFetch defaults to 0 and findAnotherUser to false, and
        /// paging defaults to page 1 with 10 rows.
        /// </summary>
        AttendanceDTO AttendanceReport(string user_id, string locationIds, string department, string dateFrom, string dateTo, int pageNo = 1, int pageSize = 10, int userToFetch = 0, bool findAnotherUser = false, string _user_status = null, string _search_query = null);

        /// <summary>
        /// Reports - Attendance by user
        /// </summary>
        ExportAttendanceDTO ExportAttendanceReport(string user_id, string locationIds, string department, string dateFrom, string dateTo, int userToFetch = 0, bool findAnotherUser = false, string _user_status = null);
        /// <summary>
        /// The type argument defaults to "Full" when callers omit it.
        /// </summary>
        IEnumerable<AttendanceDetailsExportToExcelDTO> ExportAttendanceReportToExcel(string user_id, string locationIds, string department, string dateFrom, string dateTo, string _user_status = null, string type = "Full");

        /// <summary>
        /// Gives report of Edit request only
        /// </summary>
        Task<IEnumerable<EditTimeRequestReport_DTO>> GetReport(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds,string _sptoExecute);

        /// <summary>
        /// All filters are required strings, alongside the tenant id.
        /// </summary>
        Task<IEnumerable<UserDeactivationReport>> GetDeactivatedUsersReport(int tenantId, string locationIds, string departmentIds, string userStatuses, string _userIds);
        /// <summary>
        /// Takes only location and department filters and has no paging.
        /// </summary>
        IEnumerable<DepratmentReport> GetDepartmentsReport(string locationIds, string departmentIds);
        /// <summary>
        /// The users filter comes first, and every argument is optional; the dates are strings.
        /// </summary>
        IEnumerable<TimeOffStatusLogs> TimeOffStatusLogs(
           string _users = null,
           int pageNo = 1, 
           int pageSize = 10, 
           string _location = null, 
           string _departments = null, 
           string _date_from = null, 
           string _date_to = null,
           string _user_status = null
        );

        /// <summary>
        /// Takes the same parameter list, in the same order, as TimeOffStatusLogs.
        /// </summary>
        IEnumerable<PayrollUpdateLogs> PayrollUpdateLogs(
           string _users = null,
           int pageNo = 1,
           int pageSize = 10,
           string _location = null,
           string _departments = null,
           string _date_from = null,
           string _date_to = null,
           string _user_status = null
       );
    }
}
