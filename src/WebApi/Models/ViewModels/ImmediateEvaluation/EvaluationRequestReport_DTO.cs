namespace WebApi.Models.ViewModels.ImmediateEvaluation
{
    public class EvaluationRequestReport_DTO
    {
        public string user_name { get; set; }
    }
}
