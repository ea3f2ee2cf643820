namespace WebApi.Models.ViewModels
{
    public class User_PayRoll_Data
    {
    }
}
