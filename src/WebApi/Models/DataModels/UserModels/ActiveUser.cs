/*
 * Carries company_key, user id, username and a timezone string; it has no key attribute.
 */
namespace WebApi.Models.DataModels.UserModels
{
    public class ActiveUser
    {
        public int company_key { get; set; }
        public int UserId { get; set; }
        public string Username { get; set; }
        public string Timezone { get; set; }
    }
}
