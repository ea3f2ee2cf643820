namespace WebApi.Models.ViewModels
{
    public class GetScreenshotsUserDTO
    {
    }
}
