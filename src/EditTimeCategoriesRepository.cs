/*
 * Manages edit-time categories through the EF Core context. It lists categories that are not
 * soft-deleted, adds new ones under a parent id, renames them, and soft-deletes them by setting
 * is_deleted. Each write is saved at once with SaveChangesAsync and returns the changed entity. It
 * returns null when the name is null or the id is not found.
 */
using WebApi.DataAccess;
using WebApi.Models.DataModels.TimeRequests;
using WebApi.Models.DataModels.UserModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System;

namespace WebApi.DataAccess.Data.Repository
{
    public class EditTimeCategoriesRepository : IEditTimeCategoriesRepository
    {
        private readonly ApplicationDbContext _context;
        ActiveUser _activeUser;

        public EditTimeCategoriesRepository(ApplicationDbContext context, ActiveUser activeUser)
        {            
            _context = context;
            _activeUser = activeUser;
        }

        public async Task<List<EditTimeCategoriesViewModel>> GetCategoriesList()
        {
            // Projects straight into the view model, so only id, name and parent id are read, and
            // rows flagged is_deleted are left out.
            var categoriesList = await _context.Edit_Time_Categories.Where(d => d.is_deleted == false)
                                .Select(s => new EditTimeCategoriesViewModel
                                {
                                    id = s.id,
                                    category_name = s.category_name,
                                    parent_id = s.parent_id
                                }).ToListAsync();

            if (categoriesList != null)
            {
                return categoriesList;
            }

            return null;


        }

        public async Task<EditTimeCategories> CreateCategory(int parentId, string categoryName)
        {
            // A null name creates nothing and returns null. An empty string still gets inserted.
            if (categoryName != null)
            {

                var editTimeCategory = new EditTimeCategories()
                {
                    category_name = categoryName,
                    parent_id = parentId
                };

                // Marking the entry as Added makes SaveChangesAsync insert it. The same instance
                // is then returned to the caller.
                _context.Entry(editTimeCategory).State = EntityState.Added;
                await _context.SaveChangesAsync();

                return editTimeCategory;
            }

            return null;
        }

        public async Task<EditTimeCategories> UpdateCategory(int id, string categoryName)
        {
            var categoryData = await _context.Edit_Time_Categories.Where(t => t.id == id).FirstOrDefaultAsync();
            if (categoryData != null)
            {
                // Only the name changes here, and parent_id keeps its stored value.
                categoryData.category_name = categoryName;
                _context.Entry(categoryData).State = EntityState.Modified;
                await _context.SaveChangesAsync();
                return categoryData;
            }
            return null;
        }

        public async Task<EditTimeCategories> DeleteCategory(int id)
        {
            var categoryData = await _context.Edit_Time_Categories.Where(t => t.id == id).FirstOrDefaultAsync();
            if (categoryData != null)
            {
                // Deletion is soft, so the row stays in the table. The is_deleted filter in
                // GetCategoriesList then hides it from the list.
                categoryData.is_deleted = true;
                _context.Entry(categoryData).State = EntityState.Modified;
                await _context.SaveChangesAsync();
                return categoryData;
            }
            return null;
        }
    }
}
