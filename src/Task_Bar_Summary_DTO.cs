/*
 * Holds the single row returned by the task-bar summary procedure, which Dapper fills by matching
 * result column names to these property names.
 */
using System;

namespace WebApi.DataAccess.Data.Repository
{
    /// <summary>
    /// Renaming a property breaks its match with the column and leaves the property at its default
    /// instead of failing; only the nullable properties can hold a database NULL.
    /// </summary>
    public class Task_Bar_Summary_DTO
    {
        public int user_id { get; set; }
        public int checkin_id { get; set; }
        public DateTime? date_start { get; set; }
        public DateTime? date_end { get; set; }
        public DateTime? checkin_date { get; set; }
        public int checkin_start { get; set; }
        public int checkin_end { get; set; }
        public int? checkin_time { get; set; }
        public int? auto_stop { get; set; }
        public bool? break_bit { get; set; }
        public int? total_checkins { get; set; }
        public int total_worked_time { get; set; }
        public int total_break_time { get; set; }
        public int? task_id { get; set; }
        public string task_name { get; set; }
        public int active_task_time { get; set; }
        public int? project_id { get; set; }
        public string project_name { get; set; }
        public DateTime? reminder_time_start { get; set; }
        public int? reminder_interval { get; set; }
        public DateTime current_server_time { get; set; }
    }
}
