/*
 * Declares evaluation queries: paged listings, a report, an immediate-evaluation user list, the
 * users due for evaluation generation, and per-user results. Reports and results are asynchronous,
 * while the listings are synchronous.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using WebApi.DataAccess;
using WebApi.Models;
using WebApi.Models.DataModels;
using WebApi.Models.ViewModels.ImmediateEvaluation;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IEvaluationRepository
    {

        /// <summary>
        /// Results come back as untyped objects; the start and end dates are nullable, and paging
        /// defaults to page 1 with 10 rows.
        /// </summary>
        IEnumerable<object> Get(string status, int pageNo = 1, int pageSize = 10, string searchQuery = null, DateTime? startDate = null, DateTime? endDate = null);
        IEnumerable<Object> ShowPendingEvaluationRequestToUpperLevelManagement(int pageNo = 1, int pageSize = 10,string searchQuery = null, DateTime? _date_from = null, DateTime? _date_to = null);
        /// <summary>
        /// Uses the same eleven-argument string signature as the other report methods, with no
        /// defaults.
        /// </summary>
        Task<IEnumerable<EvaluationRequestReport_DTO>> GetReport(int tenantId, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo, string _userIds);
        /// <summary>
        /// A permission id and a user status are required before the optional paging and filter
        /// arguments.
        /// </summary>
        IEnumerable<ImmediateEvaluationUser> GetImmediateEvalUsers(int permissionId, string _user_status, int pageNo = 1, int pageSize = 10, string _location = null, string _departments = null, string _users = null);
        /// <summary>
        /// Takes no arguments, so any selection happens inside the implementation.
        /// </summary>
        IEnumerable<GetUsersListToProcessEvaluations_DTO> GetUsersToGenerateEvaluations();
        /// <summary>
        /// The target user id is a string, while the tenant and active user ids are ints.
        /// </summary>
        Task<IEnumerable<EvaluationRequestReport_DTO>> GetEvaluationResult(int tenantId, int activeUserID, string _userId);
    }
}
