/*
 * Reads user data through stored procedures: a user list for security settings, a paged user
 * listing and an impersonation check. The injected ActiveUser supplies the caller's id, which is
 * sent to the procedures alongside the filters. GetUsersForSecuritySettings and CanImpersonation
 * go through the ISP_Call wrapper with DynamicParameters. Listing instead runs its procedure with
 * Dapper directly on the EF Core context's connection.
 */
namespace WebApi.DataAccess.Data.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Linq;
    using System.Threading.Tasks;
    using Dapper;
    using Microsoft.EntityFrameworkCore;
    using WebApi.DataAccess.StoredProcedure;
    using WebApi.Models.DataModels.UserModels;
    using WebApi.Models.ViewModels.UserModel;

    public class UsersRepository : IUsersRepository
    {

        private readonly ApplicationDbContext _context;
        private ActiveUser _activeUser;
        private ISP_Call _sp_Call;

        public UsersRepository(ApplicationDbContext context, ActiveUser activeUser, ISP_Call sp_Call)
        {
            _context = context;
            _activeUser = activeUser;
            _sp_Call = sp_Call;
        }

        /// <summary>
        /// Filters arrive as single strings and are passed through unchanged, with null meaning no
        /// value, so any parsing of the id lists happens in the procedure.
        /// </summary>
        public IEnumerable<User_Get_For_Security_Settings_DTO> GetUsersForSecuritySettings(string _user_status, int pageNo = 1, int pageSize = 10, string _location = null, string _departments = null, string _users = null)
        {
            var param = new DynamicParameters();
            param.Add("activeUser", _activeUser.UserId);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            param.Add("userStatus", _user_status);
            param.Add("locationIds", _location);
            param.Add("departmentIds", _departments);
            param.Add("userIds", _users);
            return _sp_Call.ReturnList<User_Get_For_Security_Settings_DTO>(SPName.GetUsersForSecuritySettings, param);
        }

        /// <summary>
        /// Dapper maps each property of the anonymous object below to a procedure parameter of the
        /// same name.
        /// </summary>
        public async Task<IEnumerable<UserListing_DTO>> Listing(int tenantId, int activeUserID, string locationIds = "", string depIds = "", string userIds = "", string statuses = "", int pageNo = 1, int pageSize = 20)
        {
            DbConnection con = _context.Database.GetDbConnection();

            try
            {
                return await con.QueryAsync<UserListing_DTO>(SPName.GetUserListingTemp, new
                {
                    locationIds,
                    activeUserID,
                    depIds,
                    userIds,
                    statuses,
                    tenantId,
                    pageNo,
                    pageSize,

                }, commandType: System.Data.CommandType.StoredProcedure);

            }
            catch (Exception)
            {
                // Any failure yields null rather than an empty sequence, so callers must check for
                // null before enumerating.
                return null;
            }

        }

        public bool CanImpersonation (int userId)
        {
            var param = new DynamicParameters();
            param.Add("activeUser", _activeUser.UserId);
            param.Add("userId", userId);

            // Only the first row is read; any further rows are ignored.
            var user = _sp_Call.ReturnList<CanImpersonationDTO>(SPName.CanImpersonation, param).FirstOrDefault();

            // An empty result counts as no access.
            if (user is null)
                return false;

            return user.can_access;
        }


    }
}
