/*
 * Integration tests that run ReportsRepository against the database behind the shared
 * DatabaseFixture. Each test seeds rows under a fresh tenant id, builds a repository bound to that
 * tenant and a user, calls one report method, and checks either the returned rows or the stored
 * table. Most seeds also add rows that must drop out, such as soft-deleted rows, rows of a second
 * tenant or rows outside the date range. Each assertion therefore checks both the arithmetic and
 * the filters. The xUnit "db" collection gives these classes one shared fixture and runs them one
 * at a time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WebApi.DataAccess.Data.Repository;
using WebApi.DataAccess.StoredProcedure;
using WebApi.Models.Report;
using Xunit;
using static WebApi.DataAccess.Tests.DatabaseFixture;

namespace WebApi.DataAccess.Tests
{
    [Collection("db")]
    public class ReportsRepositoryTests
    {
        private readonly DatabaseFixture _db;
        public ReportsRepositoryTests(DatabaseFixture db) => _db = db;

        /// <summary>
        /// Builds a new repository for tenant t acting as the given user. The SP_Call wraps the
        /// same context the repository receives, so both work with the one identity taken from
        /// _db.User.
        /// </summary>
        private ReportsRepository Repo(int t, int user = 1)
        {
            var context = _db.Context(_db.User(t, user));
            return new ReportsRepository(context, new SP_Call(context), _db.User(t, user));
        }

        /// <summary>
        /// Ann and Bob at location 1, Cid at 2; March rows count, April, deleted and foreign ones not.
        /// </summary>
        private (int t, int ann, int bob) Attendance()
        {
            // March totals at location 1 are Ann 60 + 120 = 180 minutes with 30 of PTO, and Bob
            // 90. Cid's 10 minutes sit at location 2, and the April row adds 500 for Ann only when
            // no end date is given.
            int t = _db.NewTenant();
            int ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann", location_id = 1 });
            int bob = _db.Insert("Users", new { tenant_id = t, user_name = "Bob", location_id = 1 });
            int cid = _db.Insert("Users", new { tenant_id = t, user_name = "Cid", location_id = 2 });
            foreach (var (user, day, minutes, pto) in new[] { (ann, 1, 60, 30), (ann, 2, 120, 0), (bob, 1, 90, 0), (cid, 1, 10, 0) })
                _db.Insert("Attendance", new { tenant_id = t, user_id = user, date = new DateTime(2024, 3, day), minutes, pto_minutes = pto });
            _db.Insert("Attendance", new { tenant_id = t, user_id = ann, date = new DateTime(2024, 4, 1), minutes = 500 });
            // Soft-deleted, so no report may count its 500 minutes.
            _db.Insert("Attendance", new { tenant_id = t, user_id = ann, date = new DateTime(2024, 3, 3), minutes = 500, is_deleted = true });
            // Same user id under a second tenant, showing that reports are scoped by tenant and
            // not just by user id.
            _db.Insert("Attendance", new { tenant_id = _db.NewTenant(), user_id = ann, date = new DateTime(2024, 3, 3), minutes = 500 });
            return (t, ann, bob);
        }

        [Fact]
        public void AddStoresTheScheduleUnderTheTenant()
        {
            int t = _db.NewTenant();
            // Repo(t, 7) acts as user 7, and the expected string shows that id stored as
            // created_by.
            Repo(t, 7).Add(new ReportScheduleDTO { report_name = "Attendance", frequency = "Weekly", send_to = "a@x.io", next_send_date = new DateTime(2024, 5, 6) });

            // CONCAT_WS joins the columns with "|" and DATE() drops the time part, so one string
            // compares every stored field.
            Assert.Equal("Attendance|Weekly|a@x.io|2024-05-06|7", _db.Scalar<string>("SELECT CONCAT_WS('|', report_name, frequency, send_to, " +
                "DATE(next_send_date), created_by) FROM ReportSchedules WHERE tenant_id = @t", new { t }));
        }

        [Fact]
        public void GetAttendanceUsersTotalsTheRange()
        {
            var (t, _, _) = Attendance();
            // The "1" in second position matches Ann's and Bob's location_id, so Cid drops out,
            // and the range keeps only the March rows.
            var rows = Repo(t).GetAttendanceUsers(null, "1", null, "2024-03-01", "2024-03-31");

            Assert.Equal(new object[] { "Ann", "Bob" }, Column(rows, "user_name"));
            // Totals are compared as long, so the sums must come back as 64-bit integers; a boxed
            // 180 and 180L are not equal.
            Assert.Equal(new object[] { 180L, 90L }, Column(rows, "minutes"));
            Assert.Equal(new object[] { 30L, 0L }, Column(rows, "pto_minutes"));
        }

        [Fact]
        public void AttendanceReportPagesSearchesAndPicksTheUser()
        {
            var (t, ann, bob) = Attendance();
            var repo = Repo(t);

            // Page 1 with size 1 holds only Ann, and the details carry her days, 60 and 120.
            var first = repo.AttendanceReport(null, "1", null, "2024-03-01", "2024-03-31", 1, 1);
            Assert.Equal(new[] { (ann, 180) }, first.summary.Select(s => (s.user_id, s.minutes)));
            Assert.Equal(new[] { 60, 120 }, first.details.Select(d => d.minutes));
            // With userToFetch set to Ann and findAnotherUser true, the details move on to the
            // next user, Bob.
            var next = repo.AttendanceReport(null, "1", null, "2024-03-01", "2024-03-31", userToFetch: ann, findAnotherUser: true);
            Assert.Equal(new[] { (bob, 90) }, next.details.Select(d => (d.user_id, d.minutes)));
            // There is no location or range here, and the search "ob" matches only Bob's name.
            Assert.Equal(new[] { "Bob" }, repo.AttendanceReport(null, null, null, null, null, _search_query: "ob").summary.Select(s => s.user_name));
        }

        [Fact]
        public void ExportAttendanceReportListsAllUsersAndOnesDays()
        {
            var (t, ann, bob) = Attendance();

            // The summary keeps every matching user, while userToFetch limits the details to Bob's
            // single day.
            var report = Repo(t).ExportAttendanceReport(null, "1", null, "2024-03-01", "2024-03-31", userToFetch: bob);

            Assert.Equal(new[] { ann, bob }, report.summary.Select(s => s.user_id));
            Assert.Equal(new[] { (bob, new DateTime(2024, 3, 1), 90) }, report.details.Select(d => (d.user_id, d.date, d.minutes)));
        }

        [Fact]
        public void ExportAttendanceReportToExcelGivesDaysOrTotals()
        {
            var (t, _, _) = Attendance();
            var repo = Repo(t);

            // Without a mode argument there is one row per user and day, ordered by name and then
            // day.
            var full = repo.ExportAttendanceReportToExcel(null, "1", null, "2024-03-01", "2024-03-31");
            Assert.Equal(new[] { ("Ann", 1, 60), ("Ann", 2, 120), ("Bob", 1, 90) }, full.Select(r => (r.user_name, r.date.Value.Day, r.minutes)));
            // "Summary" with no end date gives one row per user with a null date. Ann's 680 is 60
            // + 120 plus the 500 April row, and the deleted and foreign rows still stay out.
            var totals = repo.ExportAttendanceReportToExcel(null, "1", null, "2024-03-01", null, null, "Summary");
            Assert.Equal(new[] { ("Ann", (DateTime?)null, 680), ("Bob", null, 90) }, totals.Select(r => (r.user_name, r.date, r.minutes)));
        }

        [Fact]
        public async Task GetDeactivatedUsersReportListsInactiveUsersOfTheTenant()
        {
            int t = _db.NewTenant();
            _db.Insert("Users", new { tenant_id = t, user_name = "Dan", status = 0, department_id = 7, deactivation_date = new DateTime(2024, 5, 1) });
            _db.Insert("Users", new { tenant_id = t, user_name = "Eve", status = 1, department_id = 7 });
            _db.Insert("Users", new { tenant_id = t, user_name = "Fay", status = 0, department_id = 8 });
            _db.Insert("Users", new { tenant_id = _db.NewTenant(), user_name = "Gus", status = 0, department_id = 7 });

            // Only Dan matches: Eve has status 1, Fay is in department 8 and Gus belongs to
            // another tenant.
            var rows = (await Repo(t).GetDeactivatedUsersReport(t, null, "7", null, null)).ToList();

            Assert.Equal(new[] { ("Dan", (DateTime?)new DateTime(2024, 5, 1)) }, rows.Select(r => (r.user_name, r.deactivation_date)));
        }

        [Fact]
        public void GetDepartmentsReportCountsUsersOfTheCompanysDepartments()
        {
            int t = _db.NewTenant();
            int loc = _db.Insert("Locations", new { tenant_id = t, location_name = "Main" });
            // The department stores its location as text holding the location id, so the filter
            // value is loc.ToString().
            int sales = _db.Insert("Departments", new { tenant_id = t, department_name = "Sales", location = loc.ToString() });
            // Points at no seeded location, so HR must not appear.
            _db.Insert("Departments", new { tenant_id = t, department_name = "HR", location = "999" });
            _db.Insert("Departments", new { tenant_id = _db.NewTenant(), department_name = "Ops", location = loc.ToString() });
            int me = _db.Insert("Users", new { tenant_id = t, department_id = sales });
            _db.Insert("Users", new { tenant_id = t, department_id = sales });
            _db.Insert("Users", new { tenant_id = t, department_id = sales, is_deleted = true });

            // Acts as a Sales user. The count of 2 leaves out the soft-deleted third user, and
            // location_name comes from the Locations row.
            var rows = Repo(t, me).GetDepartmentsReport(loc.ToString(), null);

            Assert.Equal(new[] { ("Sales", "Main", 2) }, rows.Select(r => (r.department_name, r.location_name, r.number_of_users)));
        }

        [Fact]
        public void TimeOffStatusLogsListsDecisionsInTheRange()
        {
            int t = _db.NewTenant();
            int ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann" });
            int max = _db.Insert("Users", new { tenant_id = t, user_name = "Max" });
            foreach (var (month, pending, status) in new[] { (6, false, "Approved"), (6, true, "Pending"), (7, false, "Rejected") })
            {
                int request = _db.Insert("Time_Off_Requests", new { tenant_id = t, user_id = ann, type = "Vacation", start_date = new DateTime(2024, month, 3), end_date = new DateTime(2024, month, 4) });
                _db.Insert("Time_Off_Approvals", new { tenant_id = t, time_off_request_id = request, user_id = max, is_pending = pending, status });
            }

            // In the June range the approved June decision stays, while the still-pending June
            // approval and the July rejection drop out.
            var rows = Repo(t).TimeOffStatusLogs(null, 1, 10, null, null, "2024-06-01", "2024-06-30");

            Assert.Equal(new[] { ("Ann", "Max", "Vacation", 3, "Approved") }, rows.Select(r => (r.user_name, r.approver_name, r.type, r.start_date.Day, r.status)));
        }

        [Fact]
        public async Task GetReportRunsTheEditTimeReportProcedure()
        {
            int t = _db.NewTenant();
            int ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann" });
            foreach (var (status, minutes) in new[] { ("Pending", 30), ("Approved", 45) })
                _db.Insert("Edit_Time_Requests", new { tenant_id = t, user_id = ann, date = new DateTime(2024, 3, 4), minutes, status });

            // Runs the edit time report procedure chosen through SPName. The "Pending" status
            // keeps the 30-minute request and drops the approved 45.
            var rows = await Repo(t).GetReport(t, 1, 10, null, null, null, "Pending", null, null, null, null, SPName.GetEditTimeRequestsReport);

            Assert.Equal(new[] { ("Ann", 30) }, rows.Select(r => (r.user_name, r.minutes)));
        }

        [Fact]
        public void PayrollUpdateLogsListsChangesOfMatchingUsers()
        {
            int t = _db.NewTenant();
            int ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann", department_id = 7 });
            int bob = _db.Insert("Users", new { tenant_id = t, user_name = "Bob", department_id = 8 });
            foreach (var (tenant, user) in new[] { (t, ann), (t, bob), (_db.NewTenant(), ann) })
                _db.Insert("Log_Payroll_Update", new { tenant_id = tenant, user_id = user, old_pay_rate = 10, new_pay_rate = 12.5, change_date = new DateTime(2024, 6, 2), created_by_name = "hr" });

            // Department "7" keeps Ann's log. Bob's department 8 log and Ann's log under another
            // tenant drop out, and created_by_name comes back as changed_by_name.
            var rows = Repo(t).PayrollUpdateLogs(null, 1, 10, null, "7", "2024-06-01");

            Assert.Equal(new[] { (ann, 10d, 12.5, "hr") }, rows.Select(r => (r.user_id, r.old_pay_rate, r.new_pay_rate, r.changed_by_name)));
        }
    }
}
