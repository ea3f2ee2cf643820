namespace WebApi.Models.ViewModels
{
    public class GetUserLimitsDTO
    {
    }
}
