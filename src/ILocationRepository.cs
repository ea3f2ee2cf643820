/*
 * Declares a paged location listing that returns an untyped object, and an asynchronous lookup of
 * one Location by its id.
 */
using Dapper;
using System.Data.Common;
using System.Threading.Tasks;
using WebApi.DataAccess;
using WebApi.Models;
using WebApi.Models.DataModels;

namespace WebApi.DataAccess.Data.Repository
{
    public interface ILocationRepository
    {


        object GetAll(int pageSize = 10, int pageNo = 1, string searchQuery = null);
        /// <summary>
        /// Callers must await the Task to get the Location.
        /// </summary>
        Task<Location> GetLocation(int location_id);

    }
}
