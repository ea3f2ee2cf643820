/*
 * Integration tests for the Get methods of the request repositories, plus the evaluation pending
 * list and the leave balance query, each run on seeded rows of a fresh tenant. Every repository is
 * built on a context and a user identity for that tenant and, in most tests, an SP_Call over the
 * same context. Seeds mix rows that must come back with rows of another user, status, tenant or
 * date. Each assertion thus pins down which filter removes which row, and also covers paging and
 * text search.
 */
using System;
using System.Collections;
using System.Linq;
using WebApi.DataAccess.Data.Repository;
using Xunit;
using static WebApi.DataAccess.Tests.DatabaseFixture;

namespace WebApi.DataAccess.Tests
{
    [Collection("db")]
    public class RequestEfTests
    {
        private readonly DatabaseFixture _db;
        public RequestEfTests(DatabaseFixture db) => _db = db;

        [Fact]
        public void EditTimeGetFiltersStatusUserAndEachDateBound()
        {
            int t = _db.NewTenant(), other = _db.NewTenant();
            var early = _db.Insert("Edit_Time_Requests", new { tenant_id = t, user_id = 1, date = new DateTime(2024, 3, 1), minutes = 30, status = "Pending" });
            var late = _db.Insert("Edit_Time_Requests", new { tenant_id = t, user_id = 2, date = new DateTime(2024, 3, 5), minutes = 45, status = "Pending" });
            _db.Insert("Edit_Time_Requests", new { tenant_id = t, user_id = 1, date = new DateTime(2024, 3, 2), status = "Approved" });
            _db.Insert("Edit_Time_Requests", new { tenant_id = t, user_id = 1, date = new DateTime(2024, 3, 2), status = "Pending", is_deleted = true });
            _db.Insert("Edit_Time_Requests", new { tenant_id = other, user_id = 1, date = new DateTime(2024, 3, 2), status = "Pending" });
            // The identity is user 1, yet Get("Pending") is expected to return user 2's request
            // too, so this Get is not limited to the caller's own rows.
            var context = _db.Context(_db.User(t, 1));
            var repository = new EditTimeRequestRepository(context, _db.User(t, 1), new SP_Call(context));

            // OrderBy makes the check independent of the order in which Get returns rows.
            Assert.Equal(new[] { early, late }, repository.Get("Pending").Select(r => r.id).OrderBy(id => id));
            Assert.Equal(new[] { 30 }, repository.Get("Pending", userId: 1).Select(r => r.minutes));
            // Both bounds are inclusive: a from-date of March 5 keeps the March 5 request, and a
            // to-date of March 1 keeps the March 1 one.
            Assert.Equal(new[] { late }, repository.Get("Pending", _date_from: new DateTime(2024, 3, 5)).Select(r => r.id));
            Assert.Equal(new[] { early }, repository.Get("Pending", _date_to: new DateTime(2024, 3, 1)).Select(r => r.id));
            // Page 2 with size 1 holds the second of the two pending requests.
            Assert.Single(repository.Get("Pending", pageNo: 2, pageSize: 1));
        }

        [Fact]
        public void FlexTimeGetListsOwnRequestsWithCompensations()
        {
            int t = _db.NewTenant();
            // Its requester is user 5, the identity the repository runs as; user 6's row must not
            // show, unlike in the edit time Get.
            var mine = _db.Insert("Flex_Time_Requests", new { tenant_id = t, user_id = 5, minutes = 60, date = new DateTime(2024, 4, 2), reason = "dentist", status = "Pending" });
            _db.Insert("Flex_Time_Requests", new { tenant_id = t, user_id = 6, date = new DateTime(2024, 4, 2), status = "Pending" });
            _db.Insert("Flex_Time_Requests", new { tenant_id = t, user_id = 5, date = new DateTime(2024, 4, 2), status = "Approved" });
            var may = _db.Insert("Flex_Time_Requests", new { tenant_id = t, user_id = 5, date = new DateTime(2024, 5, 2), status = "Pending" });
            // Two compensations tied to the April request, counted below through
            // makeup_compensation.
            foreach (var minutes in new[] { 20, 40 })
                _db.Insert("Flex_Time_Request_Makeup_Compensations", new { tenant_id = t, flex_time_request_id = mine, date = new DateTime(2024, 4, 3), minutes });
            var context = _db.Context(_db.User(t, 5));

            var repository = new FlexTimeRepository(context, _db.User(t, 5), new SP_Call(context));
            var rows = repository.Get("Pending", _date_from: new DateTime(2024, 4, 1), _date_to: new DateTime(2024, 4, 30));

            Assert.Equal(new object[] { mine }, Column(rows, "id"));
            Assert.Equal(2, ((ICollection)Column(rows, "makeup_compensation")[0]).Count);
            // With only a from-date, both of user 5's pending requests come back, the May one
            // first.
            Assert.Equal(new object[] { may, mine }, Column(repository.Get("Pending", _date_from: new DateTime(2024, 4, 1)), "id"));
            // Page size 1 keeps the first row of that order, the May request.
            Assert.Equal(new object[] { may }, Column(repository.Get("Pending", pageSize: 1), "id"));
            // The search matches text inside the reason, here "dentist".
            Assert.Equal(new object[] { mine }, Column(repository.Get("Pending", searchQuery: "dent"), "id"));
        }

