/*
 * Per-user schedule row: paid and sick off-days taken, plus pst_cf_balance and pvt_cf_balance, all
 * doubles so fractional values fit.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Schedule : BaseEntity
    {
        public int user_id { get; set; }
        public double schedule_paid_offdays_taken { get; set; }
        public double schedule_sick_offdays_taken { get; set; }
        public double pst_cf_balance { get; set; }
        public double pvt_cf_balance { get; set; }
    }
}
