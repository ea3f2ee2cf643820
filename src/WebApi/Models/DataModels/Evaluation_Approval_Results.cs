/*
 * Adds nothing to BaseEntity; every property it has is inherited from there.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Evaluation_Approval_Results : BaseEntity
    {
    }
}
