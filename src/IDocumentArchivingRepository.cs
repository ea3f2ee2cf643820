/*
 * Declares one lookup that returns a concrete List of documentArchivingUsers, filtered by four
 * optional strings that all default to null.
 */
using System.Collections.Generic;
using WebApi.Models.DataModels.DocumentArchiving;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IDocumentArchivingRepository
    {
        List<documentArchivingUsers> GetListOfUsers(string _location = null, string _departments = null, string _users = null, string _user_status = null);
    }
}
