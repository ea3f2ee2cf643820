/*
 * Fetches payroll listings, payroll history, per-user payroll data and holidays. Each method maps
 * its filter arguments to Dapper parameters and reads typed rows from a stored procedure through
 * ISP_Call. Several methods take the acting user id as an argument, and where a tenant id is sent
 * it comes from the injected ActiveUser's company_key. Every method except GetUserHolidays catches
 * any exception and returns null, so callers must treat null as failure and an empty list as no
 * rows. GetUserHolidays lets exceptions propagate to the caller.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models;
using WebApi.Models.DataModels;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.ViewModels;

namespace WebApi.DataAccess.Data.Repository
{
    public class PayrollRepository: IPayrollRepository
    {
        private readonly ApplicationDbContext _context;
        private ISP_Call _sp_Call;
        private ActiveUser _activeUser;

        public PayrollRepository(ApplicationDbContext context, ISP_Call sp_Call,ActiveUser activeUser)
        {
            _context = context;
            _sp_Call = sp_Call;
            _activeUser = activeUser;
        }

        /// <summary>
        /// The filters and the dateFrom and dateTo values are all passed on as strings without
        /// parsing, so any format they need is left to the procedure.
        /// </summary>
        public List<Payroll_Listing> Get(int activeUser, 
            string locationIds = null, string departmentIds = null, string userIds = null, 
            string payrollPeriods = null, string payrollTypes = null, string _user_status = null,
            string dateFrom = null, string dateTo = null)
        {
            try
            {
                DynamicParameters parameters = new DynamicParameters();

                parameters.Add("activeUserID", activeUser);
                parameters.Add("locationIds", locationIds);
                parameters.Add("departmentIds", departmentIds);
                parameters.Add("userId", userIds);
                // Unlike GetPayroll and GetHistory, this call also sends a tenant id, taken from
                // the injected user's company key.
                parameters.Add("tenantId", _activeUser.company_key);
                parameters.Add("payrollPeriods", payrollPeriods);
                parameters.Add("payrollTypes", payrollTypes);
                parameters.Add("userStatus", _user_status);
                parameters.Add("dateFrom", dateFrom);
                parameters.Add("dateTo", dateTo);

                var data = _sp_Call.ReturnList<Payroll_Listing>(SPName.GetPayrollInfoTemp, parameters);
                // ToList runs inside the try, so a failure while reading the rows also ends in the
                // null return.
                return data.ToList();

            }
            catch (Exception)
            {
            }
            // This line is reached only after an exception has been swallowed, because a
            // successful call returns from inside the try.
            return null;
        }
        /// <summary>
        /// Sends the pay period, start_date and end_date, the user filters and a user type, but no
        /// tenant id.
        /// </summary>
        public List<Get_Payroll_Listing_Temp> GetPayroll(int activeUser,
            string locationIds = null, 
            string departmentIds = null,
            string userIds = null,
            string payrollPeriods = null, 
            string payrollTypes = null,
            string _user_status = null,
            string dateFrom = null,
            string dateTo = null,
            string _user_type = null)
        {
            try
            {
                DynamicParameters parameters = new DynamicParameters();

                parameters.Add("activeUserID", activeUser);
                parameters.Add("payPeriod", payrollPeriods);
                parameters.Add("start_date", dateFrom);
                parameters.Add("end_date", dateTo);
                parameters.Add("locationIds", locationIds);
                parameters.Add("departmentIds", departmentIds);
                parameters.Add("userIds", userIds);
                parameters.Add("userStatus", _user_status);
                parameters.Add("userType", _user_type);

                var data = _sp_Call.ReturnList<Get_Payroll_Listing_Temp>(SPName.GetPayroll, parameters);
                return data.ToList();

            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Uses the same parameter layout as GetPayroll but calls the history procedure, with
        /// startDate and endDate mapped to start_date and end_date.
        /// </summary>
        public List<Get_Payroll_History> GetHistory(int activeUser,
            string locationIds = null,
            string departmentIds = null,
            string userIds = null,
            string payrollPeriods = null,
            string payrollTypes = null,
            string _user_status = null,
            string startDate = null,
            string endDate = null,
            string _user_type = null)
        {
            try
            {
                DynamicParameters parameters = new DynamicParameters();

                parameters.Add("activeUserID", activeUser);
                parameters.Add("payPeriod", payrollPeriods);
                parameters.Add("start_date", startDate);
                parameters.Add("end_date", endDate);
                parameters.Add("locationIds", locationIds);
                parameters.Add("departmentIds", departmentIds);
                parameters.Add("userIds", userIds);
                parameters.Add("userStatus", _user_status);
                parameters.Add("userType", _user_type);

                var data = _sp_Call.ReturnList<Get_Payroll_History>(SPName.GetPayrollHistory, parameters);
                return data.ToList();

            }
            catch (Exception)
            {
            }
            return null;
        }


        /// <summary>
        /// activeUser is sent as userId and the tenant comes from the injected user. There is no
        /// try block, so procedure errors reach the caller instead of becoming null.
        /// </summary>
        public List<CalendarEvent_DTO> GetUserHolidays(int activeUser, 
            DateTime startDate, DateTime endDate)
        {
            DynamicParameters parameters = new DynamicParameters();

            parameters.Add("userId", activeUser);
            parameters.Add("tenantId", _activeUser.company_key);
            parameters.Add("dateFrom", startDate);
            parameters.Add("dateTo", endDate);

            var data = _sp_Call.ReturnList<CalendarEvent_DTO>(SPName.Get_Holidays, parameters);
            return data.ToList();
        }

        /// <summary>
        /// The users to look up come from the arguments, while AciveUserId and tenantId always come
        /// from the injected user.
        /// </summary>
        public List<User_PayRoll_Data> GetUserPayRollData(string _location = null, string _departments = null, 
            string _users = null,
            string _user_status = null)
        {
            try
            {
                DynamicParameters parameters = new DynamicParameters();

                parameters.Add("userId", _users);
                parameters.Add("AciveUserId", _activeUser.UserId);
                parameters.Add("departmentIds", _departments);
                parameters.Add("locationIds", _location);
                parameters.Add("userStatus", _user_status);
                parameters.Add("userStatus", _user_status);
                parameters.Add("tenantId", _activeUser.company_key);
                // pageNo and pageSize are fixed at 0 and 1 rather than taken from arguments.
                parameters.Add("pageNo", 0);
                parameters.Add("pageSize", 1);


                var data = _sp_Call.ReturnList<User_PayRoll_Data>(SPName.GetPayRollData, parameters);
                return data.ToList();
            }
            catch (Exception)
            {
            }
            // Here null means an exception was caught, as in the other catching methods.
            return null;
        }


    }
}
