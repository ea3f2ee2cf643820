/*
 * Report row giving a department with its location name and number of users.
 */
namespace WebApi.Models.Report
{
    public class DepratmentReport
    {
        public int department_id { get; set; }
        public string department_name { get; set; }
        public string location_name { get; set; }
        public int number_of_users { get; set; }
    }
}
