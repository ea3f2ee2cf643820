/*
 * Join row granting one permission_id directly to one user_id.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class User_Permission : BaseEntity
    {
        public int user_id { get; set; }
        public int permission_id { get; set; }
    }
}
