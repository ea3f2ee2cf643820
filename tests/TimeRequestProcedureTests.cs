/*
 * Integration tests for repository methods that run stored procedures or multi-table updates on
 * edit time, flex time, overtime and time off data. Each test seeds users, requests, approvals,
 * attendance or checkins under a fresh tenant, builds the repository through the generic Repo
 * helper, and checks either the returned rows or the table contents afterwards. Seeds add inactive
 * users, other statuses and a second tenant, so each expected total also shows which rows are
 * filtered out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WebApi.DataAccess.Data.Repository;
using Xunit;
using static WebApi.DataAccess.Tests.DatabaseFixture;

namespace WebApi.DataAccess.Tests
{
    [Collection("db")]
    public class TimeRequestProcedureTests
    {
        private readonly DatabaseFixture _db;
        public TimeRequestProcedureTests(DatabaseFixture db) => _db = db;

        /// <summary>
        /// All dates fall in March 2024, and hour sets the time of day for columns that store one.
        /// </summary>
        private static DateTime March(int day, int hour = 0) => new DateTime(2024, 3, day, hour, 0, 0);

        /// <summary>
        /// Inserts a user with status 1 by default; tests pass 0 for users whose rows are expected
        /// to drop out.
        /// </summary>
        private int User(int t, string user_name, int status = 1, int department_id = 0) =>
            _db.Insert("Users", new { tenant_id = t, user_name, status, department_id });

        /// <summary>
        /// Creates any repository T by reflection, so T needs a public constructor taking the
        /// context, the user identity and an SP_Call in that order; otherwise Activator throws at
        /// run time.
        /// </summary>
        private T Repo<T>(int t, int userId)
        {
            var context = _db.Context(_db.User(t, userId));
            return (T)Activator.CreateInstance(typeof(T), context, _db.User(t, userId), new SP_Call(context));
        }

        [Fact]
        public void PendingListsKeepMatchingRequestsAwaitingTheApprover()
        {
            int t = _db.NewTenant(), other = _db.NewTenant();
            int ann = User(t, "Ann"), bob = User(t, "Bob", status: 0), max = User(t, "Max");
            // Collects the first request id of each table pair in the order edit, flex, overtime,
            // time off, matching the indexes used in the asserts.
            var kept = new List<object>();
            foreach (var (requests, approvals, key) in new[] { ("Edit_Time_Requests", "Edit_Time_Request_Approvals", "edit_time_request_id"),
                ("Flex_Time_Requests", "Flex_Time_Request_Approvals", "flex_time_request_id"),
                ("Over_Time_Requests", "Over_Time_Request_Approvals", "over_time_request_id"), ("Time_Off_Requests", "Time_Off_Approvals", "time_off_request_id") })
            {
                // Reset for each table, so first ends up as that table's first inserted request,
                // the only one meant to pass every filter.
                int? first = null;
                // Kept first; then a decided approval, an inactive requester, an approved request,
                // another tenant and a day outside the range.
                foreach (var (tenant, user, status, pending, day) in new[] { (t, ann, "Pending", 1, 4), (t, ann, "Pending", 0, 4),
                    (t, bob, "Pending", 1, 4), (t, ann, "Approved", 1, 4), (other, ann, "Pending", 1, 4), (t, ann, "Pending", 1, 20) })
                {
                    // Time off rows store a start and end date, while the other request tables
                    // store a single dated row with minutes.
                    var id = requests == "Time_Off_Requests"
                        ? _db.Insert(requests, new { tenant_id = tenant, user_id = user, type = "Add", start_date = March(day), end_date = March(day), status })
                        : _db.Insert(requests, new { tenant_id = tenant, user_id = user, type = "Add", date = March(day, 9), minutes = 30, status });
                    // Each approval names Max as approver with the given is_pending flag,
                    // including the row under the other tenant.
                    _db.Scalar<int>($"INSERT INTO {approvals} (tenant_id, {key}, user_id, is_pending) VALUES (@tenant, @id, @max, @pending)", new { tenant, id, max, pending });
                    // ??= stores only the first id and ignores later ones.
                    first ??= id;
                }
                kept.Add(first);
            }

            // Edit time and overtime also get type "Add", which every seeded row has. The March
            // 1–10 range drops the day-20 request, and user status "1" drops Bob's.
            Assert.Equal(kept[0], Repo<EditTimeRequestRepository>(t, max).ShowPendingRequestToUpperLevelManagement(type: "Add",
                _date_from: March(1), _date_to: March(10), activeUser: max, _user_status: "1", status: "Pending").Single().id);
            Assert.Equal(kept.Skip(1).Take(1), Column(Repo<FlexTimeRepository>(t, max).ShowPendingRequestToUpperLevelManagement(
                _date_from: March(1), _date_to: March(10), activeUser: max, _user_status: "1", status: "Pending"), "flex_time_request_id"));
            var overtime = Repo<OverTimeRepository>(t, max).ShowPendingRequestToUpperLevelManagement(type: "Add",
                _date_from: March(1), _date_to: March(10), activeUser: max, _user_status: "1", status: "Pending");
            Assert.Equal(kept.Skip(2).Take(1), Column(overtime, "over_time_request_id"));
            // The overtime procedure also returns the requester's name.
            Assert.Equal(new object[] { "Ann" }, Column(overtime, "user_name"));
            Assert.Equal(kept[3], Repo<TimeOffTRepository>(t, max).ShowPendingRequestToUpperLevelManagement(
                _date_from: March(1), _date_to: March(10), activeUser: max, _user_status: "1", status: "Pending").Single().id);
        }

        [Fact]
        public void DaySummaryListsTheUsersCheckinsOfThatDay()
        {
            int t = _db.NewTenant();
            int ann = User(t, "Ann");
            // Two checkins on March 4 under tenant t, one on March 5 and one under another tenant.
            foreach (var (tenant, hour, day, minutes) in new[] { (t, 9, 4, 120), (t, 13, 4, 60), (t, 9, 5, 50), (_db.NewTenant(), 10, 4, 70) })
                _db.Insert("Checkins", new { tenant_id = tenant, user_id = ann, date_start = March(day, hour), minutes });

            var rows = Repo<EditTimeRequestRepository>(t, ann).GetADaySummary("2024-03-04");

            // Only tenant t's March 4 rows come back, ordered by start time: 9:00 with 120, then
            // 13:00 with 60.
            Assert.Equal(new[] { (120, 9), (60, 13) }, rows.Select(r => (r.minutes, r.date_start.Value.Hour)));
        }

        [Fact]
        public void PersonalEditTimeSumsApprovedMinutesPerUserAndDay()
        {
            int t = _db.NewTenant();
            int ann = User(t, "Ann"), bob = User(t, "Bob", status: 0);
            foreach (var (tenant, user, day, minutes, status) in new[] { (t, ann, 4, 30, "Approved"), (t, ann, 4, 45, "Approved"),
                (t, ann, 5, 10, "Approved"), (t, ann, 4, 99, "Pending"), (t, bob, 4, 99, "Approved"), (_db.NewTenant(), ann, 4, 99, "Approved") })
                _db.Insert("Edit_Time_Requests", new { tenant_id = tenant, user_id = user, date = March(day, 9), minutes, status });

            var rows = Repo<EditTimeRequestRepository>(t, ann).GetPersonalEditTime(_date_from: March(1), _date_to: March(31), _user_status: "1");

            // Day 4 sums Ann's two approved requests, 30 + 45 = 75, and day 5 has 10. The pending
            // row, Bob's row and the other tenant's row add nothing.
            Assert.Equal(new[] { (4, 75, "Ann"), (5, 10, "Ann") }, rows.Select(r => (r.date.Day, r.minutes, r.user_name)));
        }

        [Fact]
        public async Task EditTimeReportAndDashboardsCountMatchingRequests()
        {
            int t = _db.NewTenant();
            int sales = _db.Insert("Departments", new { tenant_id = t, department_name = "Sales" });
            int support = _db.Insert("Departments", new { tenant_id = t, department_name = "Support" });
            int ann = User(t, "Ann", department_id: sales), cy = User(t, "Cy", department_id: support), bob = User(t, "Bob", 0, sales);
            // Category names reach the report through the category_id stored on each request.
            int forgot = _db.Insert("Edit_Time_Categories", new { category_name = "Forgot" }), late = _db.Insert("Edit_Time_Categories", new { category_name = "Late" });
            foreach (var (tenant, user, category_id, day, minutes, status) in new[] { (t, ann, forgot, 4, 30, "Pending"), (t, cy, forgot, 4, 20, "Pending"),
                (t, ann, late, 5, 45, "Pending"), (t, ann, late, 5, 99, "Approved"), (t, bob, late, 5, 99, "Pending"), (_db.NewTenant(), ann, late, 5, 99, "Pending") })
                _db.Insert("Edit_Time_Requests", new { tenant_id = tenant, user_id = user, category_id, date = March(day, 9), minutes, status });
            var repository = Repo<EditTimeRequestRepository>(t, ann);

            // Every query gets the same filters: user status "1", "Pending" requests and the March
            // range. Each 99-minute row breaks one of them.
            var report = await repository.GetReport(t, 1, 10, null, null, "1", "Pending", null, "2024-03-01", "2024-03-31", null);
            var departments = await repository.DashboardGetDepartment(t, 1, 10, null, null, "1", "Pending", null, "2024-03-01", "2024-03-31", null);
            var users = await repository.DashboardGetUsers(t, 1, 10, null, null, "1", "Pending", null, "2024-03-01", "2024-03-31", null);
            // Declared dynamic because its members are read by name in the interpolated string
            // below and resolved at run time.
            IEnumerable<dynamic> categories = await repository.DashboardGetCategories(t, 1, 10, null, null, "1", "Pending", null, "2024-03-01", "2024-03-31", null);

            Assert.Equal(new[] { ("Ann", "Forgot", 30), ("Cy", "Forgot", 20), ("Ann", "Late", 45) }, report.Select(r => (r.user_name, r.category_name, r.minutes)));
            // Sales has Ann's 30 + 45 = 75 over 2 requests, with Bob's row excluded, and Support
            // has Cy's single 20.
            Assert.Equal(new[] { ("Sales", 2, 75), ("Support", 1, 20) }, departments.Select(d => (d.department_name, d.request_count, d.total_minutes)));
            Assert.Equal(new[] { ("Ann", 2, 75), ("Cy", 1, 20) }, users.Select(u => (u.user_name, u.request_count, u.total_minutes)));
            // Forgot has 30 + 20 = 50 over 2 requests, and Late has only Ann's pending 45.
            Assert.Equal(new[] { "Forgot:2:50", "Late:1:45" }, categories.Select(c => $"{c.category_name}:{c.request_count}:{c.total_minutes}"));
        }

        [Fact]
        public void AddUserPtoByMinutesFillsTheDayAndTakesTheBalance()
        {
            int t = _db.NewTenant(), other = _db.NewTenant();
            int ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann", user_paid_leave_balance = 600 });
            _db.Insert("Attendance", new { tenant_id = t, user_id = ann, date = March(4), minutes = 300 });
            _db.Insert("Attendance", new { tenant_id = other, user_id = ann, date = March(4), minutes = 100 });
            var repository = Repo<EditTimeRequestRepository>(t, ann);

            // Day 4 already has a 300-minute attendance row, so 60 goes into its pto_minutes. Day
            // 5 has none, so a new row with 0 minutes and 90 PTO is expected.
            repository.AddUserPTOByMinutes(ann, 60, March(4));
            repository.AddUserPTOByMinutes(ann, 90, March(5));

            // The same user's row under the other tenant keeps 100 + 0.
            Assert.Equal($"{t}:2024-03-04=300+60,{t}:2024-03-05=0+90,{other}:2024-03-04=100+0", _db.Scalar<string>("SELECT GROUP_CONCAT(CONCAT(tenant_id, ':', date, '=', " +
                "minutes, '+', pto_minutes) ORDER BY tenant_id, date) FROM Attendance WHERE user_id = @ann", new { ann }));
            // Both calls take from the balance: 600 − 60 − 90 = 450.
            Assert.Equal(450, _db.Scalar<double>("SELECT user_paid_leave_balance FROM Users WHERE user_id = @ann", new { ann }));
        }

        [Fact]
        public void AttendanceComesDownToTheScheduledLimitAndUpToTheGivenOne()
        {
            int t = _db.NewTenant(), other = _db.NewTenant();
            int ann = User(t, "Ann");
            // Ann's daily limit under tenant t is 480 minutes.
            _db.Insert("Schedules", new { tenant_id = t, user_id = ann, daily_limit = 480 });
            foreach (var (tenant, day, minutes) in new[] { (t, 4, 600), (t, 5, 300), (t, 6, 700), (other, 4, 600) })
                _db.Insert("Attendance", new { tenant_id = tenant, user_id = ann, date = March(day), minutes });
            var repository = Repo<OverTimeRepository>(t, ann);
            // Reads Ann's minutes across both tenants, ordered by tenant and then date.
            string Minutes() => _db.Scalar<string>("SELECT GROUP_CONCAT(minutes ORDER BY tenant_id, date) FROM Attendance WHERE user_id = @ann", new { ann });
            Assert.Equal("600,300,700,600", Minutes());

            // Over March 4–5 only days above the limit are cut to it, so 600 becomes 480 and 300
            // stays. Day 6 and the other tenant lie outside and keep 700 and 600, and the method
            // returns the text "true".
            Assert.Equal("true", repository.SubtractOverTimefromAttandance(March(4), March(5), ann.ToString()));
            Assert.Equal("480,300,700,600", Minutes());
            // Raises days below 420 up to 420: day 5 goes from 300 to 420, while day 4 at 480 is
            // already higher.
            Assert.Equal("true", repository.AddTimeToAttendanceIfLess(March(4), March(5), ann.ToString(), 420));
            Assert.Equal("480,420,700,600", Minutes());
        }

        [Fact]
        public async Task TimeOffReportListsMatchingRequestsByRequester()
        {
            int t = _db.NewTenant();
            int ann = User(t, "Ann"), bob = User(t, "Bob", status: 0), cy = User(t, "Cy");
            foreach (var (tenant, user, type, start, end, status) in new[] { (t, cy, "Sick", 2, 2, "Approved"), (t, ann, "Vacation", 28, 31, "Approved"), (t, cy, "Sick", 30, 31, "Approved"),
                (t, ann, "Vacation", 4, 4, "Pending"), (t, bob, "Sick", 4, 4, "Approved"), (_db.NewTenant(), ann, "Sick", 4, 4, "Approved") })
                _db.Insert("Time_Off_Requests", new { tenant_id = tenant, user_id = user, type, start_date = March(start), end_date = March(end), status });

            // Approved requests of active users starting within March 1–29 stay: Cy's on the 2nd
            // and Ann's from the 28th, even though it ends after the range. Cy's request starting
            // on the 30th drops out.
            var rows = await Repo<TimeOffTRepository>(t, ann).GetReport(t, 1, 10, null, null, "1", "Approved", null, "2024-03-01", "2024-03-29", ann);

            Assert.Equal(new[] { ("Ann", "Vacation", 28), ("Cy", "Sick", 2) }, rows.Select(r => (r.user_name, r.type, r.start_date.Day)));
        }

        [Fact]
        public void ApprovalNotificationReachesRequesterDepartmentsAndUsersOnce()
        {
            int t = _db.NewTenant();
            // Ann is the requester, Cy and Dee are in department 2, and Eve and Fay in department
            // 3.
            int ann = User(t, "Ann", department_id: 1), cy = User(t, "Cy", department_id: 2), dee = User(t, "Dee", department_id: 2);
            int eve = User(t, "Eve", department_id: 3);
            User(t, "Fay", department_id: 3);
            // Same department number under another tenant, so Gus must not be notified.
            User(_db.NewTenant(), "Gus", department_id: 2);
            int request = _db.Insert("Time_Off_Requests", new { tenant_id = t, user_id = ann, type = "Vacation", start_date = March(4), end_date = March(5), status = "Approved" });

            // Targets department "2" plus the users Cy and Eve, so Cy is reached both ways.
            Assert.True(Repo<TimeOffTRepository>(t, ann).SendTimeOffNotificationsOnApproval(request, "2", $"{cy},{eve}"));

            // One notification is expected for the request.
            Assert.Equal(1, _db.Scalar<int>("SELECT COUNT(*) FROM Notifications WHERE tenant_id = @t", new { t }));
            // Recipients are the requester Ann, department 2's Cy and Dee, and Eve, each once. Fay
            // shares Eve's department but was not named.
            Assert.Equal(string.Join(",", ann, cy, dee, eve), _db.Scalar<string>("SELECT GROUP_CONCAT(un.user_id ORDER BY un.user_id) " +
                "FROM User_Notifications un JOIN Notifications n ON n.id = un.notification_id WHERE n.tenant_id = @t", new { t }));
        }
    }
}
