/*
 * Inherits id, tenant_id, is_deleted and the audit columns from BaseEntity, declaring none.
 */
using WebApi.Models;

namespace WebApi.Models.ChatModels
{
    public class Chat_Single_Message : BaseEntity
    {
    }
}
