/*
 * Entity that declares no fields, so it holds only BaseEntity's shared columns.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Evaluation_Templates_Sections : BaseEntity
    {
    }
}
