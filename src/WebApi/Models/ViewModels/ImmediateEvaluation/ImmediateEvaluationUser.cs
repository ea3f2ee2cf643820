/*
 * Holds one user's id, name, email and position for immediate evaluation lists.
 */
namespace WebApi.Models.ViewModels.ImmediateEvaluation
{
    public class ImmediateEvaluationUser
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string user_email { get; set; }
        public string user_position { get; set; }
    }
}
