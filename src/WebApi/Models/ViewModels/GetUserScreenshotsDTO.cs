namespace WebApi.Models.ViewModels
{
    public class GetUserScreenshotsDTO
    {
    }
}
