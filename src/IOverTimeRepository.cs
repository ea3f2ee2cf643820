/*
 * Declares overtime request listings plus two attendance adjustments over a date range. Its method
 * names and shapes match the flex-time contract, but the listings return object sequences instead
 * of a single object.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using WebApi.DataAccess;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IOverTimeRepository
    {
        /// <summary>
        /// Start and end dates are nullable, and paging defaults to page 1 with 10 rows.
        /// </summary>
        IEnumerable<Object> Get(string status, int pageNo = 1, int pageSize = 10, string searchQuery = null, DateTime? startDate = null, DateTime? endDate = null);
        IEnumerable<Object> ShowPendingRequestToUpperLevelManagement(int pageNo = 1, int pageSize = 10, string searchQuery = null, string type = null, DateTime? _date_from = null, DateTime? _date_to = null,
            int activeUser = 0, string _location = null,
            string _departments = null, string _users = null, string _user_status = null, string status = null);


        /// <summary>
        /// Subtract Attendance time from OverTime Requests
        /// </summary>
        string SubtractOverTimefromAttandance(DateTime _date_from, DateTime _date_to, string user_id, double? limit = null);
        /// <summary>
        /// The daily limit is required here; in the subtraction method above the limit parameter is
        /// a nullable double that defaults to null.
        /// </summary>
        string AddTimeToAttendanceIfLess(DateTime _date_from, DateTime _date_to, string user_id, double dailyLimit);

    }
}
