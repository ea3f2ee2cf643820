/*
 * Declares flex-time request listings and two methods that adjust attendance over a date range for
 * a user given as a string id. Both listings return a bare object.
 */
using Dapper;
using System;
using System.Data.Common;
using System.Linq;
using WebApi.Models;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IFlexTimeRepository
    {
        /// <summary>
        /// Paging defaults to page 1 with 10 rows, and both date bounds are nullable.
        /// </summary>
        object Get(string status, int pageNo = 1, int pageSize = 10, string searchQuery = null, DateTime? _date_from = null, DateTime? _date_to = null);
        object ShowPendingRequestToUpperLevelManagement(int pageNo = 1, int pageSize = 10, string searchQuery = null, DateTime? _date_from = null, DateTime? _date_to = null,
            int activeUser = 0, string _location = null, string _departments = null, string _users = null, string _user_status = null, string status = null);

        /// <summary>
        /// Subtract Attendance time from Flex Time Requests
        /// </summary>
        string SubtractOverTimefromAttandance(DateTime _date_from, DateTime _date_to, string user_id, double? dailyLimit = null);
        /// <summary>
        /// The daily limit is required here, whereas the subtraction method above takes it as an
        /// optional nullable value.
        /// </summary>
        string AddTimeToAttendanceIfLess(DateTime _date_from, DateTime _date_to, string user_id, double dailyLimit);

    }
}
