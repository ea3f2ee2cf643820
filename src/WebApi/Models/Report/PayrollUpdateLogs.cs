namespace WebApi.Models.Report
{
    public class PayrollUpdateLogs
    {
    }
}
