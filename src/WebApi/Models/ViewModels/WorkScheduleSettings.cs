/*
 * Holds one user's schedule: daily and weekly limits and start and end times of day, each of them
 * nullable.
 */
using System;

namespace WebApi.Models.ViewModels
{
    public class WorkScheduleSettings
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public int? daily_limit { get; set; }
        public int? weekly_limit { get; set; }
        public TimeSpan? schedule_start { get; set; }
        public TimeSpan? schedule_end { get; set; }
    }
}
