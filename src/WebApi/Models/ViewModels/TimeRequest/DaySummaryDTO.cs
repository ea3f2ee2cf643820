using System;

namespace WebApi.Models.ViewModels.TimeRequest
{
    /// <summary>
    /// One row of a user's day: a check-in with its start and end (GetADaySummary), or the
    /// minutes that approved edit-time requests added that day, without start and end
    /// (GetPersonalEditTime).
    /// </summary>
    public class DaySummaryDTO
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public DateTime date { get; set; }
        public DateTime? date_start { get; set; }
        public DateTime? date_end { get; set; }
        public int minutes { get; set; }
    }
}
