namespace WebApi.Models.ViewModels
{
    public class GetHierarchyDTO
    {
    }
}
