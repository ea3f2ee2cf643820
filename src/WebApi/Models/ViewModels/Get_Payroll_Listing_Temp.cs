namespace WebApi.Models.ViewModels
{
    public class Get_Payroll_Listing_Temp
    {
    }
}
