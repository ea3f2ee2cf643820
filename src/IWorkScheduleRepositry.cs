/*
 * Declares a user's limits for one date and the work schedule settings for users chosen by
 * optional string filters.
 */
using System;
using System.Collections.Generic;
using WebApi.Models.ViewModels;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IWorkScheduleRepositry
    {
        /// <summary>
        /// Both the user id and the date are required.
        /// </summary>
        GetUserLimitsDTO GetUserLimits(int userId, DateTime date);
        /// <summary>
        /// All four filters default to null.
        /// </summary>
        List<WorkScheduleSettings> GetUserWorkScheduleData(string _location = null, string _departments = null, string _users = null, string _user_status = null);
    }
}
