/*
 * Reads evaluation requests from the database, either through LINQ over the Entity Framework
 * context or through stored procedures. The LINQ methods filter by the injected active user and
 * apply an optional inclusive date range. They then skip and take one page and materialize it with
 * ToList. The report methods run stored procedures through Dapper on the context's own connection
 * and sort the returned rows by user name in memory. The other procedure reads go through the
 * injected stored-procedure caller, and most methods are scoped by the shared active user.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models.DataModels;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.ViewModels.ImmediateEvaluation;

namespace WebApi.DataAccess.Data.Repository
{

    public class EvaluationRepository : IEvaluationRepository
    {
        private readonly ApplicationDbContext _context;
        /// <summary>
        /// The current user, whose UserId restricts the LINQ queries and is sent as currentUser to
        /// GetReport and GetImmediateEvalUsers, and whose company_key is the tenant for
        /// immediate-evaluation users.
        /// </summary>
        private ActiveUser _activeUser;
        /// <summary>
        /// Runs named stored procedures with Dapper parameters and returns typed lists, for the
        /// reads that do not call Dapper directly here.
        /// </summary>
        private ISP_Call _sp_Call;
        public EvaluationRepository(
            ApplicationDbContext context,
            ActiveUser activeUser,
            ISP_Call sp_Call
            )
        {
            _context = context;
            _activeUser = activeUser;
            _sp_Call = sp_Call;
        }

        public IEnumerable<object> Get(
            string status,
            int pageNo = 1,
            int pageSize = 10,
            string searchQuery = null,
            DateTime? startDate = null,
            DateTime? endDate = null
        )
        {
            // pageNo is 1-based, so pageNo 3 with pageSize 10 skips 20 rows and returns rows 21 to
            // 30.
            int ignoreRows = pageSize * (pageNo - 1);
            // Keeps only the active user's requests whose status exactly equals the given one,
            // projected to id, status and evaluation date. The query is deferred until ToList.
            var query = from s in _context.Evaluation_Requests
                        where s.user_id == _activeUser.UserId && s.status == status
                        orderby s.id
                        select new
                        {
                            s.id,
                            s.status,
                            s.evaluation_date
                        };
            // The range applies only when both bounds are given and includes both ends, so a
            // single bound on its own is ignored.
            if (startDate.HasValue && endDate.HasValue)
            {
                query = query.Where(x => x.evaluation_date >= startDate && x.evaluation_date <= endDate);
            }

            if (searchQuery != null)
            {
                // Pages follow the order by id set in the query.
                query = query.Skip(ignoreRows).Take(pageSize);
            }
            else
            {
                query = query.Skip(ignoreRows).Take(pageSize);
            }

            // ToList runs the SQL once, so the caller gets a materialized page rather than a live
            // query.
            return query.ToList();
        }

        public IEnumerable<object> ShowPendingEvaluationRequestToUpperLevelManagement(int pageNo = 1, int pageSize = 10, string searchQuery = null, DateTime? _date_from = null, DateTime? _date_to = null)
        {
            int ignoreRows = pageSize * (pageNo - 1);
            // Yields one row per pending approval assigned to the active user on a Pending
            // request, so a request appears once for each such approval row.
            var temp = (from er in _context.Evaluation_Requests
                        join approval in _context.Evaluation_Request_Approvals on er.id equals approval.evaluation_request_id
                        where er.status == "Pending" && approval.user_id == _activeUser.UserId && approval.is_pending == true
                        select new
                        {
                            er = er,
                            approval = approval
                        })
                                          .Join(_context.Users
                                                ,etr => etr.er.user_id
                                                ,u => u.user_id
                                                , (etr, u) => new { etr, u })
                                                .Where(a => a.u.status == 1 /* active user */)
                                          .Select(s => new
                                          {
                                              evaluation_request_id = s.etr.er.id,
                                              evaluation_request_approval_id = s.etr.approval.id,
                                              user_id = s.etr.er.user_id,
                                              user_email = s.u.user_email,
                                              user_name = s.u.user_name,
                                              position = s.u.user_position,
                                              date = s.etr.er.evaluation_date,
                                              type = s.etr.er.type
                                          });

            // Filters on the request's evaluation date, inclusive at both ends, and only when both
            // bounds are supplied.
            if (_date_from.HasValue && _date_to.HasValue)
            {
                temp = temp.Where(x => x.date >= _date_from && x.date <= _date_to);
            }

            // Pages are cut from rows ordered by name, then by approval, and keep that order; a
            // search keeps the requesters whose name contains searchQuery.
            temp = temp.OrderBy(x => x.user_name).ThenBy(x => x.evaluation_request_approval_id);
            if (searchQuery != null)
            {
                temp = temp.Where(x => x.user_name.Contains(searchQuery)).Skip(ignoreRows).Take(pageSize);
            }
            else
            {
                temp = temp.Skip(ignoreRows).Take(pageSize);
            }

            return temp.ToList();
        }


        public async Task<IEnumerable<EvaluationRequestReport_DTO>> GetReport(
            int tenantId,
            int pageNo,
            int pageSize,
            string locationIds,
            string departmentIds,
            string userStatuses,
            string requestStatuses,
            string requestType,
            string dateFrom,
            string dateTo,
            string _userIds
            )
        {
            // Dapper uses the context's connection, opening it for the call if it is closed and
            // closing it again afterwards.
            var connection = _context.Database.GetDbConnection();

            string sp = SPName.GetEvaluationRequests;

            // Property names become the procedure's parameter names. The location, department,
            // status, type, date and user filters travel as strings that the procedure interprets.
            // tenantId comes from the caller, while currentUser comes from the active user.
            var param = new
            {
                tenantId = tenantId,
                currentUser = _activeUser.UserId,
                pageNo = pageNo,
                pageSize = pageSize,
                locationIds = locationIds,
                departmentIds = departmentIds,
                userStatuses = userStatuses,
                requestStatuses = requestStatuses,
                requestType = requestType,
                dateFrom = dateFrom,
                dateTo = dateTo,
                userIds = _userIds
            };

            var result = await connection.QueryAsync<EvaluationRequestReport_DTO>(sp, param, commandType: System.Data.CommandType.StoredProcedure);

            if(result != null)
            {
                // The sort happens in memory after the procedure returns its page, so it orders
                // rows within that page only. OrderBy is deferred, so each enumeration of the
                // result sorts again.
                result = result.OrderBy(x => x.user_name);
            }
            return result;
        }

        public IEnumerable<ImmediateEvaluationUser> GetImmediateEvalUsers(int permissionId, string _user_status, int pageNo = 1, int pageSize = 10, string _location = null, string _departments = null, string _users = null)
        {
            DynamicParameters _param = new DynamicParameters();
            _param.Add("currentUser", _activeUser.UserId);
            // Here the tenant is the active user's company_key, not a caller argument as in
            // GetReport.
            _param.Add("tenantId", _activeUser.company_key);
            _param.Add("pageNo", pageNo);
            _param.Add("pageSize", pageSize);
            _param.Add("userStatuses", _user_status);
            _param.Add("locationIds", _location);
            _param.Add("departmentIds", _departments);
            _param.Add("userIds", _users);
            _param.Add("permissionId", permissionId);
            // Filters left at null are still added, and they are sent to the procedure as null
            // parameter values.
            return _sp_Call.ReturnList<ImmediateEvaluationUser>(SPName.GetUserforImmediateEvaluation, _param);
        }

        public IEnumerable<GetUsersListToProcessEvaluations_DTO> GetUsersToGenerateEvaluations()
        {
            // Takes no parameters and no active-user scoping, so the procedure alone decides which
            // users are returned for evaluation generation.
            return _sp_Call.ReturnList<GetUsersListToProcessEvaluations_DTO>(SPName.GetUsersToGenerateEvaluations, null);
        }

        public async Task<IEnumerable<EvaluationRequestReport_DTO>> GetEvaluationResult(int tenantId, int activeUserID, string _userId)
        {
            try
            {
                var connection = _context.Database.GetDbConnection();
                string sp = SPName.GetEvaluationResult;
                // The acting user comes from activeUserID rather than the injected active user, so
                // the caller decides whose view of the results is queried.
                var param = new
                {
                    tenantId = tenantId,
                    currentUser = activeUserID,
                    userIds = _userId
                };
                var result = await connection.QueryAsync<EvaluationRequestReport_DTO>(sp, param, commandType: System.Data.CommandType.StoredProcedure);
                if (result != null)
                {
                    // Uses the same in-memory, deferred ordering by user name as GetReport,
                    // applied to whatever rows the procedure returned.
                    result = result.OrderBy(x => x.user_name);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
