/*
 * Holds one payroll history row: the user and their name, the period start and end, minutes
 * worked, pay rate and the resulting pay.
 */
using System;

namespace WebApi.Models.ViewModels
{
    public class Get_Payroll_History
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        public DateTime period_start { get; set; }
        public DateTime period_end { get; set; }
        public int minutes_worked { get; set; }
        public double pay_rate { get; set; }
        public double pay { get; set; }
    }
}
