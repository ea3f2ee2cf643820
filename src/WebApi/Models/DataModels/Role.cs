/*
 * Named role entity; adds only role_name to the shared BaseEntity columns.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Role : BaseEntity
    {
        public string role_name { get; set; }
    }
}
