/*
 * Holds one edit-time request of a user: ids, a category id that may be null, type, date, minutes,
 * reason and status.
 */
using System;

namespace WebApi.Models.ViewModels.TimeRequest
{
    public class UserAllEditTimeRequestsResultDTO
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public int? category_id { get; set; }
        public string type { get; set; }
        public DateTime date { get; set; }
        public int minutes { get; set; }
        public string reason { get; set; }
        public string status { get; set; }
    }
}
