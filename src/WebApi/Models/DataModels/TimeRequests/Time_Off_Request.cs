/*
 * A user's time-off request spanning start_date to end_date, with a minutes count and string type,
 * reason and status.
 */
using System;
using WebApi.Models;

namespace WebApi.Models.DataModels.TimeRequests
{
    public class Time_Off_Request : BaseEntity
    {
        public int user_id { get; set; }
        public string type { get; set; }
        public DateTime start_date { get; set; }
        public DateTime end_date { get; set; }
        public int minutes { get; set; }
        public string reason { get; set; }
        public string status { get; set; }
    }
}
