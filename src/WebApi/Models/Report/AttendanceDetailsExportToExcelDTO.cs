namespace WebApi.Models.Report
{
    public class AttendanceDetailsExportToExcelDTO
    {
    }
}
