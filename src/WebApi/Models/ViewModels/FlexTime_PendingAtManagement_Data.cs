namespace WebApi.Models.ViewModels
{
    public class FlexTime_PendingAtManagement_Data
    {
    }
}
