namespace WebApi.Models.Report
{
    public class DepratmentReport
    {
    }
}
