namespace WebApi.Models.ViewModels.ImmediateEvaluation
{
    public class GetUsersListToProcessEvaluations_DTO
    {
    }
}
