/*
 * Holds one department's request count and total minutes; department_id may be null.
 */
namespace WebApi.Models.ViewModels.TimeRequest
{
    public class DepartmentTimeGapVM
    {
        public int? department_id { get; set; }
        public string department_name { get; set; }
        public int request_count { get; set; }
        public int total_minutes { get; set; }
    }
}
