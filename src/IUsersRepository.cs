/*
 * Declares user queries for security settings and a tenant-scoped listing, plus a check for
 * impersonation permission.
 */
using Dapper;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using WebApi.DataAccess;
using WebApi.Models;
using WebApi.Models.ViewModels.UserModel;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IUsersRepository
    {
        /// <summary>
        /// The user status is required; paging defaults to page 1 with 10 rows, and the filters
        /// default to null.
        /// </summary>
        IEnumerable<User_Get_For_Security_Settings_DTO> GetUsersForSecuritySettings(string _user_status, int pageNo = 1, int pageSize = 10, string _location = null, string _departments = null, string _users = null);
        /// <summary>
        /// The filters default to empty strings rather than null, and the default page size is 20.
        /// </summary>
        Task<IEnumerable<UserListing_DTO>> Listing(int tenantId, int activeUserID, string locationIds = "", string depIds = "", string userIds = "", string statuses = "", int pageNo = 1, int pageSize = 20);

        /// <summary>
        /// Check user permission for impersonation
        /// </summary>
        bool CanImpersonation(int userId);
    }
}
