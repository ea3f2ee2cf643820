/*
 * Adds nothing to BaseEntity; every property it has is inherited from there.
 */
using WebApi.Models;

namespace WebApi.Models.ChatModels
{
    public class GroupChat_Unread_Count : BaseEntity
    {
    }
}
