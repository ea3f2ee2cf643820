

/*
 * Holds the database context, the active user and the stored-procedure caller that its constructor
 * receives; the class declares no methods that use them.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using WebApi.Models.DataModels;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models.ViewModels;
using WebApi.Models.ViewModels.ImmediateEvaluation;
using Dapper;
using SPName = WebApi.DataAccess.StoredProcedure.SPName;
using WebApi.Models;
using WebApi.Models.DataModels.UserModels;

namespace WebApi.DataAccess.Data.Repository
{
    public class ImmediateEvaluationRepository : IImmediateEvaluationRepository
    {
        private readonly ApplicationDbContext _context;
        private ActiveUser _activeUser;
        private ISP_Call _sp_Call;

        public ImmediateEvaluationRepository(ApplicationDbContext context, ActiveUser activeUser, ISP_Call sp_Call)
        {
            _context = context;
            _activeUser = activeUser;
            _sp_Call = sp_Call;
        }

    }
}
