namespace WebApi.Models.ViewModels
{
    public class WorkScheduleSettings
    {
    }
}
