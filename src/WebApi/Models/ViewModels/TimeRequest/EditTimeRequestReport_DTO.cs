namespace WebApi.Models.ViewModels.TimeRequest
{
    public class EditTimeRequestReport_DTO
    {
    }
}
