/*
 * Holds one user's id and name with their request count and total minutes.
 */
namespace WebApi.Models.ViewModels.TimeRequest
{
    public class UsersTimeGapVM
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public int request_count { get; set; }
        public int total_minutes { get; set; }
    }
}
