/*
 * Returns one page of departments as id and lowercased-name pairs, sorted by name, optionally
 * filtered to names containing the search text in any letter case.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using WebApi.Models;
using WebApi.Models.DataModels;

namespace WebApi.DataAccess.Data.Repository
{
    public class PayrollRepositry: IPayrollRepositry
    {
        private readonly ApplicationDbContext _context;

        public PayrollRepositry(ApplicationDbContext context)
        {
            _context = context;
        }
        public object GetAll(int pageSize = 10, int pageNo = 1, string searchQuery = null)
        {
            // Rows to skip before the page starts; for example, pageSize 10 and pageNo 3 give 20,
            // so rows 21–30 are returned.
            int excludeRecords =(pageSize * (pageNo - 1));
            // Names are lowercased here so that both the sort and the search compare lowercase
            // text.
            var data = _context.Departments.Select(s => new
            {
                s.department_id,
                department_name = s.department_name.ToLower()
            });
           if(searchQuery != null)
            {
                // The filter runs before Skip and Take, so paging counts only the matching rows.
                return data.OrderBy(s => s.department_name).Where(s => s.department_name.Contains(searchQuery.ToLower())).Skip(excludeRecords).Take(pageSize).ToList();
            }
            else
            {
                return data.OrderBy(s => s.department_name).Skip(excludeRecords).Take(pageSize).ToList();
            }
           

        }
    }
}
