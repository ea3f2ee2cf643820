/*
 * Declares task-management reads: a task bar summary, paged user tasks and projects, and limits
 * with schedule, mostly returned as untyped objects.
 */
using WebApi.Models.DataModels;
using WebApi.DataAccess;

namespace WebApi.DataAccess.Data.Repository
{
    public interface ITaskManagementRepository
    {

        /// <summary>
        /// isApp defaults to false.
        /// </summary>
        Task_Bar_Summary_DTO GetTaskBarSummary(bool isApp = false);

        /// <summary>
        /// projectId is nullable and defaults to -1, viewArchived defaults to false and isListing
        /// defaults to false.
        /// </summary>
        object GetUserTasks(
            int pageNo = 1,
            int pageSize = 10,
            string searchQuery = null,
            int? projectId = -1,
            bool? viewArchived = false,
            bool isListing = false);

        object GetProjectListing(
            int pageNo = 1,
            int pageSize = 10,
            string searchQuery = null,
            bool? viewArchived = false);

        object GetLimitAndSchedule();
        

    }
}
