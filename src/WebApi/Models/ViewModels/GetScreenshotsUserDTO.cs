/*
 * Holds a user's id and name with a count of screenshots.
 */
namespace WebApi.Models.ViewModels
{
    public class GetScreenshotsUserDTO
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public int screenshots { get; set; }
    }
}
