using Dapper;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.Report;
using WebApi.Models.ViewModels.TimeRequest;

namespace WebApi.DataAccess.Data.Repository
{
    /// <summary>
    /// Reports: report schedules through EF, the reports through stored procedures. The
    /// tenant and the acting user come from the injected ActiveUser, except where a method takes
    /// a tenant id.
    /// </summary>
    public class ReportsRepository : IReportsRepository
    {
        private readonly ApplicationDbContext _context;
        private ISP_Call _sp_Call;
        private ActiveUser _activeUser;

        public ReportsRepository(ApplicationDbContext context, ISP_Call sp_Call, ActiveUser activeUser)
        {
            _context = context;
            _sp_Call = sp_Call;
            _activeUser = activeUser;
        }

        /// <summary>
        /// The context stamps the tenant and the creator of the new row.
        /// </summary>
        public void Add(ReportScheduleDTO model)
        {
            _context.ReportSchedules.Add(new ReportSchedule
            {
                report_name = model.report_name,
                frequency = model.frequency,
                send_to = model.send_to,
                next_send_date = model.next_send_date
            });
            _context.SaveChanges();
        }

        /// <summary>
        /// Rows of user_id, user_name, minutes and pto_minutes: every matching user with the
        /// attendance totals of the range.
        /// </summary>
        public object GetAttendanceUsers(string user_id, string locationIds, string department, string dateFrom, string dateTo, string _user_status = null)
        {
            var param = FilterParameters(user_id, locationIds, department, dateFrom, dateTo, _user_status);
            return _sp_Call.ReturnList<dynamic>(SPName.GetAttendanceUsers, param);
        }

        /// <summary>
        /// One page of per-user totals (searchable by user name) and the day rows of one user:
        /// userToFetch 0 takes the first user of the page; another id takes that user, or with
        /// findAnotherUser the user after it on the page (none when it is the last or absent).
        /// </summary>
        public AttendanceDTO AttendanceReport(string user_id, string locationIds, string department, string dateFrom, string dateTo, int pageNo = 1, int pageSize = 10, int userToFetch = 0, bool findAnotherUser = false, string _user_status = null, string _search_query = null)
        {
            var param = FilterParameters(user_id, locationIds, department, dateFrom, dateTo, _user_status);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            param.Add("searchQuery", _search_query);
            var summary = _sp_Call.ReturnList<AttendanceSummary>(SPName.GetAttendanceSummary, param).ToList();

            var details = new List<AttendanceDetails>();
            var userId = UserToFetch(summary, userToFetch, findAnotherUser);
            if (userId != null)
            {
                var detailParam = new DynamicParameters();
                detailParam.Add("tenantId", _activeUser.company_key);
                detailParam.Add("userId", userId);
                detailParam.Add("dateFrom", dateFrom);
                detailParam.Add("dateTo", dateTo);
                details = _sp_Call.ReturnList<AttendanceDetails>(SPName.GetAttendanceDetails, detailParam).ToList();
            }
            return new AttendanceDTO { summary = summary, details = details };
        }

        /// <summary>
        /// As AttendanceReport over every matching user, without paging or search.
        /// </summary>
        public ExportAttendanceDTO ExportAttendanceReport(string user_id, string locationIds, string department, string dateFrom, string dateTo, int userToFetch = 0, bool findAnotherUser = false, string _user_status = null)
        {
            var param = FilterParameters(user_id, locationIds, department, dateFrom, dateTo, _user_status);
            var summary = _sp_Call.ReturnList<AttendanceSummary>(SPName.GetExportAttendanceSummary, param).ToList();

            var details = new List<AttendanceDetails>();
            var userId = UserToFetch(summary, userToFetch, findAnotherUser);
            if (userId != null)
            {
                var detailParam = FilterParameters(userId.ToString(), locationIds, department, dateFrom, dateTo, _user_status);
                details = _sp_Call.ReturnList<AttendanceDetails>(SPName.GetExportAttendanceDetailsTemp, detailParam).ToList();
            }
            return new ExportAttendanceDTO { summary = summary, details = details };
        }

        /// <summary>
        /// Type "Full" gives the day rows of every matching user; any other type their totals,
        /// with date null.
        /// </summary>
        public IEnumerable<AttendanceDetailsExportToExcelDTO> ExportAttendanceReportToExcel(string user_id, string locationIds, string department, string dateFrom, string dateTo, string _user_status = null, string type = "Full")
        {
            var param = FilterParameters(user_id, locationIds, department, dateFrom, dateTo, _user_status);
            var procedure = type == "Full" ? SPName.GetExportAttendanceDetailsTemp : SPName.GetExportAttendanceSummary;
            return _sp_Call.ReturnList<AttendanceDetailsExportToExcelDTO>(procedure, param).ToList();
        }

