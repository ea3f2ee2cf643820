/*
 * Location row keyed on location_id via [Key], outside the BaseEntity hierarchy.
 */
using System.ComponentModel.DataAnnotations;

namespace WebApi.Models.DataModels
{
    public class Location
    {
        [Key]
        public int location_id { get; set; }
        public string location_name { get; set; }
    }
}
