/*
 * Holds one payroll row with the same seven fields as Get_Payroll_Listing_Temp: user, pay period,
 * user type, rate, minutes and pay.
 */
namespace WebApi.Models.ViewModels
{
    public class Payroll_Listing
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string pay_period { get; set; }
        public string user_type { get; set; }
        public double pay_rate { get; set; }
        public int minutes_worked { get; set; }
        public double pay { get; set; }
    }
}
