namespace WebApi.Models.Report
{
    public class TimeOffStatusLogs
    {
    }
}
