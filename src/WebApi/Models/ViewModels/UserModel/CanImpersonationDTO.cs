/*
 * Carries one flag telling whether impersonation access is allowed.
 */
namespace WebApi.Models.ViewModels.UserModel
{
    public class CanImpersonationDTO
    {
        public bool can_access { get; set; }
    }
}
