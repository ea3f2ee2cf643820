namespace WebApi.Models.Report
{
    public class ExportAttendanceDTO
    {
    }
}
