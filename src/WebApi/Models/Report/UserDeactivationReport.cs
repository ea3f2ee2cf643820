namespace WebApi.Models.Report
{
    public class UserDeactivationReport
    {
    }
}
