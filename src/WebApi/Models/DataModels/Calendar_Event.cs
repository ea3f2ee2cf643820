/*
 * Calendar event entity with a title, start and end DateTime, a paid flag and a free-text type.
 */
using System;
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Calendar_Event : BaseEntity
    {
        public string title { get; set; }
        public DateTime start_date { get; set; }
        public DateTime end_date { get; set; }
        public bool is_paid { get; set; }
        public string type { get; set; }
    }
}
