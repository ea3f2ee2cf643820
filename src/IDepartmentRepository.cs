/*
 * Declares three read operations that share paging parameters, defaulting to page 1 and 10 rows.
 * The hierarchy query returns typed rows, while the two listings return a bare object that callers
 * must cast or serialize.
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
    public interface IDepartmentRepository
    {

        /// <summary>
        /// The user status string has no default, so callers always supply it; the location,
        /// department and user filters are strings that default to null.
        /// </summary>
        IEnumerable<GetHierarchyDTO> GetHierarchy(int activeUserID, string _user_status, int pageNo = 1, int pageSize = 10, string _location = null, string _departments = null, string _users = null);
        object GetAll(int pageSize = 10, int pageNo = 1, string searchQuery = null);
        object GetDepartmentListing(int activeUserID, int companyID, int pageSize = 10, int pageNo = 1, string searchQuery = null);

    }
}
