/*
 * Declares asynchronous list, create, rename and delete operations on edit-time categories; every
 * method returns a Task that callers must await.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WebApi.Models.DataModels.TimeRequests;

namespace WebApi.DataAccess.Data.Repository
{
    public interface IEditTimeCategoriesRepository
    {
        Task<List<EditTimeCategoriesViewModel>> GetCategoriesList();
        /// <summary>
        /// Creation needs a parent id as well as the name, while update and delete are keyed by the
        /// category's own id.
        /// </summary>
        Task<EditTimeCategories> CreateCategory(int parentId, string categoryName);
        Task<EditTimeCategories> UpdateCategory(int id,string categoryName);
        Task<EditTimeCategories> DeleteCategory(int id);
    }
}
