/*
 * Entity that declares no fields, so it holds only BaseEntity's shared columns.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels.TimeRequests
{
    public class Makeup_Time_Request : BaseEntity
    {
    }
}