        /// <summary>
        /// As EditTimeRequestRepository.GetReport, running the procedure named by _sptoExecute.
        /// </summary>
        public async Task<IEnumerable<EditTimeRequestReport_DTO>> GetReport(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds, string _sptoExecute)
        {
            var conn = _context.Database.GetDbConnection();
            return await conn.QueryAsync<EditTimeRequestReport_DTO>(_sptoExecute,
                new
                {
                    p_tenant_id = tenantId,
                    p_active_user_id = _activeUser.UserId,
                    p_page_no = pageNo,
                    p_page_size = pageSize,
                    p_location_ids = locationIds,
                    p_department_ids = departmentIds,
                    p_user_statuses = userStatuses,
                    p_request_statuses = requestStatuses,
                    p_request_type = requestType,
                    p_date_from = dateFrom,
                    p_date_to = dateTo,
                    p_user_ids = _userIds
                }, commandType: CommandType.StoredProcedure);
        }

        /// <summary>
        /// The tenant's inactive users (status 0) with their deactivation date.
        /// </summary>
        public async Task<IEnumerable<UserDeactivationReport>> GetDeactivatedUsersReport(int tenantId, string locationIds, string departmentIds, string userStatuses, string _userIds)
        {
            var conn = _context.Database.GetDbConnection();
            return await conn.QueryAsync<UserDeactivationReport>(SPName.GetDeactivatedUsersReport,
                new
                {
                    tenantId,
                    locationIds,
                    departmentIds,
                    userStatuses,
                    userIds = _userIds
                }, commandType: CommandType.StoredProcedure);
        }

        /// <summary>
        /// The acting user's company's departments with their location and number of users.
        /// </summary>
        public IEnumerable<DepratmentReport> GetDepartmentsReport(string locationIds, string departmentIds)
        {
            var param = new DynamicParameters();
            param.Add("activeUserId", _activeUser.UserId);
            param.Add("locationIds", locationIds);
            param.Add("departmentIds", departmentIds);
            return _sp_Call.ReturnList<DepratmentReport>(SPName.GetDepartmentsStructure, param).ToList();
        }

        /// <summary>
        /// Decided approvals of time-off requests whose dates meet the range.
        /// </summary>
        public IEnumerable<TimeOffStatusLogs> TimeOffStatusLogs(string _users = null, int pageNo = 1, int pageSize = 10, string _location = null, string _departments = null, string _date_from = null, string _date_to = null, string _user_status = null)
        {
            var param = LogParameters(_users, pageNo, pageSize, _location, _departments, _date_from, _date_to, _user_status);
            return _sp_Call.ReturnList<TimeOffStatusLogs>(SPName.GetTimeOffStatusLogs, param).ToList();
        }

        /// <summary>
        /// Pay rate changes made in the range.
        /// </summary>
        public IEnumerable<PayrollUpdateLogs> PayrollUpdateLogs(string _users = null, int pageNo = 1, int pageSize = 10, string _location = null, string _departments = null, string _date_from = null, string _date_to = null, string _user_status = null)
        {
            var param = LogParameters(_users, pageNo, pageSize, _location, _departments, _date_from, _date_to, _user_status);
            return _sp_Call.ReturnList<PayrollUpdateLogs>(SPName.GetPayrollUpdateLogs, param).ToList();
        }

        private DynamicParameters FilterParameters(string userIds, string locationIds, string departmentIds, string dateFrom, string dateTo, string userStatus)
        {
            var param = new DynamicParameters();
            param.Add("tenantId", _activeUser.company_key);
            param.Add("userIds", userIds);
            param.Add("locationIds", locationIds);
            param.Add("departmentIds", departmentIds);
            param.Add("userStatus", userStatus);
            param.Add("dateFrom", dateFrom);
            param.Add("dateTo", dateTo);
            return param;
        }

        private DynamicParameters LogParameters(string userIds, int pageNo, int pageSize, string locationIds, string departmentIds, string dateFrom, string dateTo, string userStatus)
        {
            var param = FilterParameters(userIds, locationIds, departmentIds, dateFrom, dateTo, userStatus);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            return param;
        }

        private static int? UserToFetch(List<AttendanceSummary> summary, int userToFetch, bool findAnotherUser)
        {
            if (userToFetch == 0)
            {
                return summary.FirstOrDefault()?.user_id;
            }
            if (!findAnotherUser)
            {
                return userToFetch;
            }
            return summary.SkipWhile(s => s.user_id != userToFetch).Skip(1).FirstOrDefault()?.user_id;
        }
    }
}
