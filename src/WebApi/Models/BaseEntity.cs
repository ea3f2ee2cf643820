using System;

namespace WebApi.Models
{
    /// <summary>
    /// Columns shared by every tenant table. ApplicationDbContext keys each direct subclass on id,
    /// filters it by tenant_id and is_deleted, and stamps the created_ and modified_ columns.
    /// </summary>
    public class BaseEntity
    {
        public int id { get; set; }
        public int tenant_id { get; set; }
        public bool is_deleted { get; set; }
        public DateTime? created_date { get; set; }
        public int? created_by { get; set; }
        public string created_by_name { get; set; }
        public DateTime? modified_date { get; set; }
        public int? modified_by { get; set; }
        public string modified_by_name { get; set; }
    }
}
