/*
 * Checks payroll, notification, screenshot, task and evaluation repositories that take an SP_Call.
 * Each test uses a fresh tenant and builds its repository through Repo, which opens a context as
 * the given user and hands the context, a user and an SP_Call to a factory, so each test can
 * follow its repository's own constructor order. Rows in a second tenant check that results stay
 * inside the tenant, except for GetUsersToGenerateEvaluations, which the last test expects to
 * reach across tenants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WebApi.DataAccess.Data;
using WebApi.DataAccess.Data.Repository;
using WebApi.Models.DataModels.UserModels;
using Xunit;
using static WebApi.DataAccess.Tests.DatabaseFixture;

namespace WebApi.DataAccess.Tests
{
    [Collection("db")]
    public class PayrollTaskEvaluationProcedureTests
    {
        private readonly DatabaseFixture _db;
        public PayrollTaskEvaluationProcedureTests(DatabaseFixture db) => _db = db;

        /// <summary>
        /// _db.User is called twice, so the context and the factory get two ActiveUser objects with
        /// the same tenant and user id.
        /// </summary>
        private T Repo<T>(int t, int user, Func<ApplicationDbContext, ActiveUser, ISP_Call, T> make)
        {
            var context = _db.Context(_db.User(t, user));
            return make(context, _db.User(t, user), new SP_Call(context));
        }

        [Fact]
        public void PayrollPaysMinutesOfTheRangeAndKeepsHistoryInside()
        {
            int t = _db.NewTenant();
            // Ann is Weekly at rate 20 with no user_type; Bob is Monthly and Hourly at 30, and has
            // no attendance.
            var ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann", pay_rate = 20, pay_period = "Weekly" });
            var bob = _db.Insert("Users", new { tenant_id = t, user_name = "Bob", pay_rate = 30, pay_period = "Monthly", user_type = "Hourly" });
            _db.Insert("Users", new { tenant_id = _db.NewTenant(), user_name = "Eve", pay_period = "Weekly" });
            foreach (var (day, minutes) in new[] { (1, 90), (2, 60), (9, 45) })
                _db.Insert("Attendance", new { tenant_id = t, user_id = ann, date = new DateTime(2024, 3, day), minutes });
            var march = _db.Insert("Payroll", new { tenant_id = t, user_id = ann, period_start = "2024-03-01", period_end = "2024-03-31", pay = 200 });
            // This second payroll row runs from 25 March to 7 April, past the end of the history
            // range.
            _db.Insert("Payroll", new { tenant_id = t, user_id = ann, period_start = "2024-03-25", period_end = "2024-04-07" });
            var repo = Repo(t, ann, (c, u, sp) => new PayrollRepository(c, sp, u));

            var rows = repo.Get(ann, payrollPeriods: "Weekly", dateFrom: "2024-03-01", dateTo: "2024-03-02");
            // 90 + 60 = 150 minutes on the 1st and 2nd, the 9th being outside the range; pay is
            // 150 / 60 × 20 = 50. Bob is not Weekly and Eve is in another tenant, so Ann is the
            // single row.
            Assert.Equal((ann, 150, 50d), (rows.Single().user_id, rows[0].minutes_worked, rows[0].pay));
            // Without a period filter Bob appears too, paid 0 because he has no attendance.
            Assert.Equal(new[] { (ann, 50d), (bob, 0d) }, repo.GetPayroll(ann, dateFrom: "2024-03-01", dateTo: "2024-03-02").Select(r => (r.user_id, r.pay)));
            // _user_type "Hourly" keeps only Bob, as Ann has no user type.
            Assert.Equal(new object[] { bob }, Column(repo.GetPayroll(ann, _user_type: "Hourly"), "user_id"));
            var history = repo.GetHistory(ann, startDate: "2024-03-01", endDate: "2024-03-31");
            // Only the March row lies wholly inside 1–31 March; the row reaching into April is
            // left out, and the user's name is joined in.
            Assert.Equal((march, "Ann", 200d), (history.Single().id, history[0].user_name, history[0].pay));
        }

        [Fact]
        public void AddedNotificationReachesMatchingUsersNewestFirst()
        {
            int t = _db.NewTenant();
            var boss = _db.Insert("Users", new { tenant_id = t, user_name = "Boss", department_id = 1 });
            var ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann", department_id = 2 });
            var bob = _db.Insert("Users", new { tenant_id = t, user_name = "Bob", department_id = 3 });
            var old = _db.Insert("Notifications", new { tenant_id = t, subject = "Old", send_date = new DateTime(2024, 1, 5) });
            _db.Insert("User_Notifications", new { tenant_id = t, notification_id = old, user_id = ann, is_read = true });
            NotificationRepository Of(int user) => Repo(t, user, (c, u, sp) => new NotificationRepository(c, u, sp));

            // Boss sends the notice with "2" as the second argument, which matches Ann's
            // department_id; the call returns true.
            Assert.True(Of(boss).AddUsersNotification(null, "2", null, null, new DateTime(2024, 2, 1), "Info", "New", "Hello"));

            var mine = Of(ann);
            // Ann sees the new notice first, sent 1 February, then the read one from 5 January.
            Assert.Equal(new object[] { "New", "Old" }, Column(mine.GetUserNotifications(), "subject"));
            // "unread" drops the old notice, which Ann has already read.
            Assert.Equal(new object[] { "New" }, Column(mine.GetUserNotifications(readUnread: "unread"), "subject"));
            // _date_to on 5 January still includes the notice sent that day and leaves out the
            // February one.
            Assert.Equal(new object[] { "Old" }, Column(mine.GetUserNotifications(_date_to: new DateTime(2024, 1, 5)), "subject"));
            // Bob, in department 3, receives nothing.
            Assert.Empty(Of(bob).GetUserNotifications());
        }

        [Fact]
        public void ScreenshotUsersCountAndUserScreenshotsFilterActivity()
        {
            int t = _db.NewTenant();
            var ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann" });
            _db.Insert("Users", new { tenant_id = t, user_name = "Bob", status = 0 });
            // Ann's screenshots fall on 1, 2 and 9 March with activities 20, 80 and 10; the row
            // with activity 5 belongs to another tenant.
            foreach (var (tenant_id, day, activity) in new[] { (t, 1, 20), (t, 2, 80), (t, 9, 10), (_db.NewTenant(), 1, 5) })
                _db.Insert("Screenshots", new { tenant_id, user_id = ann, taken_at = new DateTime(2024, 3, day, 10, 0, 0), activity });
            var repo = Repo(t, ann, (c, u, sp) => new ScreenshotRepositry(c, sp, u));

            var users = repo.GetUsers(_date_from: "2024-03-01", _date_to: "2024-03-02", _user_status: "1");
            // Ann counts 2 screenshots within 1–2 March; Bob is left out by status "1", since his
            // status is 0.
            Assert.Equal(new[] { ("Ann", 2) }, users.Select(u => (u.user_name, u.screenshots)));
            // Page 1 of size 10 in the same range gives both screenshots, the earlier first.
            Assert.Equal(new[] { 20, 80 }, repo.GetUserScreenshots($"{ann}", 1, 10, "2024-03-01", "2024-03-02").Select(s => s.activity));
            // With no dates, filterLowerActivity 50 keeps activities below 50 from every day, 20
            // on the 1st and 10 on the 9th, and not the other tenant's 5.
            Assert.Equal(new[] { 20, 10 }, repo.GetUserScreenshots($"{ann}", filterLowerActivity: 50).Select(s => s.activity));
        }

        [Fact]
        public void TaskBarSummaryAndLimitsTotalTheDay()
        {
            int t = _db.NewTenant();
            var ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann" });
            var project = _db.Insert("Projects", new { tenant_id = t, project_title = "Apollo" });
            var task = _db.Insert("Tasks", new { tenant_id = t, project_id = $"{project}", task_name = "Design" });
            _db.Insert("Schedules", new { tenant_id = t, user_id = ann, daily_limit = 480, schedule_start = new TimeSpan(9, 0, 0) });
            // Dates are built from the server's NOW(), so they line up with the database's own
            // today.
            var now = _db.Scalar<DateTime>("SELECT NOW()");
            _db.Insert("Attendance", new { tenant_id = t, user_id = ann, date = now.Date, minutes = 125 });
            _db.Insert("Attendance", new { tenant_id = t, user_id = ann, date = now.Date.AddDays(-1), minutes = 300 });
            _db.Insert("Checkins", new { tenant_id = t, user_id = ann, task_id = task, date_start = now.Date, date_end = now.Date.AddMinutes(30), minutes = 30 });
            _db.Insert("Checkins", new { tenant_id = t, user_id = ann, date_start = now.Date, date_end = now.Date.AddMinutes(10), minutes = 10, is_break = true });
            _db.Insert("Checkins", new { tenant_id = t, user_id = ann, task_id = task, date_start = now.Date.AddDays(-1), minutes = 99 });
            // This check-in has a start but no end or minutes, so it is the one still running.
            var running = _db.Insert("Checkins", new { tenant_id = t, user_id = ann, task_id = task, date_start = now });
            var repo = Repo(t, ann, (c, u, sp) => new TaskManagementRepository(c, u, sp));

            var s = repo.GetTaskBarSummary();
            // Expected: the running check-in's id, 2 check-ins counted, 30 worked minutes from the
            // finished task, 10 of break, 30 on the active task, its task and project names, and
            // auto_stop equal to the daily limit 480; yesterday's 99 minutes count nowhere.
            Assert.Equal((running, (int?)2, 30, 10, 30, "Design", "Apollo", (int?)480),
                (s.checkin_id, s.total_checkins, s.total_worked_time, s.total_break_time, s.active_task_time, s.task_name, s.project_name, s.auto_stop));
            var row = (IDictionary<string, object>)repo.GetLimitAndSchedule();
            // GetLimitAndSchedule returns a Dapper row read as a dictionary; minutes_worked is
            // today's 125 as a decimal, without yesterday's 300.
            Assert.Equal(new object[] { 480, 125m, new TimeSpan(9, 0, 0) }, new[] { row["daily_limit"], row["minutes_worked"], row["schedule_start"] });
        }

        [Fact]
        public void TaskAndProjectListingsFilterSearchProjectAndArchive()
        {
            int t = _db.NewTenant();
            var ann = _db.Insert("Users", new { tenant_id = t });
            var apollo = _db.Insert("Projects", new { tenant_id = t, project_title = "Apollo" });
            _db.Insert("Projects", new { tenant_id = t, project_title = "Zeus", is_archived = true });
            _db.Insert("Projects", new { tenant_id = _db.NewTenant(), project_title = "Apollo 2" });
            // Project and user ids are stored as text; "Design menu" has project 0 and user 0.
            foreach (var (tenant_id, name, project, user, is_archived) in new[] { (t, "Design logo", apollo, ann, false), (t, "Design site", apollo, ann, true),
                (t, "Design menu", 0, 0, false), (t, "Build", apollo, ann, false), (_db.NewTenant(), "Design x", apollo, ann, false) })
                _db.Insert("Tasks", new { tenant_id, project_id = $"{project}", task_name = name, user_id = $"{user}", is_archived });
            var repo = Repo(t, ann, (c, u, sp) => new TaskManagementRepository(c, u, sp));

            // Only "Design logo" passes: "Design site" is archived, "Design menu" is not Ann's,
            // "Build" misses the search and "Design x" is in another tenant.
            Assert.Equal(new object[] { "Design logo" }, Column(repo.GetUserTasks(searchQuery: "Design"), "task_name"));
            // viewArchived true adds the archived "Design site" to the result.
            Assert.Equal(new object[] { "Design logo", "Design site" }, Column(repo.GetUserTasks(searchQuery: "Design", viewArchived: true), "task_name"));
            // projectId 0 with isListing returns the task that has no project.
            Assert.Equal(new object[] { "Design menu" }, Column(repo.GetUserTasks(projectId: 0, isListing: true), "task_name"));
            // "Apo" matches only this tenant's Apollo; task_count is 3 as a long, counting its
            // archived task and leaving out the other tenant's task that names the same project
            // id.
            Assert.Equal(new object[] { 3L }, Column(repo.GetProjectListing(searchQuery: "Apo"), "task_count"));
            // viewArchived true lists the archived Zeus next to Apollo; "Apollo 2" stays out as
            // another tenant's.
            Assert.Equal(new object[] { "Apollo", "Zeus" }, Column(repo.GetProjectListing(viewArchived: true), "project_title"));
        }

        [Fact]
        public async Task EvaluationReportAndResultListMatchingRequests()
        {
            int t = _db.NewTenant();
            var ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann", department_id = 1 });
            var bob = _db.Insert("Users", new { tenant_id = t, user_name = "Bob", department_id = 2 });
            var date = new DateTime(2024, 2, 1);
            var feb = _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = ann, evaluation_date = date, type = "Yearly", status = "Approved", score = 4.5 });
            var mar = _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = ann, evaluation_date = date.AddMonths(1), type = "Probation", status = "Pending" });
            _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = bob, evaluation_date = date, type = "Yearly", status = "Approved", score = 3 });
            _db.Insert("Evaluation_Requests", new { tenant_id = _db.NewTenant(), user_id = ann, evaluation_date = date, score = 1 });
            var repo = Repo(t, ann, (c, u, sp) => new EvaluationRepository(c, u, sp));

            // Ann's two requests come back newest first, March then February; the other tenant's
            // row is not among them.
            Assert.Equal(new[] { mar, feb }, (await repo.GetReport(t, 1, 10, null, "1", null, null, null, null, null, null)).Select(r => r.id));
            // Both Approved Yearly requests of 1 February come back, Ann's before Bob's.
            Assert.Equal(new[] { "Ann", "Bob" }, (await repo.GetReport(t, 0, 1, null, null, "1", "Approved", "Yearly", "2024-02-01", "2024-02-01", null)).Select(r => r.user_name));
            // Only Ann's scored request in tenant t yields a result; the pending one has no score,
            // and the other tenant's score of 1 is absent.
            Assert.Equal(new double?[] { 4.5 }, (await repo.GetEvaluationResult(t, ann, $"{ann}")).Select(r => r.score));
        }

        [Fact]
        public void ImmediateEvaluationUsersNeedThePermission()
        {
            int t = _db.NewTenant();
            // The one permission reaches Boss through his role and the inactive Carl through a
            // direct User_Permissions row.
            var permission = _db.Insert("Permissions", new { tenant_id = t });
            var role = _db.Insert("Roles", new { tenant_id = t });
            _db.Insert("Role_Permissions", new { tenant_id = t, role_id = role, permission_id = permission });
            var boss = _db.Insert("Users", new { tenant_id = t, user_name = "Boss", role_id = role });
            var carl = _db.Insert("Users", new { tenant_id = t, user_name = "Carl", status = 0 });
            _db.Insert("User_Permissions", new { tenant_id = t, user_id = carl, permission_id = permission });
            _db.Insert("Users", new { tenant_id = _db.NewTenant(), user_name = "Eve" });
            EvaluationRepository Of(int user) => Repo(t, user, (c, u, sp) => new EvaluationRepository(c, u, sp));

            // Status "1" leaves out the inactive Carl; Eve, in another tenant, never appears.
            Assert.Equal(new object[] { "Boss" }, Column(Of(carl).GetImmediateEvalUsers(permission, "1"), "user_name"));
            // With no status filter both holders come back, whether the permission comes through a
            // role or directly.
            Assert.Equal(new object[] { "Boss", "Carl" }, Column(Of(boss).GetImmediateEvalUsers(permission, null), "user_name"));
            // Another permission id matches nobody.
            Assert.Empty(Of(boss).GetImmediateEvalUsers(permission + 1, null));
        }

        [Fact]
        public void UsersToGenerateEvaluationsAreActiveAndDue()
        {
            int t = _db.NewTenant();
            // Dates come from the server's CURDATE(), so the day offsets below line up with the
            // database's own today.
            var today = _db.Scalar<DateTime>("SELECT CURDATE()");
            var due = _db.Insert("Users", new { tenant_id = t, evaluation_period = 30 });
            var recent = _db.Insert("Users", new { tenant_id = t, evaluation_period = 30 });
            var inactive = _db.Insert("Users", new { tenant_id = t, evaluation_period = 30, status = 0 });
            var elsewhere = _db.Insert("Users", new { tenant_id = _db.NewTenant(), evaluation_period = 7 });
            // due's latest live evaluation is 31 days old, beyond its period of 30; the deleted
            // one dated today does not count.
            _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = due, evaluation_date = today.AddDays(-31) });
            _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = due, evaluation_date = today, is_deleted = true });
            // recent was evaluated 29 days ago, still within its 30.
            _db.Insert("Evaluation_Requests", new { tenant_id = t, user_id = recent, evaluation_date = today.AddDays(-29) });

            // The context user has id 0 in tenant t.
            var rows = Repo(t, 0, (c, u, sp) => new EvaluationRepository(c, u, sp)).GetUsersToGenerateEvaluations();

            // Other tests' users share the database, so the result is narrowed to these four ids:
            // due and elsewhere, a user of another tenant with no evaluation yet, come back, while
            // recent and inactive do not.
            Assert.Equal(new[] { due, elsewhere }, rows.Select(r => r.user_id).Intersect(new[] { due, recent, inactive, elsewhere }));
        }
    }
}
