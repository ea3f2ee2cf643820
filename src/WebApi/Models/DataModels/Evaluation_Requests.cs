/*
 * An evaluation request for a user on a given date, with string type and status.
 */
using System;
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Evaluation_Requests : BaseEntity
    {
        public int user_id { get; set; }
        public DateTime evaluation_date { get; set; }
        public string type { get; set; }
        public string status { get; set; }
    }
}
