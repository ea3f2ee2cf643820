/*
 * Reads task-bar, schedule, task and project data for the signed-in user by calling stored
 * procedures through ISP_Call. Each call sends the injected ActiveUser's id, and the task and
 * project calls also send its company_key as tenant. Single-row reads return the first row, or
 * null when none comes back, and list reads return every row as a List. Rows requested as object
 * arrive untyped, so callers get whatever columns the procedure returns.
 */
using System.Linq;
using Dapper;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.ViewModels;

namespace WebApi.DataAccess.Data.Repository
{
    public class TaskManagementRepository : ITaskManagementRepository
    {
        #region Ctor & DI

        private readonly ApplicationDbContext _context;
        private ActiveUser _activeUser;
        private ISP_Call _sp_Call;

        public TaskManagementRepository(ApplicationDbContext context, ActiveUser activeUser, ISP_Call sp_Call)
        {
            _context = context;
            _activeUser = activeUser;
            _sp_Call = sp_Call;
        }

        #endregion

        public Task_Bar_Summary_DTO GetTaskBarSummary(bool isApp = false)
        {
            var param = new DynamicParameters();
            param.Add("activeUserId", _activeUser.UserId);
            param.Add("isApp", isApp);
            // FirstOrDefault yields null when the procedure returns no rows, so callers must
            // handle a missing summary.
            return _sp_Call.ReturnList<Task_Bar_Summary_DTO>(SPName.TaskBarySummary, param).FirstOrDefault();
        }

        public object GetLimitAndSchedule()
        {
            var param = new DynamicParameters();
            param.Add("userId", _activeUser.UserId);
            return _sp_Call.ReturnList<object>(SPName.CheckLimitsAndSchedule, param).FirstOrDefault();
        }

        /// <summary>
        /// projectId and viewArchived are nullable: a caller passing null sends a database null,
        /// while leaving them out sends -1 and false.
        /// </summary>
        public object GetUserTasks(int pageNo = 1, int pageSize = 10, string searchQuery = null, int? projectId = -1, bool? viewArchived = false, bool isListing = false)
        {
            var param = new DynamicParameters();
            param.Add("activeUserId", _activeUser.UserId);
            param.Add("tenantId", _activeUser.company_key);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            param.Add("searchQuery", searchQuery);
            param.Add("projectId", projectId);
            param.Add("viewArchived", viewArchived);

            // Both branches send the same parameters, and isListing only chooses which procedure
            // reads them.
            if (isListing) return _sp_Call.ReturnList<object>(SPName.GetTasksListing, param).ToList();
            return _sp_Call.ReturnList<object>(SPName.GetUserTasks, param).ToList();
        }

        public object GetProjectListing(int pageNo = 1, int pageSize = 10, string searchQuery = null, bool? viewArchived = false)
        {
            var param = new DynamicParameters();
            param.Add("activeUserId", _activeUser.UserId);
            param.Add("tenantId", _activeUser.company_key);
            param.Add("pageNo", pageNo);
            param.Add("pageSize", pageSize);
            param.Add("searchQuery", searchQuery);
            param.Add("viewArchived", viewArchived);
            return _sp_Call.ReturnList<object>(SPName.GetProjectListing, param).ToList();
        }
    }
}
