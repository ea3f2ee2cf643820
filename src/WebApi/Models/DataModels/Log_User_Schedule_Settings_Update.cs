/*
 * Inherits id, tenant_id, is_deleted and the audit columns from BaseEntity, declaring none.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Log_User_Schedule_Settings_Update : BaseEntity
    {
    }
}
