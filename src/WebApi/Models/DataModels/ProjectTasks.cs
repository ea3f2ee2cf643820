/*
 * Task row keyed on task_id with its own is_deleted flag; its project_id and user_id are strings,
 * while Project.project_id is an int.
 */
using System.ComponentModel.DataAnnotations;

namespace WebApi.Models.DataModels
{
    public class ProjectTasks
    {
        [Key]
        public int task_id { get; set; }
        public string project_id { get; set; }
        public string task_name { get; set; }
        public string user_id { get; set; }
        public string status { get; set; }
        public bool is_deleted { get; set; }
    }
}
