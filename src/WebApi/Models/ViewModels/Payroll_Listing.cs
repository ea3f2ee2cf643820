namespace WebApi.Models.ViewModels
{
    public class Payroll_Listing
    {
    }
}
