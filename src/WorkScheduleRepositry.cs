/*
 * Reads work-schedule data for users through stored procedures called via ISP_Call. Both methods
 * catch every exception and return null, so callers cannot tell a failed call from an empty result
 * by the return value alone.
 */
namespace WebApi.DataAccess.Data.Repository
{
    using Dapper;
    using WebApi.DataAccess.Data;
    using WebApi.DataAccess.Data.Repository;
    using WebApi.DataAccess.StoredProcedure;
    using WebApi.Models.DataModels.UserModels;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using WebApi.Models.ViewModels;
    using WebApi.Models.ViewModels.UserModel;

    public class WorkScheduleRepositry : IWorkScheduleRepositry
    {
        private readonly ApplicationDbContext _context;
        private ISP_Call _sp_Call;
        private ActiveUser _activeUser;

        public WorkScheduleRepositry(ApplicationDbContext context, ISP_Call sp_Call, ActiveUser activeUser)
        {
            _context = context;
            _sp_Call = sp_Call;
            _activeUser = activeUser;
        }


        /// <summary>
        /// Returns the first row the procedure yields for the given user and date. It returns null
        /// both when there are no rows and when the call throws.
        /// </summary>
        public GetUserLimitsDTO GetUserLimits(int userId, DateTime date)
        {
            var param = new DynamicParameters();
            param.Add("userId", userId);
            param.Add("date", date);
            try
            {
                return _sp_Call.ReturnList<GetUserLimitsDTO>(SPName.GetUserLimits, param).FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Loads work-schedule settings filtered by location, department, user and status strings.
        /// The caller's id and company_key come from ActiveUser rather than from the arguments.
        /// </summary>
        public List<WorkScheduleSettings> GetUserWorkScheduleData(string _location, string _departments = null, string _users = null, string _user_status = null)
        {
            try
            {
                var param = new DynamicParameters();
                param.Add("userId", _users);
                param.Add("AciveUserId", _activeUser.UserId);
                param.Add("departmentIds", _departments);
                param.Add("locationIds", _location);
                param.Add("userStatus", _user_status);
                param.Add("userStatus", _user_status);
                param.Add("tenantId", _activeUser.company_key);
                param.Add("pageNo", 0);
                param.Add("pageSize", 1);

                // ToList materializes the rows inside the try, so a failure while reading also
                // falls into the catch.
                return _sp_Call.ReturnList<WorkScheduleSettings>(SPName.GetWorkScheduleSettingsData, param).ToList();
            }
            catch (Exception)
            {
                return null;
            }

        }
    }
}
