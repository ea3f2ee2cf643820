using System;

namespace WebApi.Models.Report
{
    /// <summary>
    /// One user's attendance on one day, in minutes.
    /// </summary>
    public class AttendanceDetails
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public DateTime date { get; set; }
        public int minutes { get; set; }
        public int pto_minutes { get; set; }
    }
}
