/*
 * Reads and reports time-off requests and leave balances, and triggers approval notifications. Get
 * and GetPVTPST query the ApplicationDbContext with LINQ for the signed-in ActiveUser. The report,
 * the pending-request list and the notifications go through ISP_Call stored procedures with values
 * the caller supplies. GetReport is async in signature, but all its work runs synchronously before
 * the task is returned.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.ViewModels.TimeRequest;

namespace WebApi.DataAccess.Data.Repository
{
    public class TimeOffTRepository : ITimeOffTRepository
    {

        #region Ctor Dependency Injection
        private readonly ApplicationDbContext _context;
        private ActiveUser _activeUser;
        private ISP_Call _spCall;
        public TimeOffTRepository(ApplicationDbContext context, ActiveUser activeUser, ISP_Call spCall)
        {
            _context = context;
            _activeUser = activeUser;
            _spCall = spCall;
        }
        #endregion
        
        /// <summary>
        /// Returns one page of the active user's requests with the given status. The date range
        /// applies only when both ends are given, and keeps requests lying wholly inside it.
        /// </summary>
        public IEnumerable<TimeOffGetDTO> Get(string status, int pageNo = 1, int pageSize = 10, string searchQuery = null, DateTime? startDate = null, DateTime? endDate = null)
        {
            // This counts the rows to skip before the page: pageNo 3 with pageSize 10 skips 20 and
            // returns rows 21 to 30.
            int skip = pageSize * (pageNo - 1);
            var requests = _context.Time_Off_Requests.Where(s => s.user_id == _activeUser.UserId && s.status == status);
            if (startDate.HasValue && endDate.HasValue)
            {
                requests = requests.Where(x => x.start_date >= startDate && x.end_date <= endDate);
            }

            // Ordering by id keeps pages stable between calls, and the projection reads and
            // returns only the listed columns.
            return requests.OrderBy(s => s.id).Skip(skip).Take(pageSize).Select(s => new TimeOffGetDTO
            {
                id = s.id,
                type = s.type,
                start_date = s.start_date,
                end_date = s.end_date,
                status = s.status
            }).ToList();
        }

        public PvtPstDTO GetPVTPST()
        {
            // Pairs the user's schedule row with their user row: available balances come from the
            // user, and taken days and carry-over come from the schedule. It returns null if the
            // user has no schedule, and if there are several, which one comes first is not fixed
            // because nothing orders them.
            return _context.Schedules.Where(s => s.user_id == _activeUser.UserId).Join(_context.Users, s => s.user_id, u => u.user_id, (s, u) => new PvtPstDTO
            {
                pvt_available = u.user_paid_leave_balance,
                pst_available = u.user_sick_leave_balance,
                pvt_taken = s.schedule_paid_offdays_taken,
                pst_taken = s.schedule_sick_offdays_taken,
                pst_carry_over = s.pst_cf_balance,
                pvt_carry_over = s.pvt_cf_balance
            }).FirstOrDefault();
        }

        public async Task<IEnumerable<TimeOffReportDTO>> GetReport(int company_key, int pageNo, int pageSize, string locationIds, string departmentIds, string userStatuses, string requestStatuses, string requestType, string dateFrom, string dateTo,
            int UserId)
        {
            var param = new DynamicParameters();
            param.Add("tenantId", company_key);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            param.Add("locationIds", locationIds);
            param.Add("departmentIds", departmentIds);
            param.Add("userStatuses", userStatuses);
            param.Add("requestStatuses", requestStatuses);
            param.Add("requestType", requestType);
            param.Add("dateFrom", dateFrom);
            param.Add("dateTo", dateTo);
            param.Add("currentUser", UserId);
            // Filtering, paging and tenant scoping all happen in the procedure, and currentUser is
            // the id the caller passes in, not the injected ActiveUser.
            IEnumerable<TimeOffReportDTO> lstRequest = _spCall.ReturnList<TimeOffReportDTO>(SPName.GetTimeOffRequests, param);
            // Count() walks the results once, and an empty result gives null rather than an empty
            // sequence, so callers must check for null.
            if (lstRequest.Count() == 0)
            {
                return null;
            }
            // The sort by user_name is deferred and runs each time the caller enumerates the
            // returned sequence.
            lstRequest = lstRequest.OrderBy(x => x.user_name);

            return lstRequest;
        }

        public IEnumerable<TimeOffGetDTO> ShowPendingRequestToUpperLevelManagement(int pageNo = 1, int pageSize = 10, string searchQuery = null, string type = null,
            DateTime? _date_from = null,
            DateTime? _date_to = null,
            int activeUser = 0, string _location = null,
            string _departments = null, string _users = null, string _user_status = null, string status = null)
        {
            var param = new DynamicParameters();
            // The user id comes from the activeUser argument, 0 by default, while the tenant comes
            // from the injected ActiveUser, so the two can differ.
            param.Add("activeUserID", activeUser);
            param.Add("locationIds", _location);
            param.Add("departmentIds", _departments);
            param.Add("userId", _users);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            param.Add("tenantId", _activeUser.company_key);
            param.Add("userStatuses", _user_status);
            param.Add("requestStatuses", status);
            // requestType always goes to the procedure as null.
            param.Add("requestType", null);
            param.Add("dateFrom", _date_from);
            param.Add("dateTo", _date_to);

            IEnumerable<TimeOffGetDTO> lstRequest = _spCall.ReturnList<TimeOffGetDTO>(SPName.Get_TimeOff_PendingRequestToManagement, param);

            return lstRequest.ToList();
        }


        /// <summary>
        /// Any exception from the procedure call is caught and reported only as false, so the
        /// caller learns that the notification step failed but not why.
        /// </summary>
        public bool SendTimeOffNotificationsOnApproval(int requestId, string notifyTo = null, string notifyToUsers = null)
        {
            try
            {
                var param = new DynamicParameters();
                param.Add("requestId", requestId);
                param.Add("notifyTo", notifyTo);
                param.Add("notifyToUsers", notifyToUsers);
                _spCall.ExecuteWithoutReturn(SPName.SendTimeOffNotificationsOnApproval, param);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
