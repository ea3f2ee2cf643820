/*
 * Holds one overtime request awaiting management: the request and approval ids, the user and their
 * name, type, minutes, date, reason and status text.
 */
using System;

namespace WebApi.Models.ViewModels
{
    public class OverTime_PendingAtManagement_Data
    {
        public int over_time_request_id { get; set; }
        public int over_time_request_approval_id { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string type { get; set; }
        public int minutes { get; set; }
        public DateTime date { get; set; }
        public string reason { get; set; }
        public string status { get; set; }
    }
}
