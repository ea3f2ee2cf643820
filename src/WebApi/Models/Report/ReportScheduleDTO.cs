namespace WebApi.Models.Report
{
    public class ReportScheduleDTO
    {
    }
}
