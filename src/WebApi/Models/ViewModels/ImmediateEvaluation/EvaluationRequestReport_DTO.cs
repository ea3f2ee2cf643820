/*
 * Holds one evaluation request for a report: ids, user name, type, evaluation date, status, and a
 * score that may be null.
 */
using System;

namespace WebApi.Models.ViewModels.ImmediateEvaluation
{
    public class EvaluationRequestReport_DTO
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string type { get; set; }
        public DateTime evaluation_date { get; set; }
        public string status { get; set; }
        public double? score { get; set; }
    }
}
