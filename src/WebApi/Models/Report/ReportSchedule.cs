using WebApi.Models;

namespace WebApi.Models.Report
{
    public class ReportSchedule : BaseEntity
    {
    }
}
