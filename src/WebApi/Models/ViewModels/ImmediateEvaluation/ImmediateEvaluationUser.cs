namespace WebApi.Models.ViewModels.ImmediateEvaluation
{
    public class ImmediateEvaluationUser
    {
    }
}
