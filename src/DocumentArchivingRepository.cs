/*
 * Reads document-archiving user rows from a stored procedure. The caller's user id and company key
 * come from the injected ActiveUser, and the location, department, user and status filters come
 * from the arguments.
 */
using Dapper;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models.DataModels;
using WebApi.Models.DataModels.DocumentArchiving;
using WebApi.Models.DataModels.UserModels;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System;

namespace WebApi.DataAccess.Data.Repository
{
    public class DocumentArchivingRepository : IDocumentArchivingRepository
    {
        private readonly ApplicationDbContext _context;
        private ISP_Call _sp_Call;
        ActiveUser _activeUser;
        
        public DocumentArchivingRepository(ApplicationDbContext context, ISP_Call sp_Call, ActiveUser activeUser)
        {
            _context = context;
            _sp_Call = sp_Call;
            _activeUser = activeUser;
        }

        public List<documentArchivingUsers> GetListOfUsers(string _location,string _departments = null ,string _users = null ,string _user_status = null)
        {
            try
            {
                var param = new DynamicParameters();
                param.Add("userId", _users);
                param.Add("AciveUserId", _activeUser.UserId);
                param.Add("departmentIds", _departments);
                param.Add("locationIds", _location);
                param.Add("userStatus", _user_status);
			    param.Add("userStatus", _user_status);
                param.Add("tenantId", _activeUser.company_key);
                // Paging is fixed at page 0 with size 1. This method does not decide how the
                // procedure treats these values.
                param.Add("pageNo", 0);
                param.Add("pageSize", 1);
                
                

                // ToList turns the procedure result into a list. If the call throws, the catch
                // below returns null, so callers must handle a null list rather than an exception.
                return _sp_Call.ReturnList<documentArchivingUsers>(SPName.GetDocumentArchivingUsersData, param).ToList();
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
}
