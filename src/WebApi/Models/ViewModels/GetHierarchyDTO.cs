/*
 * Places a user in the organization by position, plus manager, department and location, each a
 * nullable id with a name, so a user lacking any still fits.
 */
namespace WebApi.Models.ViewModels
{
    public class GetHierarchyDTO
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string user_position { get; set; }
        public int? manager_id { get; set; }
        public string manager_name { get; set; }
        public int? department_id { get; set; }
        public string department_name { get; set; }
        public int? location_id { get; set; }
        public string location_name { get; set; }
    }
}
