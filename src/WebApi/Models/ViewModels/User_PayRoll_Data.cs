/*
 * Holds one user's pay settings: rate as a double, and pay period and user type as text.
 */
namespace WebApi.Models.ViewModels
{
    public class User_PayRoll_Data
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public double pay_rate { get; set; }
        public string pay_period { get; set; }
        public string user_type { get; set; }
    }
}
