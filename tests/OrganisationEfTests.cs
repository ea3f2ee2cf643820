/*
 * Checks repositories that query through an EF context built with no active user: department and
 * location searches with paging, the payroll department list, dropdown filters, and creating,
 * renaming and deleting edit-time categories. Rows are inserted without a tenant, so each test
 * appends a tag made from a fresh tenant number to its names, which keeps its rows apart from
 * those of other tests in the same database.
 */
using System.Linq;
using System.Threading.Tasks;
using WebApi.DataAccess.Data.Repository;
using Xunit;
using static WebApi.DataAccess.Tests.DatabaseFixture;

namespace WebApi.DataAccess.Tests
{
    [Collection("db")]
    public class OrganisationEfTests
    {
        private readonly DatabaseFixture _db;
        public OrganisationEfTests(DatabaseFixture db) => _db = db;

        [Fact]
        public void DepartmentGetAllSearchesLowercasedNamesAndPages()
        {
            var tag = "dep" + _db.NewTenant();
            foreach (var name in new[] { "Beta " + tag, "alpha " + tag, "Gamma other" })
                _db.Insert("Departments", new { department_name = name });
            var repository = new DepartmentRepository(_db.Context(null), null);

            // The upper-cased tag still matches, and names come back lowercased and sorted, so
            // "alpha" leads although "Beta" was inserted first; with page size 1, page 2 holds the
            // second match, so pages count from 1.
            Assert.Equal(new object[] { "alpha " + tag, "beta " + tag }, Column(repository.GetAll(10, 1, tag.ToUpper()), "department_name"));
            Assert.Equal(new object[] { "beta " + tag }, Column(repository.GetAll(1, 2, tag), "department_name"));
        }

        [Fact]
        public void PayrollRepositryGetAllListsDepartments()
        {
            var tag = "pay" + _db.NewTenant();
            var id = _db.Insert("Departments", new { department_name = "Sales " + tag });
            // Plain "Sales" lacks the tag, so the search returns only the tagged department's id.
            _db.Insert("Departments", new { department_name = "Sales" });

            var rows = new PayrollRepositry(_db.Context(null)).GetAll(10, 1, tag);

            Assert.Equal(new object[] { id }, Column(rows, "department_id"));
        }

        [Fact]
        public async Task LocationGetAllSearchesAndGetLocationFindsById()
        {
            var tag = "loc" + _db.NewTenant();
            var id = _db.Insert("Locations", new { location_name = "Berlin " + tag });
            _db.Insert("Locations", new { location_name = "Paris" });
            var repository = new LocationRepository(_db.Context(null));

            // GetAll lowercases the name while GetLocation returns it as stored, and an id that
            // matches no row gives null.
            Assert.Equal(new object[] { "berlin " + tag }, Column(repository.GetAll(10, 1, tag), "location_name"));
            Assert.Equal("Berlin " + tag, (await repository.GetLocation(id)).location_name);
            Assert.Null(await repository.GetLocation(-1));
        }

        [Fact]
        public void DropdownsFilterProjectsTasksAndDepartments()
        {
            var tag = "dd" + _db.NewTenant();
            var active = _db.Insert("Projects", new { project_title = "Apollo " + tag, project_status = "active" });
            _db.Insert("Projects", new { project_title = "Zeus " + tag, project_status = "closed" });
            _db.Insert("Projects", new { project_title = "Hermes " + tag, project_status = "active", is_deleted = true });
            _db.Insert("Tasks", new { project_id = tag, task_name = "Design", user_id = "7", status = "1" });
            _db.Insert("Tasks", new { project_id = tag, task_name = "Build", user_id = "8", status = "1" });
            _db.Insert("Tasks", new { project_id = tag, task_name = "Done", user_id = "7", status = "0" });
            _db.Insert("Departments", new { department_name = "Ops", location = tag });
            _db.Insert("Departments", new { department_name = "Ops", location = "elsewhere" });
            var repository = new DropdownRepository(_db.Context(null));

            // Only Apollo passes: Zeus is closed and Hermes is deleted.
            Assert.Equal(new object[] { active }, Column(repository.GetProjectsForDDL(tag), "project_id"));
            // A task must have the tag as project, user 7 and status "1": Build belongs to user 8
            // and Done has status "0"; names come back lowercased.
            Assert.Equal(new object[] { "design" }, Column(repository.GetTaskForDDL(tag, 7), "task_name"));
            // With the search "BU" the result is "build", whose row has user_id 8.
            Assert.Equal(new object[] { "build" }, Column(repository.GetTaskForDDL(tag, 7, "BU"), "task_name"));
            // Departments are matched on their location text, so only the Ops row whose location
            // is the tag comes back.
            Assert.Equal(new object[] { tag }, Column(repository.GetDepartmentsForDDL(tag), "location_id"));
        }

        [Fact]
        public async Task EditTimeCategoriesAreCreatedRenamedAndSoftDeleted()
        {
            var tag = "cat" + _db.NewTenant();
            var repository = new EditTimeCategoriesRepository(_db.Context(null), null);

            // Parent id 0 makes a top-level category; the child then points at parent.id.
            var parent = await repository.CreateCategory(0, "Travel " + tag);
            var child = await repository.CreateCategory(parent.id, "Train " + tag);
            await repository.UpdateCategory(child.id, "Rail " + tag);
            var listed = (await repository.GetCategoriesList()).Where(c => c.category_name.EndsWith(tag)).ToList();

            // The list gives the parent first, then the child under its new name.
            Assert.Equal(new[] { "Travel " + tag, "Rail " + tag }, listed.Select(c => c.category_name));
            Assert.Equal(parent.id, listed[1].parent_id);
            // A null name and an unknown id both make the calls return null instead of a category.
            Assert.Null(await repository.CreateCategory(0, null));
            Assert.Null(await repository.UpdateCategory(-1, "none"));

            await repository.DeleteCategory(child.id);
            Assert.DoesNotContain(await repository.GetCategoriesList(), c => c.id == child.id);
            // DeleteCategory hides the child from the list while its row stays, with is_deleted 1.
            Assert.Equal(1, _db.Scalar<int>("SELECT is_deleted FROM Edit_Time_Categories WHERE id = @id", new { child.id }));
        }
    }
}
