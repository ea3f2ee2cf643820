/*
 * Holds one screenshot row: its id, owning user, capture time, activity value and file name.
 */
using System;

namespace WebApi.Models.ViewModels
{
    public class GetUserScreenshotsDTO
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public DateTime taken_at { get; set; }
        public int activity { get; set; }
        public string file_name { get; set; }
    }
}
