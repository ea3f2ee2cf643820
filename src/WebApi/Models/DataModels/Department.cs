/*
 * Department row keyed on department_id via [Key]; it does not extend BaseEntity, so has no
 * tenant_id.
 */
using System.ComponentModel.DataAnnotations;

namespace WebApi.Models.DataModels
{
    public class Department
    {
        [Key]
        public int department_id { get; set; }
        public string department_name { get; set; }
        public string location { get; set; }
    }
}
