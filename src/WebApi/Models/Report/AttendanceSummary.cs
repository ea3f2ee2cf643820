namespace WebApi.Models.Report
{
    /// <summary>
    /// One user's attendance totals in a range, in minutes.
    /// </summary>
    public class AttendanceSummary
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public int minutes { get; set; }
        public int pto_minutes { get; set; }
    }
}
