/*
 * User row keyed on user_id, outside BaseEntity, so it has no tenant_id or audit columns; status
 * is an int and both leave balances are doubles, so fractional amounts fit.
 */
using System.ComponentModel.DataAnnotations;

namespace WebApi.Models.DataModels.UserModels
{
    public class User
    {
        [Key]
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string user_email { get; set; }
        public string user_position { get; set; }
        public string user_photo { get; set; }
        public int status { get; set; }
        public double user_paid_leave_balance { get; set; }
        public double user_sick_leave_balance { get; set; }
    }
}
