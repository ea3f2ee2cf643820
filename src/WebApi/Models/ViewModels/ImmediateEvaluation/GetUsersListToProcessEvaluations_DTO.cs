/*
 * Holds one user to process for evaluations: user and tenant ids, name, email and an integer
 * evaluation_period.
 */
namespace WebApi.Models.ViewModels.ImmediateEvaluation
{
    public class GetUsersListToProcessEvaluations_DTO
    {
        public int user_id { get; set; }
        public int tenant_id { get; set; }
        public string user_name { get; set; }
        public string user_email { get; set; }
        public int evaluation_period { get; set; }
    }
}