        [Fact]
        public void OverTimeGetAppliesRangeOnlyWithBothBounds()
        {
            int t = _db.NewTenant();
            var april = _db.Insert("Over_Time_Requests", new { tenant_id = t, user_id = 5, minutes = 90, date = new DateTime(2024, 4, 2), reason = "training", status = "Pending" });
            var may = _db.Insert("Over_Time_Requests", new { tenant_id = t, user_id = 5, minutes = 30, date = new DateTime(2024, 5, 2), status = "Pending" });
            _db.Insert("Over_Time_Requests", new { tenant_id = t, user_id = 6, date = new DateTime(2024, 4, 2), status = "Pending" });
            var context = _db.Context(_db.User(t, 5));
            var repository = new OverTimeRepository(context, _db.User(t, 5), new SP_Call(context));

            // With both bounds given, only the April request is returned.
            Assert.Equal(new object[] { april }, Column(repository.Get("Pending", startDate: new DateTime(2024, 4, 1), endDate: new DateTime(2024, 4, 30)), "id"));
            // With only startDate, both requests come back, April first.
            Assert.Equal(new object[] { april, may }, Column(repository.Get("Pending", startDate: new DateTime(2024, 4, 1)), "id"));
            // The search matches text inside the reason, "training".
            Assert.Equal(new object[] { april }, Column(repository.Get("Pending", searchQuery: "train"), "id"));
        }

        [Fact]
        public void TimeOffGetKeepsOwnRequestsInsideTheRange()
        {
            int t = _db.NewTenant();
            // Kept because it starts and ends inside June.
            var inside = _db.Insert("Time_Off_Requests", new { tenant_id = t, user_id = 5, type = "Vacation", start_date = new DateTime(2024, 6, 3), end_date = new DateTime(2024, 6, 4), status = "Approved" });
            // Starts in June but ends in July, so a request must lie wholly inside the range to be
            // returned.
            _db.Insert("Time_Off_Requests", new { tenant_id = t, user_id = 5, type = "Vacation", start_date = new DateTime(2024, 6, 28), end_date = new DateTime(2024, 7, 2), status = "Approved" });
            _db.Insert("Time_Off_Requests", new { tenant_id = t, user_id = 6, type = "Sick", start_date = new DateTime(2024, 6, 3), end_date = new DateTime(2024, 6, 3), status = "Approved" });
            var context = _db.Context(_db.User(t, 5));

            // The positional arguments are status "Approved", page 1, size 10, no search, then the
            // June bounds.
            var rows = new TimeOffTRepository(context, _db.User(t, 5), new SP_Call(context)).Get("Approved", 1, 10, null, new DateTime(2024, 6, 1), new DateTime(2024, 6, 30)).ToList();

            Assert.Equal(new[] { inside }, rows.Select(r => r.id));
            Assert.Equal("Vacation", rows[0].type);
        }

