/*
 * Holds one user with their role for security settings; role_id may be null.
 */
namespace WebApi.Models.ViewModels.UserModel
{
    public class User_Get_For_Security_Settings_DTO
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string user_email { get; set; }
        public int? role_id { get; set; }
        public string role_name { get; set; }
    }
}
