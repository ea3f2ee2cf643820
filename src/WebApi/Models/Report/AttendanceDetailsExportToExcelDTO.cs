using System;

namespace WebApi.Models.Report
{
    /// <summary>
    /// A sheet row: one user's day (date set) or one user's totals (date null).
    /// </summary>
    public class AttendanceDetailsExportToExcelDTO
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public DateTime? date { get; set; }
        public int minutes { get; set; }
        public int pto_minutes { get; set; }
    }
}
