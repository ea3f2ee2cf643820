/*
 * Holds one edit-time request for a report: request and user ids, user name, category name, type,
 * minutes, date and status.
 */
using System;

namespace WebApi.Models.ViewModels.TimeRequest
{
    public class EditTimeRequestReport_DTO
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string category_name { get; set; }
        public string type { get; set; }
        public int minutes { get; set; }
        public DateTime date { get; set; }
        public string status { get; set; }
    }
}
