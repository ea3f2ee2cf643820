/*
 * Holds the same four schedule fields as ReportSchedule without the BaseEntity columns, for
 * passing schedules in and out.
 */
using System;

namespace WebApi.Models.Report
{
    public class ReportScheduleDTO
    {
        public string report_name { get; set; }
        public string frequency { get; set; }
        /// <summary>
        /// Comma-separated email addresses.
        /// </summary>
        public string send_to { get; set; }
        public DateTime? next_send_date { get; set; }
    }
}
