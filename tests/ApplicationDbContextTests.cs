/*
 * Checks two rules of ApplicationDbContext on the shared test database: queries return only the
 * active user's tenant and skip rows marked is_deleted, and SaveChanges stamps added rows with
 * that user's tenant, id and name and turns Remove into a soft delete. Each test takes a fresh
 * tenant number, so rows left by other tests never match.
 */
using System;
using System.Linq;
using WebApi.Models.DataModels;
using WebApi.Models.DataModels.TimeRequests;
using Xunit;

namespace WebApi.DataAccess.Tests
{
    [Collection("db")]
    public class ApplicationDbContextTests
    {
        private readonly DatabaseFixture _db;
        public ApplicationDbContextTests(DatabaseFixture db) => _db = db;

        [Fact]
        public void QueriesHideOtherCompaniesAndDeletedRows()
        {
            int t = _db.NewTenant();
            // Of the three rows only "Mine" is both in tenant t and not deleted; "Theirs" sits in
            // a second fresh tenant.
            foreach (var (tenant_id, title, is_deleted) in new[] { (t, "Mine", false), (t, "Deleted", true), (_db.NewTenant(), "Theirs", false) })
                _db.Insert("Calendar_Events", new { tenant_id, title, is_deleted, start_date = DateTime.Today, end_date = DateTime.Today });

            Assert.Equal(new[] { "Mine" }, _db.Context(_db.User(t, 1)).Calendar_Events.Select(e => e.title));
        }

        [Fact]
        public void AddedRowsAreStampedAndRemoveSoftDeletes()
        {
            int t = _db.NewTenant();
            var context = _db.Context(_db.User(t, 42));
            // The 999 given here must not survive: the first assertion expects tenant t, taken
            // from the context user, in the stored row.
            var request = new Over_Time_Request { tenant_id = 999, user_id = 42, date = DateTime.Today, status = "Pending" };
            context.Over_Time_Requests.Add(request);
            context.SaveChanges();

            Assert.Equal((t, 42, "tester"), (_db.Scalar<int>("SELECT tenant_id FROM Over_Time_Requests WHERE id = @id", new { request.id }),
                _db.Scalar<int>("SELECT created_by FROM Over_Time_Requests WHERE id = @id", new { request.id }),
                _db.Scalar<string>("SELECT created_by_name FROM Over_Time_Requests WHERE id = @id", new { request.id })));
            Assert.NotNull(_db.Scalar<DateTime?>("SELECT created_date FROM Over_Time_Requests WHERE id = @id", new { request.id }));

            context.Over_Time_Requests.Remove(request);
            context.SaveChanges();

            // Remove keeps the row and sets is_deleted to 1, and a new context then returns none
            // of the tenant's requests.
            Assert.Equal(1, _db.Scalar<int>("SELECT is_deleted FROM Over_Time_Requests WHERE id = @id", new { request.id }));
            Assert.Empty(_db.Context(_db.User(t, 42)).Over_Time_Requests);
        }
    }
}
