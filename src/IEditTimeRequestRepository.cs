/*
 * Declares the edit-time request queries, mixing synchronous paged listings with asynchronous
 * report and dashboard queries. The listings take nullable DateTime ranges and optional string
 * filters. The report and dashboard methods take dates and filters as plain strings with no
 * defaults.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using WebApi.DataAccess;
using WebApi.Models;
using WebApi.Models.ViewModels.TimeRequest;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IEditTimeRequestRepository
    {

        /// <summary>
        /// Paging defaults to page 1 with 10 rows; a userId of 0 is the default when no user is
        /// given, and both date bounds are nullable.
        /// </summary>
        IEnumerable<UserAllEditTimeRequestsResultDTO> Get(string status, int pageNo = 1, int pageSize = 10, string searchQuery = null, int userId = 0, DateTime? _date_from = null, DateTime? _date_to = null);
        /// <summary>
        /// Every filter here is optional: strings default to null, activeUser defaults to 0 and
        /// paging defaults to page 1 with 10 rows.
        /// </summary>
        IEnumerable<UserAllEditTimeRequestsResultDTO> ShowPendingRequestToUpperLevelManagement(int pageNo = 1, int pageSize = 10, string searchQuery = null, string type = null, DateTime? _date_from = null, DateTime? _date_to = null, int activeUser = 0, string _location = null, string _departments = null, string _users = null, string _user_status = null, string status = null);
        /// <summary>
        /// The day is passed as a string rather than a DateTime, and the user id is nullable.
        /// </summary>
        IEnumerable<DaySummaryDTO> GetADaySummary(string date, int? userId = null);
        /// <summary>
        /// This method and the three dashboard methods below share the same eleven-argument list
        /// with no defaults. Callers must pass every filter, including the date range as strings.
        /// </summary>
        Task<IEnumerable<EditTimeRequestReport_DTO>> GetReport(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds);
        IEnumerable<DaySummaryDTO> GetPersonalEditTime(int pageNo = 1, int pageSize = 10, string searchQuery = null, DateTime? _date_from = null, DateTime? _date_to = null, string _location = null, string _departments = null, string _users = null, string _user_status = null);
        /// <summary>
        /// Minutes are a double, so fractional minutes can be passed; the outcome comes back as a
        /// string rather than a typed result.
        /// </summary>
        string AddUserPTOByMinutes(int user_id, double minutes, DateTime date);

        /// <summary>
        /// The three dashboard queries differ only in their result type, and the category query
        /// returns an untyped object.
        /// </summary>
        Task<IEnumerable<DepartmentTimeGapVM>> DashboardGetDepartment(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds);
        Task<IEnumerable<UsersTimeGapVM>> DashboardGetUsers(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds);
        Task<object> DashboardGetCategories(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds);

    }
}
