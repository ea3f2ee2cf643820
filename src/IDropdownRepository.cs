/*
 * Declares three lookups that return sequences of untyped objects; each takes a search string that
 * defaults to null.
 */
using System.Collections.Generic;
using System.Data.Common;
using WebApi.DataAccess;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IDropdownRepository
    {
        IEnumerable<object> GetProjectsForDDL(string searchQuery = null);
        /// <summary>
        /// Unlike the other two lookups, this one needs a numeric user id as well as the string id.
        /// </summary>
        IEnumerable<object> GetTaskForDDL(string id, int user_id, string searchQuery = null);
        IEnumerable<object> GetDepartmentsForDDL(string id, string searchQuery = null);
    }
}
