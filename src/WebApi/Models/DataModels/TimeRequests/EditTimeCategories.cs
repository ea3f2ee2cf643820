/*
 * Category row for edit-time requests, keyed on id, with a non-nullable parent_id and its own
 * is_deleted flag.
 */
using System.ComponentModel.DataAnnotations;

namespace WebApi.Models.DataModels.TimeRequests
{
    public class EditTimeCategories
    {
        [Key]
        public int id { get; set; }
        public string category_name { get; set; }
        public int parent_id { get; set; }
        public bool is_deleted { get; set; }
    }
}