        [Fact]
        public void EvaluationGetAndPendingListFollowStatusApprovalAndRequester()
        {
            int t = _db.NewTenant();
            var active = _db.Insert("Users", new { tenant_id = t, user_name = "Ann", status = 1 });
            // Bob's status 0 removes his request from the manager's pending list.
            var inactive = _db.Insert("Users", new { tenant_id = t, user_name = "Bob", status = 0 });
            var manager = _db.Insert("Users", new { tenant_id = t, user_name = "Max", status = 1 });
            var pending = _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = active, evaluation_date = new DateTime(2024, 2, 1), type = "Yearly", status = "Pending" });
            // Same requester but with a decided approval: it still shows in her own list, not in
            // the manager's.
            var decided = _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = active, evaluation_date = new DateTime(2024, 2, 2), status = "Pending" });
            var fromInactive = _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = inactive, evaluation_date = new DateTime(2024, 2, 1), status = "Pending" });
            // Status Done and no approval row, so it is absent from both lists.
            _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = active, evaluation_date = new DateTime(2024, 2, 1), status = "Done" });
            var fromAl = _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = _db.Insert("Users", new { tenant_id = t, user_name = "Al", status = 1 }), evaluation_date = new DateTime(2024, 2, 3), status = "Pending" });
            // Every approval names Max as approver, and is_pending decides whether he still sees
            // the request.
            foreach (var (request, is_pending) in new[] { (pending, true), (decided, false), (fromInactive, true), (fromAl, true) })
                _db.Insert("Evaluation_Request_Approvals", new { tenant_id = t, evaluation_request_id = request, user_id = manager, is_pending });

            var ofActive = _db.Context(_db.User(t, active));
            // The third constructor argument is null, so these evaluation calls are expected to
            // run without an SP_Call.
            Assert.Equal(new object[] { pending, decided }, Column(new EvaluationRepository(ofActive, _db.User(t, active), null).Get("Pending"), "id"));
            // A one-day range on February 1 drops the February 2 request.
            Assert.Equal(new object[] { pending }, Column(new EvaluationRepository(ofActive, _db.User(t, active), null)
                .Get("Pending", startDate: new DateTime(2024, 2, 1), endDate: new DateTime(2024, 2, 1)), "id"));

            var ofManager = _db.Context(_db.User(t, manager));
            var repository = new EvaluationRepository(ofManager, _db.User(t, manager), null);
            var rows = repository.ShowPendingEvaluationRequestToUpperLevelManagement();
            // The manager sees only pending approvals of active requesters, Al's and Ann's, with
            // Al first.
            Assert.Equal(new object[] { fromAl, pending }, Column(rows, "evaluation_request_id"));
            Assert.Equal(new object[] { "Al", "Ann" }, Column(rows, "user_name"));
            // Page size 1 keeps only the first row, Al's.
            Assert.Equal(new object[] { "Al" }, Column(repository.ShowPendingEvaluationRequestToUpperLevelManagement(pageSize: 1), "user_name"));
            Assert.Equal(new object[] { pending }, Column(repository.ShowPendingEvaluationRequestToUpperLevelManagement(searchQuery: "Ann"), "evaluation_request_id"));
        }

        [Fact]
        public void GetPvtPstJoinsScheduleAndUserBalances()
        {
            int t = _db.NewTenant();
            // Available balances come from the Users row (12.5 paid, 4 sick), while taken and
            // carry-over figures come from the Schedules row.
            var user = _db.Insert("Users", new { tenant_id = t, user_paid_leave_balance = 12.5, user_sick_leave_balance = 4 });
            _db.Insert("Schedules", new { tenant_id = t, user_id = user, schedule_paid_offdays_taken = 3, schedule_sick_offdays_taken = 1, pvt_cf_balance = 2, pst_cf_balance = 0.5 });
            // A schedule of the same user under another tenant; its 9 taken days must not leak
            // into the result.
            _db.Insert("Schedules", new { tenant_id = _db.NewTenant(), user_id = user, schedule_paid_offdays_taken = 9 });
            var context = _db.Context(_db.User(t, user));

            var balances = new TimeOffTRepository(context, _db.User(t, user), new SP_Call(context)).GetPVTPST();

            Assert.Equal((12.5, 4d, 3d, 1d, 2d, 0.5), (balances.pvt_available, balances.pst_available, balances.pvt_taken, balances.pst_taken, balances.pvt_carry_over, balances.pst_carry_over));
        }
    }
}
