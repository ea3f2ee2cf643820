/*
 * Declares one paged listing that returns an untyped object; page size defaults to 10 and page
 * number to 1.
 */
using Dapper;
using System.Data.Common;
using WebApi.Models.DataModels;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IPayrollRepositry
    {
        object GetAll(int pageSize = 10, int pageNo = 1, string searchQuery = null);
    }
}
