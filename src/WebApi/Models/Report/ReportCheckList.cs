/*
 * Adds nothing to BaseEntity; every property it has is inherited from there.
 */
using WebApi.Models;

namespace WebApi.Models.Report
{
    public class ReportCheckList : BaseEntity
    {
    }
}
