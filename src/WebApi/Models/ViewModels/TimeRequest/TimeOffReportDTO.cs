/*
 * Holds one time-off request for a report: the fields of TimeOffGetDTO plus the requesting user's
 * id and name.
 */
using System;

namespace WebApi.Models.ViewModels.TimeRequest
{
    public class TimeOffReportDTO
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string type { get; set; }
        public DateTime start_date { get; set; }
        public DateTime end_date { get; set; }
        public string status { get; set; }
    }
}
