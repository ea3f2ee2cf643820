/*
 * Nullable daily and weekly limits beside non-nullable day and week minute totals.
 */
namespace WebApi.Models.ViewModels
{
    public class GetUserLimitsDTO
    {
        public int? daily_limit { get; set; }
        public int? weekly_limit { get; set; }
        public int day_minutes { get; set; }
        public int week_minutes { get; set; }
    }
}
