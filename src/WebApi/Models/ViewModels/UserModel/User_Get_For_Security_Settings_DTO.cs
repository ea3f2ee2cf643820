namespace WebApi.Models.ViewModels.UserModel
{
    public class User_Get_For_Security_Settings_DTO
    {
    }
}
