/*
 * Declares reading a user's notifications page by page and creating notifications for users chosen
 * by location, department, user and status filters.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data.Common;
using WebApi.DataAccess;
using WebApi.Models;
using WebApi.Models.DataModels;

namespace WebApi.DataAccess.Data.Repository
{
    public interface INotificationRepository
    {
        /// <summary>
        /// The default page size is 30 rather than the 10 used by most listings here, and
        /// readUnread defaults to null.
        /// </summary>
        IEnumerable<Get_Notifications_DTO> GetUserNotifications(int pageNo = 1, int pageSize = 30, string readUnread = null, DateTime? _date_from = null, DateTime? _date_to = null);
        /// <summary>
        /// Returns a bool result; isManual defaults to true, and the date is nullable.
        /// </summary>
        bool AddUsersNotification(string _location, string _departments, string _users, string _user_status, DateTime? date, string type, string subject, string description, bool isManual = true);
    }
}
