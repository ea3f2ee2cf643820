/*
 * Reads a user's flex-time requests and a manager view of pending ones, and runs stored procedures
 * that adjust attendance against a daily limit. Get is an Entity Framework query scoped by the
 * injected ActiveUser. The manager view and the two attendance methods build Dapper parameters and
 * hand them to ISP_Call. The attendance methods return the string "true" on success and the caught
 * exception's message on failure, so callers must compare the returned text instead of catching
 * exceptions.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using System;
using System.Data;
using System.Linq;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models;
using WebApi.Models.DataModels;
using WebApi.Models.DataModels.TimeRequests;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.ViewModels;

namespace WebApi.DataAccess.Data.Repository
{
    public class FlexTimeRepository : IFlexTimeRepository
    {
        private readonly ApplicationDbContext _context;
        private ISP_Call _sp_Call;
        /// <summary>
        /// Holds the current user for the request: Get filters by its UserId, and the manager view
        /// sends its company_key as tenantId.
        /// </summary>
        private ActiveUser _activeUser;
        public FlexTimeRepository(ApplicationDbContext context, ActiveUser activeUser, ISP_Call sp_Call)
        {
            _context = context;
            _activeUser = activeUser;
            _sp_Call = sp_Call;
        }

        /// <summary>
        /// Returns only the active user's requests that have the given status, and each one carries
        /// its makeup compensation rows from a correlated subquery. Paging skips pageSize * (pageNo
        /// - 1) rows, so pageNo 3 with pageSize 10 skips 20 rows and returns up to the next 10.
        /// </summary>
        public object Get(string status, int pageNo = 1, int pageSize = 10, string searchQuery = null, DateTime? _date_from = null, DateTime? _date_to = null)
        {

            int records = pageSize * (pageNo - 1);
            var request = _context.Flex_Time_Requests.Where(s => s.user_id == _activeUser.UserId && s.status == status)
          .OrderByDescending(s => s.id)
          .Select(s => new
          {
              s.id,
              s.type,
              s.minutes,
              s.date,
              s.status,
              s.reason,
              makeup_compensation = _context.Flex_Time_Request_Makeup_Compensations.Where(w => w.flex_time_request_id == s.id)
                                   .Select(mc => new { mc.date, mc.compensations_type, mc.minutes, mc.id }).ToList()
          });


            // The range filter runs only when a start date is given; a null end date leaves the
            // range open.
            if (_date_from != null)
            {
                request = request.Where(e => e.date >= _date_from && (_date_to == null || e.date <= _date_to));
            }




            // A search keeps the requests whose reason contains searchQuery.
            if (searchQuery != null)
            {
                // The search filter comes before Skip and Take, so pages count only the matching
                // requests.
                request = request.Where(e => e.reason.Contains(searchQuery)).Skip(records).Take(pageSize);
            }
            else
            {
                request = request.Skip(records).Take(pageSize);
            }

            // The database orders by id, newest first, before paging; the page keeps that order.
            return request.ToList();

        }

        /// <summary>
        /// Passes the filters to a stored procedure and returns its rows as
        /// FlexTime_PendingAtManagement_Data. The activeUser argument, not the injected user,
        /// supplies activeUserID, while the tenant comes from the injected user's company_key.
        /// </summary>
        public object ShowPendingRequestToUpperLevelManagement(int pageNo = 1, int pageSize = 10, string searchQuery = null,
            DateTime? _date_from = null, DateTime? _date_to = null, int activeUser = 0,
            string _location = null, string _departments = null,
            string _users = null, string _user_status = null, string status = null)
        {

            DynamicParameters parameter = new DynamicParameters();

            parameter.Add("activeUserID", activeUser);
            parameter.Add("locationIds", _location);
            parameter.Add("departmentIds", _departments);
            parameter.Add("userId", _users);
            parameter.Add("pageNo", pageNo);
            parameter.Add("pageSize", pageSize);
            parameter.Add("tenantId", _activeUser.company_key);
            parameter.Add("userStatuses", _user_status);
            parameter.Add("requestStatuses", status);
            parameter.Add("requestType", status);
            parameter.Add("dateFrom", _date_from);
            parameter.Add("dateTo", _date_to);
            return _sp_Call.ReturnList<FlexTime_PendingAtManagement_Data>(SPName.Get_Flex_PendingRequestToManagement, parameter);


        }

        /// <summary>
        /// Runs SetUserAttandance over the date range for one user and returns nothing from the
        /// procedure itself. A null dailyLimit is still added as a parameter and reaches the
        /// procedure as a database null.
        /// </summary>
        public string SubtractOverTimefromAttandance(DateTime _date_from, DateTime _date_to, string user_id, double? dailyLimit = null)
        {
            try
            {
                DynamicParameters parameter = new DynamicParameters();
                parameter.Add("dateFrom", _date_from);
                parameter.Add("dateTo", _date_to);
                parameter.Add("userId", user_id);
                parameter.Add("dailyLimit", dailyLimit);
                _sp_Call.ExecuteWithoutReturn(SPName.SetUserAttandance, parameter);
                return "true";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }



        /// <summary>
        /// Uses the same pattern as SubtractOverTimefromAttandance but calls
        /// FixUserAttendanceIfLess, and here a dailyLimit value is required.
        /// </summary>
        public string AddTimeToAttendanceIfLess(DateTime _date_from, DateTime _date_to, string user_id, double dailyLimit)
        {
            try
            {
                DynamicParameters parameter = new DynamicParameters();
                parameter.Add("userId", user_id);
                parameter.Add("dateFrom", _date_from);
                parameter.Add("dateTo", _date_to);
                parameter.Add("dailyLimit", dailyLimit);
                _sp_Call.ExecuteWithoutReturn(SPName.FixUserAttendanceIfLess, parameter);
                return "true";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
