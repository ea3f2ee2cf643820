namespace WebApi.Models.DataModels.DocumentArchiving
{
    public class documentArchivingUsers
    {
    }
}
