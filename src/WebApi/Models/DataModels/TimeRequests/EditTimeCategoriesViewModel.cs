/*
 * Carries the same id, category_name and parent_id as EditTimeCategories, without is_deleted.
 */
namespace WebApi.Models.DataModels.TimeRequests
{
    public class EditTimeCategoriesViewModel
    {
        public int id { get; set; }
        public string category_name { get; set; }
        public int parent_id { get; set; }
    }
}
