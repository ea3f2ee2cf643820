/*
 * One dated entry of minutes and a compensation type, attached to a flex-time request through
 * flex_time_request_id.
 */
using System;
using WebApi.Models;

namespace WebApi.Models.DataModels.TimeRequests
{
    public class Flex_Time_Request_Makeup_Compensations : BaseEntity
    {
        public int flex_time_request_id { get; set; }
        public DateTime date { get; set; }
        public string compensations_type { get; set; }
        public int minutes { get; set; }
    }
}
