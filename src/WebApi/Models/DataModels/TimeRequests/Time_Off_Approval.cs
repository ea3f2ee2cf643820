/*
 * Approver row on a time-off request, holding the approver's user_id, a pending flag and status
 * text.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels.TimeRequests
{
    public class Time_Off_Approval : BaseEntity
    {
        public int time_off_request_id { get; set; }
        public int user_id { get; set; }
        public bool is_pending { get; set; }
        public string status { get; set; }
    }
}
