/*
 * Join row pairing one role_id with one permission_id.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Role_Permission : BaseEntity
    {
        public int role_id { get; set; }
        public int permission_id { get; set; }
    }
}
