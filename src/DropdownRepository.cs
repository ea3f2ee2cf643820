/*
 * Builds short lookup lists for drop-downs: active projects, tasks within a project, and
 * departments within a location, all read through the EF Core context. Each list is capped at five
 * rows. Names are lower-cased so that the optional search matches without regard to case, and
 * results are returned as anonymous objects.
 */
using Microsoft.EntityFrameworkCore;
using WebApi.Models.DataModels;
using System.Collections.Generic;
using System.Linq;

namespace WebApi.DataAccess.Data.Repository
{
    public class DropdownRepository : IDropdownRepository
    {
        private readonly ApplicationDbContext _context;
        public DropdownRepository(ApplicationDbContext context)
        {
            _context = context;
        }

        public IEnumerable<object> GetProjectsForDDL(string searchQuery = null)
        {
            // Only projects whose status is "active" and that are not soft-deleted are offered.
            var finalListing = _context.Projects.Where(e => e.project_status == "active").Where(e => e.is_deleted == false);

            var result = finalListing.Select(
                s => new
                {
                    s.project_id,
                    project_title = s.project_title.ToLower()
                }
            );

            if (searchQuery == null)
            {
                // No OrderBy is applied, so without a search term the first five rows come back in
                // whatever order the database returns them.
                result = result.Take(5);
            }
            else
            {
                result = result.Where(s => s.project_title.Contains(searchQuery.ToLower())).Take(5);
            }
            
            return result.ToList();
            
        }

        public IEnumerable<object> GetTaskForDDL(string id, int user_id, string searchQuery = null)
        {
            var finalListing = _context.Tasks.Where(e => e.is_deleted == false).Where(e=> e.status == "1");

            var result = finalListing.Select(
                s => new
                {
                    s.project_id,
                    s.task_id,
                    task_name = s.task_name.ToLower(),
                    s.user_id
                }
            );

            if (searchQuery == null)
            {
                // With no search, tasks are limited to the given project and to the given user,
                // with user_id compared as a string. With a search, tasks in the project match for
                // any user.
                result = result.Where(w => w.project_id == id & w.user_id == user_id.ToString()).Take(5);
            }
            else
            {
                result = result.Where(s => s.project_id == id && s.task_name.Contains(searchQuery.ToLower())).Take(5);
            }

            return result.ToList();
        }

        public IEnumerable<object> GetDepartmentsForDDL(string id , string searchQuery = null)
        {
            var finalListing = _context.Departments;

            var result = finalListing.Select(
                s => new
                {
                    s.department_id,
                    location_id = s.location,
                    department_name = s.department_name.ToLower()
                }
            );

            if (searchQuery == null)
            {
                // The location column is exposed as location_id, so departments are matched
                // against the location id passed in.
                result = result.Where(w => w.location_id == id).Take(5);
            }
            else
            {
                result = result.Where(s => s.location_id == id && s.department_name.Contains(searchQuery.ToLower())).Take(5);
            }

            return result.ToList();
        }

    }
}
