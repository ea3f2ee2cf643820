/*
 * Fetches screenshot data for the signed-in user by handing paging and filter values to two stored
 * procedures through ISP_Call. One procedure lists users with screenshots and the other lists one
 * user's screenshots. Both always send the injected ActiveUser's id, so results depend on who is
 * calling. The filters reach the procedures unchanged, and the rows come back as lists.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Microsoft.AspNetCore.Http;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.ViewModels;

namespace WebApi.DataAccess.Data.Repository
{
    public class ScreenshotRepositry : IScreenshotRepositry
    {
        private readonly ApplicationDbContext _context;
        private ISP_Call _sp_Call;
        private ActiveUser _activeUser;

        public ScreenshotRepositry(ApplicationDbContext context,  ISP_Call sp_Call, ActiveUser activeUser)
        {
            _context = context;
            _sp_Call = sp_Call;
            _activeUser = activeUser;
        }
        /// <summary>
        /// Null filters are sent as database nulls, and paging happens inside the procedure, so
        /// pageNo and pageSize reach it only as plain values.
        /// </summary>
        public List<GetScreenshotsUserDTO> GetUsers(string _users = null, int pageNo = 1, int pageSize = 10, string _date_from = null, string _date_to = null, string _location = null, string _departments = null, string _user_status = null)
        {
            var param = new DynamicParameters();
            param.Add("AciveUserId", _activeUser.UserId);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            param.Add("dateFrom", _date_from);
            param.Add("dateTo", _date_to);
            param.Add("userIds", _users);
            param.Add("locationIds", _location);
            param.Add("departmentIds", _departments);
            param.Add("userStatus", _user_status);
            return _sp_Call.ReturnList<GetScreenshotsUserDTO>(SPName.GetSceenshotUsers, param).ToList();
        }
        public List<GetUserScreenshotsDTO> GetUserScreenshots(string userId, int pageNo = 1, int pageSize = 10, string _date_from = null, string _date_to = null, int filterLowerActivity = 0)
        {
            var param = new DynamicParameters();
            param.Add("AciveUserId", _activeUser.UserId);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            param.Add("dateFrom", _date_from);
            param.Add("dateTo", _date_to);
            param.Add("userId", userId);
            // filterLowerActivity is sent as given, 0 by default, and the procedure decides how it
            // narrows the screenshots.
            param.Add("filterLowerActivity", filterLowerActivity);
            return _sp_Call.ReturnList<GetUserScreenshotsDTO>(SPName.GetUserScreenshots, param).ToList();

        }
    }
}
