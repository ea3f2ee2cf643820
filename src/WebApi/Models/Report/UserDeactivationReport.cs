/*
 * Report row for a deactivated user: id, name, email, department and location names, and a
 * nullable deactivation date.
 */
using System;

namespace WebApi.Models.Report
{
    public class UserDeactivationReport
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string user_email { get; set; }
        public string department_name { get; set; }
        public string location_name { get; set; }
        public DateTime? deactivation_date { get; set; }
    }
}
