/*
 * Queries edit-time requests, day summaries and dashboard totals for the current user's tenant,
 * and runs one procedure that takes a user, minutes and a date. The status-filtered list is an
 * Entity Framework query over Edit_Time_Requests. Every other method runs a named stored
 * procedure, either through the ISP_Call helper with Dapper DynamicParameters or through Dapper's
 * QueryAsync on the context's own database connection. The injected ActiveUser supplies the tenant
 * key, the current user id, or both, so it must be filled in for the request before any of these
 * methods run.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.ViewModels;
using WebApi.Models.ViewModels.TimeRequest;
namespace WebApi.DataAccess.Data.Repository
{
    public class EditTimeRequestRepository : IEditTimeRequestRepository
    {

        private readonly ApplicationDbContext _context;
        /// <summary>
        /// Not readonly, but only assigned in the constructor. Its company_key is sent as the
        /// tenant to the ISP_Call procedures, and its UserId is sent as the active user to the
        /// QueryAsync procedures.
        /// </summary>
        private ActiveUser _activeUser;
        private readonly ISP_Call _spCall;

        public EditTimeRequestRepository(ApplicationDbContext context, ActiveUser activeUser, ISP_Call spCall)
        {
            _context = context;
            _activeUser = activeUser;
            _spCall = spCall;

        }

        /// <summary>
        /// Lists one page of the tenant's requests in the given status: every user's when userId is
        /// 0, else that user's. Each date bound is optional and inclusive.
        /// </summary>
        public IEnumerable<UserAllEditTimeRequestsResultDTO> Get(string status, int pageNo = 1, int pageSize = 10, string searchQuery = null, int userId = 0, DateTime? _date_from = null, DateTime? _date_to = null)
        {
            // Pages are 1-based: pageNo 3 with pageSize 10 gives skip 20, so rows 21 to 30 of the
            // filtered set come back.
            int skip = pageSize * (pageNo - 1);
            // A userId of 0 is the wildcard for all users. Status must match exactly.
            var requests = _context.Edit_Time_Requests.Where(s => s.status == status && (userId == 0 || s.user_id == userId));
            // Each bound is added only when it has a value, so none, one or both may apply. A from
            // date later than the to date matches nothing.
            if (_date_from.HasValue)
            {
                requests = requests.Where(s => s.date >= _date_from);
            }
            if (_date_to.HasValue)
            {
                requests = requests.Where(s => s.date <= _date_to);
            }

            // Ordering by id before Skip and Take keeps pages stable from call to call. ToList
            // runs the query here, so the caller gets loaded rows rather than a query that is
            // still tied to the context.
            return requests.OrderBy(s => s.id).Skip(skip).Take(pageSize).Select(s => new UserAllEditTimeRequestsResultDTO
            {
                id = s.id,
                user_id = s.user_id,
                category_id = s.category_id,
                type = s.type,
                date = s.date,
                minutes = s.minutes,
                reason = s.reason,
                status = s.status
            }).ToList();
        }

        public IEnumerable<DaySummaryDTO> GetADaySummary(string date, int? userId = null)
        {

            // Only null falls back to the current user. An explicit 0 is sent to the procedure as
            // 0.
            userId = userId == null ? _activeUser.UserId : userId;

            var parameters = new DynamicParameters();
            parameters.Add("tenant_id", _activeUser.company_key);
            parameters.Add("user_id", userId);
            // The date string goes to the procedure unparsed, so its format is whatever the
            // procedure accepts.
            parameters.Add("summary_date", date);


            var result = _spCall.ReturnList<DaySummaryDTO>(SPName.GetADaySummary, parameters);

            // An empty result is turned into null rather than an empty sequence, so callers must
            // check for null.
            if (result.Count() == 0)
            {
                return null;
            }
            return result;
        }

        public IEnumerable<UserAllEditTimeRequestsResultDTO> ShowPendingRequestToUpperLevelManagement(int pageNo = 1, int pageSize = 10, string searchQuery = null, string type = null, DateTime? _date_from = null, DateTime? _date_to = null, int activeUser = 0, string _location = null, string _departments = null, string _users = null, string _user_status = null, string status = null)
        {
            var parameters = new DynamicParameters();
            // The active user id here comes from the caller's argument, defaulting to 0, while the
            // tenant comes from _activeUser.
            parameters.Add("activeUserID", activeUser); /* ACTIVE USER ID */
            parameters.Add("locationIds", _location);
            parameters.Add("departmentIds", _departments);
            parameters.Add("userId", _users);
            parameters.Add("pageNo", pageNo);
            parameters.Add("pageSize", pageSize);
            parameters.Add("tenantId", _activeUser.company_key);
            parameters.Add("userStatuses", _user_status);
            parameters.Add("requestStatuses", status);
            parameters.Add("requestType", type);
            parameters.Add("dateFrom", _date_from);
            parameters.Add("dateTo", _date_to);

            // Distinct drops rows the DTO type treats as equal, and ToList materializes the rows
            // before returning.
            return _spCall.ReturnList<UserAllEditTimeRequestsResultDTO>(SPName.Get_EditTime_PendingRequestToManagement, parameters).Distinct().ToList();
        }

        public async Task<IEnumerable<EditTimeRequestReport_DTO>> GetReport(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds)
        {
            // Dapper runs on the connection Entity Framework already holds, so no second
            // connection string is needed.
            var conn = _context.Database.GetDbConnection();
            // Dapper maps each property of the anonymous object to a procedure parameter of the
            // same name. The tenant comes from the caller, while the active user is taken from
            // _activeUser. Dates are passed on as strings.
            return await conn.QueryAsync<EditTimeRequestReport_DTO>(SPName.GetEditTimeRequests,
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
        /// No single user id is taken here. Users are narrowed only through the _users string, and
        /// the tenant comes from _activeUser.
        /// </summary>
        public IEnumerable<DaySummaryDTO> GetPersonalEditTime(int pageNo = 1, int pageSize = 10, string searchQuery = null, DateTime? _date_from = null, DateTime? _date_to = null, string _location = null, string _departments = null, string _users = null, string _user_status = null)
        {
            var parameters = new DynamicParameters();
            parameters.Add("locationIds", _location);
            parameters.Add("departmentIds", _departments);
            parameters.Add("userId", _users);
            parameters.Add("pageNo", pageNo);
            parameters.Add("pageSize", pageSize);
            parameters.Add("tenantId", _activeUser.company_key);
            parameters.Add("userStatuses", _user_status);
            parameters.Add("dateFrom", _date_from);
            parameters.Add("dateTo", _date_to);

            var result = _spCall.ReturnList<DaySummaryDTO>(SPName.GetPersonalEditTime, parameters);

            // Same null-on-empty rule as GetADaySummary.
            if (result.Count() == 0)
            {
                return null;
            }
            return result;
        }
        public string AddUserPTOByMinutes(int userId, double minutes, DateTime date)
        {
            var parameters = new DynamicParameters();
            parameters.Add("userId", userId);
            parameters.Add("minutes", minutes);
            parameters.Add("date", date);

            // Any rows the procedure returns are discarded.
            _spCall.ReturnList<DaySummaryDTO>(SPName.AddUserPTOByMinutes, parameters);
            // The same text comes back whenever the procedure call returns without throwing.
            return "Added successfully";
        }

        /// <summary>
        /// Takes the same parameters, with the same meaning, as GetReport, but runs the department
        /// time-gap procedure and maps the rows to DepartmentTimeGapVM.
        /// </summary>
        public async Task<IEnumerable<DepartmentTimeGapVM>> DashboardGetDepartment(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds)
        {
            var conn = _context.Database.GetDbConnection();
            return await conn.QueryAsync<DepartmentTimeGapVM>(SPName.GetEditTimeRequestsDepartmentTimeGap,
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
        /// Same parameter set as GetReport, with rows mapped to UsersTimeGapVM from the users
        /// time-gap procedure.
        /// </summary>
        public async Task<IEnumerable<UsersTimeGapVM>> DashboardGetUsers(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds)
        {
            var conn = _context.Database.GetDbConnection();
            return await conn.QueryAsync<UsersTimeGapVM>(SPName.GetEditTimeRequestsuUsersTimeGap,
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
        /// Same parameter set again. Rows come back as dynamic objects whose members are whatever
        /// columns the procedure returns, so callers must read them by name.
        /// </summary>
        public async Task<dynamic> DashboardGetCategories(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds)
        {
            var conn = _context.Database.GetDbConnection();
            return await conn.QueryAsync<dynamic>(SPName.GetEditTimeRequestsuCategoriesTimeGap,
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
    }
}
