/*
 * Entity that declares no fields, so it holds only BaseEntity's shared columns.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class User_Encryption_Keys : BaseEntity
    {
    }
}
