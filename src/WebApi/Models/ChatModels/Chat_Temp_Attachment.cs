/*
 * Entity that declares no fields, so it holds only BaseEntity's shared columns.
 */
using WebApi.Models;

namespace WebApi.Models.ChatModels
{
    public class Chat_Temp_Attachment : BaseEntity
    {
    }
}
