using System;

namespace WebApi.Models.Report
{
    /// <summary>
    /// One decision on a time-off request: the requester, the approver and the status decided.
    /// </summary>
    public class TimeOffStatusLogs
    {
        public int time_off_request_id { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        public int approver_id { get; set; }
        public string approver_name { get; set; }
        public string type { get; set; }
        public DateTime start_date { get; set; }
        public DateTime end_date { get; set; }
        public string status { get; set; }
    }
}
