namespace WebApi.Models.DataModels
{
    public class Get_Notifications_DTO
    {
    }
}
