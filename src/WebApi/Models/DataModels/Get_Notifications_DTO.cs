/*
 * Notification as handed to a reader: type, subject, description, a nullable send date and whether
 * it has been read.
 */
using System;

namespace WebApi.Models.DataModels
{
    public class Get_Notifications_DTO
    {
        public int id { get; set; }
        public string type { get; set; }
        public string subject { get; set; }
        public string description { get; set; }
        public DateTime? send_date { get; set; }
        public bool is_read { get; set; }
    }
}
