using System.Collections.Generic;

namespace WebApi.Models.Report
{
    public class ExportAttendanceDTO
    {
        public List<AttendanceSummary> summary { get; set; }
        /// <summary>
        /// The day rows of the one user the report fetched.
        /// </summary>
        public List<AttendanceDetails> details { get; set; }
    }
}
