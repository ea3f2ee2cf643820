namespace WebApi.Models.ViewModels.TimeRequest
{
    public class DaySummaryDTO
    {
    }
}
