/*
 * Stored report schedule: report name, frequency text, a recipients string and a nullable next
 * send date.
 */
using System;
using WebApi.Models;

namespace WebApi.Models.Report
{
    public class ReportSchedule : BaseEntity
    {
        public string report_name { get; set; }
        public string frequency { get; set; }
        public string send_to { get; set; }
        public DateTime? next_send_date { get; set; }
    }
}
