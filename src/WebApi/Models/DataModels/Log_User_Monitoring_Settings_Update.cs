/*
 * Adds nothing to BaseEntity; every property it has is inherited from there.
 */
using WebApi.Models;

namespace WebApi.Models.DataModels
{
    public class Log_User_Monitoring_Settings_Update : BaseEntity
    {
    }
}
