/*
 * Declares payroll queries that each return a concrete List: listings, payroll rows, history,
 * holidays in a date range, and per-user payroll data. Most take an active user id followed by
 * optional string filters.
 */
using System;
using System.Collections.Generic;
using WebApi.Models.DataModels;
using WebApi.Models.ViewModels;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IPayrollRepository
    {
        /// <summary>
        /// Only activeUser is required; every filter, including the date range, is a string that
        /// defaults to null.
        /// </summary>
        List<Payroll_Listing> Get(int activeUser,string locationIds = null, string departmentIds = null, string userIds = null, string payrollPeriods = null, string payrollTypes = null, string _user_status = null, string dateFrom = null, string dateTo = null);
        /// <summary>
        /// Same parameters as Get, plus a trailing user type filter.
        /// </summary>
        List<Get_Payroll_Listing_Temp> GetPayroll(int activeUser, string locationIds = null, string departmentIds = null, string userIds = null, string payrollPeriods = null, string payrollTypes = null, string _user_status = null, string dateFrom = null, string dateTo = null, string _user_type = null);
        /// <summary>
        /// The range is named startDate and endDate here, but is still passed as strings that
        /// default to null.
        /// </summary>
        List<Get_Payroll_History> GetHistory(int activeUser, string locationIds = null, string departmentIds = null, string userIds = null, string payrollPeriods = null, string payrollTypes = null, string _user_status = null, string startDate = null, string endDate = null, string _user_type = null);
        /// <summary>
        /// Unlike the other payroll methods, the range is given as required DateTime values.
        /// </summary>
        List<CalendarEvent_DTO> GetUserHolidays(int activeUser, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Takes no active user id, only the four optional filters.
        /// </summary>
        List<User_PayRoll_Data> GetUserPayRollData(string _location = null, string _departments = null, string _users = null, string _user_status = null);

    }
}
