namespace WebApi.Models.ViewModels
{
    public class OverTime_PendingAtManagement_Data
    {
    }
}
