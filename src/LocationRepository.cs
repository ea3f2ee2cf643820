/*
 * Lists locations a page at a time, sorted by lowercased name with an optional case-insensitive
 * name search, and fetches a single location by id.
 */
using WebApi.Models.DataModels;

using System;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;
using WebApi.Models;

namespace WebApi.DataAccess.Data.Repository
{
    public class LocationRepository : ILocationRepository
    {
        private readonly ApplicationDbContext _context;
        public LocationRepository(ApplicationDbContext context)
        {
            _context = context;
        }
        public object GetAll(int pageSize = 10, int pageNo = 1, string searchQuery = null)
        {
            int records = pageSize * (pageNo - 1);
            // Names are lowercased in the projection and the search text is lowercased too, so
            // matching ignores case, and the returned names come back in lowercase.
            var locations = (from l in _context.Locations
                            select new
                            {
                                l.location_id,
                                location_name = l.location_name.ToLower()
                            });
            if (searchQuery != null)
            {
                // Ordering and filtering happen before paging, so pageSize 10 with pageNo 2
                // returns the second ten matching names in alphabetical order.
                locations = locations.OrderBy(s => s.location_name).Where(s => s.location_name.Contains(searchQuery.ToLower())).Skip(records).Take(pageSize);//For Searching
            }
            else
            {
                locations = locations.OrderBy(s => s.location_name).Skip(records).Take(pageSize);
            }

            return locations.ToList();

        }

        public async Task<Location> GetLocation(int location_id)
        {
            // Returns null when no location has the given id.
            return await _context.Locations.Where(e => e.location_id == location_id).FirstOrDefaultAsync();
        }
    }
}
