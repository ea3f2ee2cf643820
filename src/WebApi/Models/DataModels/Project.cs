/*
 * Project row keyed on project_id; it keeps its own is_deleted flag because it does not extend
 * BaseEntity.
 */
using System.ComponentModel.DataAnnotations;

namespace WebApi.Models.DataModels
{
    public class Project
    {
        [Key]
        public int project_id { get; set; }
        public string project_title { get; set; }
        public string project_status { get; set; }
        public bool is_deleted { get; set; }
    }
}
