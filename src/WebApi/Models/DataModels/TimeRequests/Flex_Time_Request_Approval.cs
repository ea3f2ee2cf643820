/*
 * One approver's row on a flex-time request: the approver's user_id, a pending flag and status
 * text.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels.TimeRequests
{
    public class Flex_Time_Request_Approval : BaseEntity
    {
        public int flex_time_request_id { get; set; }
        public int user_id { get; set; }
        public bool is_pending { get; set; }
        public string status { get; set; }
    }
}
