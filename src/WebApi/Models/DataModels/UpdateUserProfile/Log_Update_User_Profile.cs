/*
 * Inherits id, tenant_id, is_deleted and the audit columns from BaseEntity, declaring none.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels.UpdateUserProfile
{
    public class Log_Update_User_Profile : BaseEntity
    {
    }
}
