/*
 * Checks repositories that take an SP_Call next to the context and active user: hierarchy and
 * department listings, security settings, user listing, impersonation rights, document counts,
 * work schedules and limits, payroll data, calendar users, day summaries and holidays. Each test
 * seeds its own company through Seed, opens everything as Ann with Open, and compares results
 * through Cols. Eve, kept in another tenant but linked to the same department and location, shows
 * whether a query keeps to the tenant.
 */
using System;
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
    public class OrganisationProcedureTests
    {
        private readonly DatabaseFixture _db;
        public OrganisationProcedureTests(DatabaseFixture db) => _db = db;

        /// <summary>
        /// A fresh company: Ann (active, Sales in Oslo, role Admin) and Bob (inactive, reports to
        /// Ann, no department); Eve belongs to another company but points at the same department.
        /// </summary>
        private (int t, int ann, int bob, int eve, int dep, int loc, int role) Seed()
        {
            int t = _db.NewTenant();
            int loc = _db.Insert("Locations", new { tenant_id = t, location_name = "Oslo" });
            int dep = _db.Insert("Departments", new { tenant_id = t, department_name = "Sales", location = loc.ToString() });
            int role = _db.Insert("Roles", new { tenant_id = t, role_name = "Admin" });
            int ann = _db.Insert("Users", new { tenant_id = t, user_name = "Ann", department_id = dep, location_id = loc, role_id = role, pay_rate = 20, pay_period = "Weekly", user_type = "Hourly" });
            int bob = _db.Insert("Users", new { tenant_id = t, user_name = "Bob", status = 0, manager_id = ann });
            // Eve's tenant comes from a second NewTenant call, so it always differs from t.
            int eve = _db.Insert("Users", new { tenant_id = _db.NewTenant(), user_name = "Eve", department_id = dep, location_id = loc });
            return (t, ann, bob, eve, dep, loc, role);
        }

        /// <summary>
        /// The same ActiveUser instance goes to the context and is returned, and SP_Call wraps that
        /// very context.
        /// </summary>
        private (ApplicationDbContext, SP_Call, ActiveUser) Open(int t, int userId)
        {
            var user = _db.User(t, userId);
            var context = _db.Context(user);
            return (context, new SP_Call(context), user);
        }

        /// <summary>
        /// The named columns of the rows, each as its values joined by commas, joined by ';'.
        /// </summary>
        private static string Cols(object rows, params string[] names) => string.Join(";", names.Select(n => string.Join(",", Column(rows, n))));

        [Fact]
        public void HierarchyListsCompanyUsersWithManagerDepartmentAndLocation()
        {
            var s = Seed();
            var (c, sp, _) = Open(s.t, s.ann);
            var repository = new DepartmentRepository(c, sp);

            // Cols joins user_name, manager_name, department_name and location_name in turn: Ann
            // has no manager and Bob no department or location, so those values join as empty
            // text, giving ",Ann" and "Sales,". Eve is left out although she shares the
            // department. The "0" argument returns only Bob, whose status is 0.
            Assert.Equal("Ann,Bob;,Ann;Sales,;Oslo,", Cols(repository.GetHierarchy(s.ann, null), "user_name", "manager_name", "department_name", "location_name"));
            Assert.Equal("Bob", Cols(repository.GetHierarchy(s.ann, "0"), "user_name"));
        }

        [Fact]
        public void DepartmentListingSearchesTheTenantsDepartmentsAndCountsUsers()
        {
            var s = Seed();
            _db.Insert("Departments", new { tenant_id = s.t, department_name = "Support" });
            _db.Insert("Departments", new { tenant_id = _db.NewTenant(), department_name = "Sales" });
            var (c, sp, _) = Open(s.t, s.ann);

            // "sal" matches Sales but not Support, and the other tenant's Sales is skipped;
            // users_count is 1 because Eve, though she points at this department, belongs to
            // another tenant.
            Assert.Equal("Sales;Oslo;1", Cols(new DepartmentRepository(c, sp).GetDepartmentListing(s.ann, s.t, 10, 1, "sal"), "department_name", "location_name", "users_count"));
        }

        [Fact]
        public void SecuritySettingsListMatchingUsersWithTheirRole()
        {
            var s = Seed();
            var (c, sp, u) = Open(s.t, s.ann);

            // The location is passed as a string; Ann is the only user of tenant t at that
            // location.
            Assert.Equal("Ann;Admin", Cols(new UsersRepository(c, u, sp).GetUsersForSecuritySettings(null, _location: s.loc.ToString()), "user_name", "role_name"));
        }

        [Fact]
        public async Task ListingFiltersDepartmentsAndPages()
        {
            var s = Seed();
            var (c, sp, u) = Open(s.t, s.ann);
            var repository = new UsersRepository(c, u, sp);

            // depIds takes a comma-separated list of ids, here one department holding Ann alone.
            Assert.Equal("Ann;Sales;Oslo", Cols(await repository.Listing(s.t, s.ann, depIds: s.dep.ToString()), "user_name", "department_name", "location_name"));
            // Both statuses give Ann then Bob, so page 2 of size 1 is Bob.
            Assert.Equal("Bob", Cols(await repository.Listing(s.t, s.ann, statuses: "0,1", pageNo: 2, pageSize: 1), "user_name"));
        }

        [Fact]
        public void CanImpersonationNeedsThePermissionAndTheSameCompany()
        {
            var s = Seed();
            var permission = _db.Insert("Permissions", new { tenant_id = s.t, permission_name = "Impersonation" });
            _db.Insert("Role_Permissions", new { tenant_id = s.t, role_id = s.role, permission_id = permission });
            var (c, sp, u) = Open(s.t, s.ann);
            var (bc, bsp, bu) = Open(s.t, s.bob);

            // True needs the permission and a target in the same tenant: Eve fails on tenant, and
            // Bob as caller fails because he has no role and so no permission.
            Assert.True(new UsersRepository(c, u, sp).CanImpersonation(s.bob));
            Assert.False(new UsersRepository(c, u, sp).CanImpersonation(s.eve));
            Assert.False(new UsersRepository(bc, bu, bsp).CanImpersonation(s.ann));
        }

        [Fact]
        public void DocumentArchivingCountsEachUsersFiles()
        {
            var s = Seed();
            // Ann gets two live files and one deleted, Bob one, and Eve one filed under tenant t
            // although her user row is in another tenant.
            foreach (var (user_id, is_deleted) in new[] { (s.ann, false), (s.ann, false), (s.ann, true), (s.bob, false), (s.eve, false) })
                _db.Insert("Document_Archiving_Files", new { tenant_id = s.t, user_id, is_deleted });
            var (c, sp, u) = Open(s.t, s.ann);

            // files_count skips the deleted file, and Eve does not appear in the list.
            Assert.Equal("Ann,Bob;2,1", Cols(new DocumentArchivingRepository(c, sp, u).GetListOfUsers(null), "user_name", "files_count"));
        }

        [Fact]
        public void WorkScheduleSettingsListMatchingUsersWithTheirSchedule()
        {
            var s = Seed();
            _db.Insert("Schedules", new { tenant_id = s.t, user_id = s.ann, daily_limit = 480, schedule_start = "09:00", schedule_end = "17:00" });
            var (c, sp, u) = Open(s.t, s.ann);

            // Of the two ids in _users only Ann belongs to tenant t; the time columns print as
            // "09:00:00" and "17:00:00".
            Assert.Equal("Ann;480;09:00:00;17:00:00", Cols(new WorkScheduleRepositry(c, sp, u).GetUserWorkScheduleData(null, _users: s.ann + "," + s.eve), "user_name", "daily_limit", "schedule_start", "schedule_end"));
        }

        [Fact]
        public void UserLimitsSumTheDayAndItsMondayBasedWeek()
        {
            var s = Seed();
            _db.Insert("Schedules", new { tenant_id = s.t, user_id = s.ann, daily_limit = 480, weekly_limit = 2400 });
            // 2024-06-05 is a Wednesday: its week runs from Monday 3 to Sunday 9 June.
            foreach (var (day, minutes, is_deleted) in new[] { (2, 999, false), (3, 100, false), (5, 200, false), (5, 999, true), (9, 50, false), (10, 999, false) })
                _db.Insert("Attendance", new { tenant_id = s.t, user_id = s.ann, date = new DateTime(2024, 6, day), minutes, is_deleted });
            var (c, sp, u) = Open(s.t, s.ann);

            // day_minutes is 200, the live row of 5 June, as the deleted 999 is ignored;
            // week_minutes is 100 + 200 + 50 = 350 from the 3rd, 5th and 9th, while the 2nd and
            // 10th lie outside. The 13:00 time of the argument does not narrow the day.
            var limits = new WorkScheduleRepositry(c, sp, u).GetUserLimits(s.ann, new DateTime(2024, 6, 5, 13, 0, 0));
            Assert.Equal((480, 2400, 200, 350), (limits.daily_limit, limits.weekly_limit, limits.day_minutes, limits.week_minutes));
        }

        [Fact]
        public void PayRollDataListsPaySettingsOfTheTenantsUsers()
        {
            var s = Seed();
            var (c, sp, u) = Open(s.t, s.ann);

            // Only Ann is in the department, and her pay settings come back as 20, Weekly and
            // Hourly.
            Assert.Equal("Ann;20;Weekly;Hourly", Cols(new PayrollRepository(c, sp, u).GetUserPayRollData(_departments: s.dep.ToString()), "user_name", "pay_rate", "pay_period", "user_type"));
        }

        [Fact]
        public void CalendarUsersTakeDepartmentZeroAsAny()
        {
            var s = Seed();
            var (c, _, u) = Open(s.t, s.ann);
            // CalendarRepository is a type nested in ICalendarRepository, built here with its own
            // SP_Call over the context.
            var repository = new ICalendarRepository.CalendarRepository(c, u, new SP_Call(c));

            // Department 0 returns every user of the tenant, Ann and Bob but not Eve; a real
            // department id narrows it to Ann.
            Assert.Equal("Ann,Bob", Cols(repository.GetUserDataCalender(0), "user_name"));
            Assert.Equal("Ann", Cols(repository.GetUserDataCalender(s.dep), "user_name"));
        }

        [Fact]
        public void CalendarDaySummaryGivesWorkedAndApprovedTimeOffPerDay()
        {
            var s = Seed();
            foreach (var (user_id, day, minutes) in new[] { (s.ann, 3, 100), (s.ann, 4, 50), (s.ann, 6, 999), (s.bob, 3, 999) })
                _db.Insert("Attendance", new { tenant_id = s.t, user_id, date = new DateTime(2024, 6, day), minutes });
            foreach (var (from, to, minutes, status) in new[] { (4, 5, 120, "Approved"), (3, 3, 60, "Pending") })
                _db.Insert("Time_Off_Requests", new { tenant_id = s.t, user_id = s.ann, start_date = new DateTime(2024, 6, from), end_date = new DateTime(2024, 6, to), minutes, status });
            var (c, sp, u) = Open(s.t, s.ann);

            var rows = new ICalendarRepository.CalendarRepository(c, u, sp).GetADaySummary(new DateTime(2024, 6, 3), new DateTime(2024, 6, 5), 0, userIds: s.ann.ToString());

            // minutes reads 100, 50 and 0: there is no attendance on the 5th, the 6th is past the
            // range and userIds leaves Bob out. time_off_minutes reads 0, 120 and 120: the
            // approved request's full 120 minutes count on each of the 4th and 5th, while the
            // pending request on the 3rd counts for nothing.
            Assert.Equal("100,50,0;0,120,120", Cols(rows, "minutes", "time_off_minutes"));
        }

        [Fact]
        public void HolidaysAreTheTenantsEventsInRangeForTheUser()
        {
            var s = Seed();
            // Event inserts a paid one-day event on the given June day and returns its id for
            // Calendar_Event_Apply rows.
            int Event(int tenant_id, string title, int day) => _db.Insert("Calendar_Events", new { tenant_id, title, start_date = new DateTime(2024, 6, day), end_date = new DateTime(2024, 6, day), is_paid = true });
            Event(s.t, "All", 3);
            // An event limited to Ann's department applies to her, while one limited to a location
            // id 1000 above hers does not.
            _db.Insert("Calendar_Event_Apply", new { tenant_id = s.t, calendar_event_id = Event(s.t, "Sales", 4), dept_id = s.dep });
            _db.Insert("Calendar_Event_Apply", new { tenant_id = s.t, calendar_event_id = Event(s.t, "Elsewhere", 4), loc_id = s.loc + 1000 });
            Event(s.t, "Later", 20);
            Event(_db.NewTenant(), "Other", 3);
            var (c, sp, u) = Open(s.t, s.ann);

            // "All" has no apply rows and reaches everyone; "Later" lies past 10 June and "Other"
            // is in another tenant. is_paid prints as True.
            Assert.Equal("All,Sales;True,True", Cols(new PayrollRepository(c, sp, u).GetUserHolidays(s.ann, new DateTime(2024, 6, 1), new DateTime(2024, 6, 10)), "title", "is_paid"));
        }
    }
}
