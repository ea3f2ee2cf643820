/*
 * One approver's row on an edit-time request: the approver's user_id, a pending flag and status
 * text.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels.TimeRequests
{
    public class Edit_Time_Request_Approval : BaseEntity
    {
        public int edit_time_request_id { get; set; }
        public int user_id { get; set; }
        public bool is_pending { get; set; }
        public string status { get; set; }
    }
}
