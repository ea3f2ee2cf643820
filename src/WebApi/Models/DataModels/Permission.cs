/*
 * Named permission entity; adds only permission_name to the shared BaseEntity columns.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Permission : BaseEntity
    {
        public string permission_name { get; set; }
    }
}
