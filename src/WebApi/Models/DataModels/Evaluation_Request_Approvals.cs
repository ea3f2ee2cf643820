/*
 * Records one user's approval row on an evaluation request, flagged while still pending.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Evaluation_Request_Approvals : BaseEntity
    {
        public int evaluation_request_id { get; set; }
        public int user_id { get; set; }
        public bool is_pending { get; set; }
    }
}
