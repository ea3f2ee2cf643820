namespace WebApi.Models.ViewModels.UserModel
{
    public class UserListing_DTO
    {
    }
}
