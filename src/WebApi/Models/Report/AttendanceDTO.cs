namespace WebApi.Models.Report
{
    public class AttendanceDTO
    {
    }
}
