/*
 * Serves overtime requests for the active user and runs attendance adjustments. Get builds an
 * Entity Framework query over Over_Time_Requests, limited to the active user's rows with the given
 * status. The other three methods pass Dapper parameters to stored procedures through ISP_Call.
 * The two attendance methods report their outcome as a string: "true" on success, or the
 * exception's message when the procedure call throws.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models;
using WebApi.Models.DataModels;
using WebApi.Models.DataModels.TimeRequests;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.ViewModels;

namespace WebApi.DataAccess.Data.Repository
{
    public class OverTimeRepository : IOverTimeRepository
    {
        private readonly ApplicationDbContext _context;
        private ActiveUser _activeUser;
        private ISP_Call _spCall;

        public OverTimeRepository(ApplicationDbContext context, ActiveUser activeUser, ISP_Call spCall)
        {
            _context = context;
            _activeUser = activeUser;
            _spCall = spCall;
        }

        public IEnumerable<object> Get(string status, int pageNo = 1, int pageSize = 10, 
            string searchQuery = null, DateTime? startDate = null, DateTime? endDate = null)
        {
            // Converts a 1-based page number to a row offset: pageNo 3 with pageSize 10 skips 20
            // rows and yields rows 21 to 30.
            int skip = pageSize * (pageNo - 1);
            // Projecting to an anonymous type is why the method returns IEnumerable<object>, and
            // nothing runs against the database until ToList.
            var OT = _context.Over_Time_Requests
                 .Where(s => s.user_id == _activeUser.UserId && s.status == status)
                 .OrderBy(s => s.id)
                 .Select(s => new { s.id, s.status, s.minutes, s.date, s.reason});

            // The range applies only when both ends are given, so a lone startDate or endDate is
            // ignored. Both bounds are inclusive.
            if (startDate.HasValue && endDate.HasValue )
            {
                OT = OT.Where(x => x.date >= startDate && x.date <= endDate);
            }

            // A search keeps the requests whose reason contains searchQuery.
            if (searchQuery != null)

            {
                // The reason filter is placed before Skip and Take, so paging counts only matching
                // rows.
                OT = OT.Where(x => x.reason.Contains(searchQuery)).Skip(skip).Take(pageSize);
            }
            else
            {
                OT = OT.Skip(skip).Take(pageSize);
            }
            // Pages follow the order by id set before Skip and Take.
            return OT.ToList();

        }



        /// <summary>
        /// The acting user id comes from the activeUser argument, which defaults to 0, while the
        /// tenant id is read from the injected user's company_key.
        /// </summary>
        public IEnumerable<object> ShowPendingRequestToUpperLevelManagement(
            int pageNo = 1,
            int pageSize = 10,
            string searchQuery = null,
            string type = null,
            DateTime? _date_from = null,
            DateTime? _date_to = null,
            int activeUser = 0,
            string _location = null,
            string _departments = null,
            string _users = null,
            string _user_status = null,
            string status = null)
        {
            DynamicParameters parameters = new DynamicParameters();
            parameters.Add("activeUserID", activeUser);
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

            // The rows are copied into a list before returning, so the caller receives a fully
            // read result.
            var data = _spCall.ReturnList<OverTime_PendingAtManagement_Data>(SPName.Get_OverTime_PendingRequestAtManagement, parameters);
            return data.ToList();
        }


        public string SubtractOverTimefromAttandance(DateTime _date_from, DateTime _date_to, string user_id, double? limit = null)
        {
            try


            {
                DynamicParameters parameters = new DynamicParameters();

                parameters.Add("dateFrom", _date_from);
                parameters.Add("dateTo", _date_to);
                parameters.Add("userId", user_id);
                // When limit is null, a null dailyLimit is sent to the procedure.
                parameters.Add("dailyLimit", limit);


                _spCall.ExecuteWithoutReturn(SPName.SetUserAttandance, parameters);
                // Because failures come back as a message instead of an exception, callers must
                // compare the result with "true" to detect success.
                return "true";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }


        /// <summary>
        /// Follows the same string-result convention as SubtractOverTimefromAttandance, but here
        /// dailyLimit is required and cannot be null.
        /// </summary>
        public string AddTimeToAttendanceIfLess(DateTime _date_from, DateTime _date_to, string user_id,double dailyLimit)
        {
            try


            {
                DynamicParameters parameters = new DynamicParameters();

                parameters.Add("userId", user_id);
                parameters.Add("dateFrom", _date_from);
                parameters.Add("dateTo", _date_to);
                parameters.Add("dailyLimit", dailyLimit);


                _spCall.ExecuteWithoutReturn(SPName.FixUserAttendanceIfLess, parameters);
                return "true";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

    }
}
