/*
 * Adds nothing to BaseEntity; every property it has is inherited from there.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels.TimeRequests
{
    public class Over_Time_Request_Approval : BaseEntity
    {
    }
}
