/*
 * A user's overtime request: a minutes count on one date, with reason and status strings.
 */
using System;
using WebApi.Models;

namespace WebApi.Models.DataModels.TimeRequests
{
    public class Over_Time_Request : BaseEntity
    {
        public int user_id { get; set; }
        public int minutes { get; set; }
        public DateTime date { get; set; }
        public string reason { get; set; }
        public string status { get; set; }
    }
}
