namespace WebApi.Models.ViewModels.TimeRequest
{
    public class TimeOffReportDTO
    {
        public string user_name { get; set; }
    }
}
