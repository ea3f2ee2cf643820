/*
 * Reads and creates user notifications by passing Dapper parameter sets to stored procedures
 * through the injected ISP_Call, and both calls are scoped to the injected active user's UserId.
 * GetUserNotifications returns the procedure's rows as Get_Notifications_DTO. AddUsersNotification
 * sends targeting filters and message fields and reports the outcome as a bool.
 */
using Dapper;
using System;
using System.Collections.Generic;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models;
using WebApi.Models.DataModels;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.ViewModels;

namespace WebApi.DataAccess.Data.Repository
{
    public class NotificationRepository : INotificationRepository
    {
        private readonly ApplicationDbContext _context;
        private ActiveUser _activeUser;
        private ISP_Call _sp_Call;

        public NotificationRepository(ApplicationDbContext context, ActiveUser activeUser, ISP_Call sp_Call)
        {
            _context = context;
            _activeUser = activeUser;
            _sp_Call = sp_Call;

        }

        /// <summary>
        /// Paging, read state and the date range go to the procedure unchanged, and this method
        /// applies none of them itself. The defaults ask for page 1 of 30 rows with every other
        /// filter null.
        /// </summary>
        public IEnumerable<Get_Notifications_DTO> GetUserNotifications(int pageNo = 1, int pageSize = 30, string readUnread = null, DateTime? _date_from = null, DateTime? _date_to = null)
        {
            DynamicParameters parameters = new DynamicParameters();
            parameters.Add("activeUserId", _activeUser.UserId);
            parameters.Add("pageNo", pageNo);
            parameters.Add("pageSize", pageSize);
            parameters.Add("readUnread", readUnread);
            parameters.Add("dateFrom", _date_from);
            parameters.Add("dateTo", _date_to);

            return _sp_Call.ReturnList<Get_Notifications_DTO>(SPName.GetUserNotifications, parameters);
        }

        public bool AddUsersNotification(string _location, string _departments, string _users, string _user_status, DateTime? date, string type, string subject, string description, bool isManual = true)
        {
            try
            {
                DynamicParameters parameters = new DynamicParameters();

                parameters.Add("activeUser", _activeUser.UserId);
                // Location, department and user selections arrive as single strings and are passed
                // through without parsing.
                parameters.Add("locationIds", _location);
                parameters.Add("departmentIds", _departments);
                parameters.Add("userIds", _users);
                parameters.Add("userStatus", _user_status);
                parameters.Add("sendDate", date);
                parameters.Add("is_manual", isManual);
                parameters.Add("type", type);
                parameters.Add("subject", subject);
                parameters.Add("description", description);

                // The returned list of ints is discarded, so success depends only on whether the
                // call throws.
                _sp_Call.ReturnList<int>(SPName.AddUsersNotification, parameters);

                return true;
            }
            catch (Exception)
            {

                // Any exception is swallowed and reported as false, so callers get no error
                // detail.
                return false;
            }

        }

    }
}
