/*
 * Declares a paged list of users with screenshots and a paged list of one user's screenshots, both
 * filtered by string date bounds.
 */
using Dapper;
using System.Collections.Generic;
using System.Data.Common;
using WebApi.DataAccess;
using WebApi.Models;
using WebApi.Models.DataModels;
using WebApi.Models.ViewModels;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IScreenshotRepositry
    {
        /// <summary>
        /// Every argument is optional; paging defaults to page 1 with 10 rows.
        /// </summary>
        List<GetScreenshotsUserDTO> GetUsers(string _users = null,int pageNo = 1, int pageSize = 10, string _date_from = null, string _date_to = null, string _location = null, string _departments = null, string _user_status = null);
       
        /// <summary>
        /// The user id is required; filterLowerActivity is an int that defaults to 0.
        /// </summary>
        List<GetUserScreenshotsDTO> GetUserScreenshots(string userId, int pageNo = 1, int pageSize = 10, string _date_from = null, string _date_to = null,int filterLowerActivity=0);
    }
}
