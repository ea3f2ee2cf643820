using System;

namespace WebApi.Models.Report
{
    /// <summary>
    /// One change of a user's pay rate and who made it.
    /// </summary>
    public class PayrollUpdateLogs
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public double old_pay_rate { get; set; }
        public double new_pay_rate { get; set; }
        public DateTime change_date { get; set; }
        public string changed_by_name { get; set; }
    }
}
