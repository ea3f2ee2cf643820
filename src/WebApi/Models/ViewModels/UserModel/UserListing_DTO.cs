/*
 * Holds one user for listings: id, name, email, position, an integer status, and department and
 * location names.
 */
namespace WebApi.Models.ViewModels.UserModel
{
    public class UserListing_DTO
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string user_email { get; set; }
        public string user_position { get; set; }
        public int status { get; set; }
        public string department_name { get; set; }
        public string location_name { get; set; }
    }
}
