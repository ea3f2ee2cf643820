/*
 * Holds one user's id and name together with a count of archived files.
 */
namespace WebApi.Models.DataModels.DocumentArchiving
{
    public class documentArchivingUsers
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public int files_count { get; set; }
    }
}
