/*
 * Declares time-off request listings, a PVT/PST lookup, an asynchronous report, and a notification
 * step tied to approving a request.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using WebApi.DataAccess;
using WebApi.Models;
using WebApi.Models.DataModels.TimeRequests;
using WebApi.Models.ViewModels.TimeRequest;

namespace WebApi.DataAccess.Data.Repository
{
    public interface ITimeOffTRepository
    {


        /// <summary>
        /// Start and end dates are nullable, and paging defaults to page 1 with 10 rows.
        /// </summary>
        IEnumerable<TimeOffGetDTO> Get(string status, int pageNo = 1, int pageSize = 10, string searchQuery = null, DateTime? startDate = null, DateTime? endDate = null);
        IEnumerable<TimeOffGetDTO> ShowPendingRequestToUpperLevelManagement(int pageNo = 1, int pageSize = 10,string searchQuery = null, string type = null, DateTime? _date_from = null, DateTime? _date_to = null,
            int activeUser = 0, string _location = null,
            string _departments = null, string _users = null, string _user_status = null, string status = null);
        /// <summary>
        /// Takes no arguments.
        /// </summary>
        PvtPstDTO GetPVTPST();


        /// <summary>
        /// Unlike the other report methods, the user filter is a single int, UserId, and the tenant
        /// is passed as company_key.
        /// </summary>
        Task<IEnumerable<TimeOffReportDTO>> GetReport(int company_key, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo,int UserId);


        /// <summary>
        /// Returns a bool; both notify-to strings are optional and default to null.
        /// </summary>
        bool SendTimeOffNotificationsOnApproval(int requestId, string notifyTo = null, string notifyToUsers = null);

    }
}
