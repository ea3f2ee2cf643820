/*
 * Serves department data two ways. A paged listing with an optional name filter is read through
 * the EF Core context. Hierarchy and tenant department listings come from stored procedures
 * through the injected ISP_Call, with arguments packed into Dapper DynamicParameters. The
 * stored-procedure methods only pack arguments, so paging and filtering for them happen in the
 * database.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models.DataModels;
using WebApi.Models.ViewModels;
using System.Collections.Generic;
using System.Linq;


namespace WebApi.DataAccess.Data.Repository
{
    public class DepartmentRepository : IDepartmentRepository
    {
        private readonly ApplicationDbContext _context;
        private ISP_Call _sp_Call;
        public DepartmentRepository(ApplicationDbContext context, ISP_Call sp_Call)
        {
            _context = context;
            _sp_Call = sp_Call;
        }

        public object GetAll(int pageSize = 10, int pageNo = 1, string searchQuery = null)
        {
            // Counts the rows to skip before the requested page, with pageNo starting at 1. For
            // example, pageSize 10 and pageNo 3 skip 20 rows, and pageNo 1 skips none.
            int recSkip = pageSize * (pageNo - 1);

            // Names are lower-cased in the projection, so both the ordering and the Contains
            // search below work on lower-case text.
            var finalListing = _context.Departments.Select(
                s => new
                {
                    s.department_id,
                    department_name = s.department_name.ToLower()
                }
            );

            if (searchQuery != null)
            {
                // The Where comes before Skip/Take, so paging counts only matching rows. The
                // search term is lower-cased to compare against the projected names.
                finalListing = finalListing.OrderBy(s => s.department_name).Where(s => s.department_name.Contains(searchQuery.ToLower())).Skip(recSkip).Take(pageSize);
            }
            else
            {
                finalListing = finalListing.OrderBy(s => s.department_name).Skip(recSkip).Take(pageSize);
            }

            // ToList runs the query and returns a list of anonymous records holding department_id
            // and the lower-cased department_name.
            return finalListing.ToList();
        }

        public IEnumerable<GetHierarchyDTO> GetHierarchy(int activeUserID, string _user_status, int pageNo = 1, int pageSize = 10, string _location = null, string _departments = null, string _users = null)
        {
            var param = new DynamicParameters();
            param.Add("activeUserId", activeUserID);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            param.Add("userStatus", _user_status);
            param.Add("locationIds", _location);
            param.Add("departmentIds", _departments);
            param.Add("userIds", _users);
            // The location, department and user filters are each passed as one string, and the
            // procedure decides how to read them.
            return _sp_Call.ReturnList<GetHierarchyDTO>(SPName.GetHierarchy, param);
        }

        public object GetDepartmentListing(int activeUserID, int companyID, int pageSize = 10, int pageNo = 1, string searchQuery = null)
        {
            var param = new DynamicParameters();
            param.Add("activeUserId", activeUserID);
            param.Add("tenantId", companyID);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            param.Add("searchQuery", searchQuery);
            return _sp_Call.ReturnList<object>(SPName.GetDepartmentListing, param);
        }
    }
}
