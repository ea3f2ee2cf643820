using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WebApi.DataAccess.Migrations
{
    /// <summary>
    /// The stored procedures of the organisation and calendar reads, and the archived-files table that
    /// one of them counts. Each procedure declares the parameters its repository passes, under the
    /// same names, and takes list filters as comma-separated text where NULL or '' means no filter.
    /// </summary>
    [DbContext(typeof(Data.ApplicationDbContext))]
    [Migration("20200901000000_OrganisationProcedures")]
    public class OrganisationProcedures : Migration
    {
        /// <summary>
        /// Paging from pageNo 1; pageNo 0 returns every row.
        /// </summary>
        private const string Paging = @"DECLARE v_limit INT DEFAULT IF(pageNo = 0, 2147483647, pageSize);
    DECLARE v_offset INT DEFAULT IF(pageNo = 0, 0, (pageNo - 1) * pageSize);";

        /// <summary>
        /// The conditions on Users u shared by the listings: not deleted, and the four list filters
        /// under the parameter names that the procedure declares.
        /// </summary>
        private static string UserFilters(string locationIds, string departmentIds, string userIds, string statuses) => $@"u.is_deleted = 0
      AND ({locationIds} IS NULL OR {locationIds} = '' OR FIND_IN_SET(u.location_id, {locationIds}))
      AND ({departmentIds} IS NULL OR {departmentIds} = '' OR FIND_IN_SET(u.department_id, {departmentIds}))
      AND ({userIds} IS NULL OR {userIds} = '' OR FIND_IN_SET(u.user_id, {userIds}))
      AND ({statuses} IS NULL OR {statuses} = '' OR FIND_IN_SET(u.status, {statuses}))";

        /// <summary>
        /// The parameters that the document archiving, work schedule and payroll settings listings
        /// are called with; userId holds a list of user ids, AciveUserId is passed but the tenant
        /// decides.
        /// </summary>
        private const string SettingsParameters = "IN userId TEXT, IN AciveUserId INT, IN departmentIds TEXT, IN locationIds TEXT, " +
            "IN userStatus TEXT, IN tenantId INT, IN pageNo INT, IN pageSize INT";

        private const string CalendarParameters = "IN tenant_id INT, IN activeUserId INT, IN locationIds TEXT, IN departmentIds TEXT, " +
            "IN userIds TEXT, IN userStatuses TEXT, IN department_id INT";

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql($"CREATE TABLE Document_Archiving_Files ({BasicTableIntial.BaseColumns}, user_id INT NOT NULL)");

            // Users of the acting user's company with their manager, department and location.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetHierarchy(IN activeUserId INT, IN pageNo INT, IN pageSize INT, IN userStatus TEXT,
    IN locationIds TEXT, IN departmentIds TEXT, IN userIds TEXT)
BEGIN
    {Paging}
    SELECT u.user_id, u.user_name, u.user_position, u.manager_id, m.user_name AS manager_name,
           u.department_id, d.department_name, u.location_id, l.location_name
    FROM Users u
    LEFT JOIN Users m ON m.user_id = u.manager_id AND m.is_deleted = 0
    LEFT JOIN Departments d ON d.department_id = u.department_id AND d.is_deleted = 0
    LEFT JOIN Locations l ON l.location_id = u.location_id AND l.is_deleted = 0
    WHERE u.tenant_id = (SELECT a.tenant_id FROM Users a WHERE a.user_id = activeUserId)
      AND {UserFilters("locationIds", "departmentIds", "userIds", "userStatus")}
    ORDER BY u.user_name, u.user_id
    LIMIT v_offset, v_limit;
END");

            // The tenant's departments whose name contains searchQuery, with their location (the
            // location id kept as text in Departments.location) and their number of users.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetDepartmentListing(IN activeUserId INT, IN tenantId INT, IN pageNo INT, IN pageSize INT,
    IN searchQuery VARCHAR(200))
BEGIN
    {Paging}
    SELECT d.department_id, d.department_name, l.location_id, l.location_name,
           (SELECT COUNT(*) FROM Users u
            WHERE u.department_id = d.department_id AND u.tenant_id = d.tenant_id AND u.is_deleted = 0) AS users_count
    FROM Departments d
    LEFT JOIN Locations l ON l.location_id = d.location AND l.is_deleted = 0
    WHERE d.tenant_id = tenantId AND d.is_deleted = 0
      AND (searchQuery IS NULL OR LOCATE(searchQuery, d.department_name) > 0)
    ORDER BY d.department_name, d.department_id
    LIMIT v_offset, v_limit;
END");

            // Matching users of the acting user's company with their role.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetUsersForSecuritySettings(IN activeUser INT, IN pageNo INT, IN pageSize INT, IN userStatus TEXT,
    IN locationIds TEXT, IN departmentIds TEXT, IN userIds TEXT)
BEGIN
    {Paging}
    SELECT u.user_id, u.user_name, u.user_email, u.role_id, r.role_name
    FROM Users u
    LEFT JOIN Roles r ON r.id = u.role_id AND r.is_deleted = 0
    WHERE u.tenant_id = (SELECT a.tenant_id FROM Users a WHERE a.user_id = activeUser)
      AND {UserFilters("locationIds", "departmentIds", "userIds", "userStatus")}
    ORDER BY u.user_name, u.user_id
    LIMIT v_offset, v_limit;
END");

            // Matching users of the tenant with their department and location.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetUserListingTemp(IN locationIds TEXT, IN activeUserID INT, IN depIds TEXT, IN userIds TEXT,
    IN statuses TEXT, IN tenantId INT, IN pageNo INT, IN pageSize INT)
BEGIN
    {Paging}
    SELECT u.user_id, u.user_name, u.user_email, u.user_position, u.status, d.department_name, l.location_name
    FROM Users u
    LEFT JOIN Departments d ON d.department_id = u.department_id AND d.is_deleted = 0
    LEFT JOIN Locations l ON l.location_id = u.location_id AND l.is_deleted = 0
    WHERE u.tenant_id = tenantId
      AND {UserFilters("locationIds", "depIds", "userIds", "statuses")}
    ORDER BY u.user_name, u.user_id
    LIMIT v_offset, v_limit;
END");

            // can_access is 1 only when userId belongs to the acting user's company and the acting
            // user holds the 'Impersonation' permission, directly or through the role.
            migrationBuilder.Sql(@"CREATE PROCEDURE CanImpersonation(IN activeUser INT, IN userId INT)
BEGIN
    SELECT EXISTS (SELECT 1 FROM Users a JOIN Users u ON u.tenant_id = a.tenant_id AND u.is_deleted = 0
                   WHERE a.user_id = activeUser AND a.is_deleted = 0 AND u.user_id = userId)
       AND EXISTS (SELECT 1 FROM Permissions p
                   WHERE p.permission_name = 'Impersonation' AND p.is_deleted = 0
                     AND (EXISTS (SELECT 1 FROM User_Permissions up
                                  WHERE up.user_id = activeUser AND up.permission_id = p.id AND up.is_deleted = 0)
                       OR EXISTS (SELECT 1 FROM Role_Permissions rp JOIN Users a ON a.role_id = rp.role_id
                                  WHERE a.user_id = activeUser AND rp.permission_id = p.id AND rp.is_deleted = 0))) AS can_access;
END");

            // Matching users of the tenant with their number of archived files.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetDocumentArchivingUsersData({SettingsParameters})
BEGIN
    {Paging}
    SELECT u.user_id, u.user_name,
           (SELECT COUNT(*) FROM Document_Archiving_Files f WHERE f.user_id = u.user_id AND f.is_deleted = 0) AS files_count
    FROM Users u
    WHERE u.tenant_id = tenantId
      AND {UserFilters("locationIds", "departmentIds", "userId", "userStatus")}
    ORDER BY u.user_name, u.user_id
    LIMIT v_offset, v_limit;
END");

            // Matching users of the tenant with their schedule settings (NULL without a schedule).
            migrationBuilder.Sql($@"CREATE PROCEDURE GetWorkScheduleSettingsData({SettingsParameters})
BEGIN
    {Paging}
    SELECT u.user_id, u.user_name, s.daily_limit, s.weekly_limit, s.schedule_start, s.schedule_end
    FROM Users u
    LEFT JOIN Schedules s ON s.user_id = u.user_id AND s.tenant_id = u.tenant_id AND s.is_deleted = 0
    WHERE u.tenant_id = tenantId
      AND {UserFilters("locationIds", "departmentIds", "userId", "userStatus")}
    ORDER BY u.user_name, u.user_id
    LIMIT v_offset, v_limit;
END");

            // The user's limits and the minutes worked on the day of date and in its week, the week
            // running from Monday to Sunday (WEEKDAY counts Monday as 0).
            migrationBuilder.Sql(@"CREATE PROCEDURE GetUserLimits(IN userId INT, IN date DATETIME)
BEGIN
    DECLARE v_week_start DATE DEFAULT DATE(date) - INTERVAL WEEKDAY(date) DAY;
    SELECT s.daily_limit, s.weekly_limit,
           (SELECT COALESCE(SUM(a.minutes), 0) FROM Attendance a
            WHERE a.user_id = userId AND a.is_deleted = 0 AND a.date = DATE(date)) AS day_minutes,
           (SELECT COALESCE(SUM(a.minutes), 0) FROM Attendance a
            WHERE a.user_id = userId AND a.is_deleted = 0
              AND a.date BETWEEN v_week_start AND v_week_start + INTERVAL 6 DAY) AS week_minutes
    FROM Users u
    LEFT JOIN Schedules s ON s.user_id = u.user_id AND s.tenant_id = u.tenant_id AND s.is_deleted = 0
    WHERE u.user_id = userId;
END");

            // Matching users of the tenant with their pay settings.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetPayRollData({SettingsParameters})
BEGIN
    {Paging}
    SELECT u.user_id, u.user_name, u.pay_rate, u.pay_period, u.user_type
    FROM Users u
    WHERE u.tenant_id = tenantId
      AND {UserFilters("locationIds", "departmentIds", "userId", "userStatus")}
    ORDER BY u.user_name, u.user_id
    LIMIT v_offset, v_limit;
END");

            // Matching users of the tenant; department_id 0 means any department.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetUserDataCalender({CalendarParameters})
BEGIN
    SELECT u.user_id, u.user_name, u.user_photo, u.department_id, u.location_id
    FROM Users u
    WHERE u.tenant_id = tenant_id AND (department_id = 0 OR u.department_id = department_id)
      AND {UserFilters("locationIds", "departmentIds", "userIds", "userStatuses")}
    ORDER BY u.user_name, u.user_id;
END");

            // One row per matching user and day from start_date to end_Date: the minutes worked
            // (Attendance) and the minutes of approved time off covering that day.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetADaySummaryCalender({CalendarParameters}, IN start_date DATETIME, IN end_Date DATETIME)
BEGIN
    WITH RECURSIVE days (the_day) AS (
        SELECT DATE(start_date)
        UNION ALL
        SELECT days.the_day + INTERVAL 1 DAY FROM days WHERE days.the_day < DATE(end_Date)
    )
    SELECT u.user_id, u.user_name, days.the_day AS date,
           (SELECT COALESCE(SUM(a.minutes), 0) FROM Attendance a
            WHERE a.user_id = u.user_id AND a.is_deleted = 0 AND a.date = days.the_day) AS minutes,
           (SELECT COALESCE(SUM(t.minutes), 0) FROM Time_Off_Requests t
            WHERE t.user_id = u.user_id AND t.is_deleted = 0 AND t.status = 'Approved'
              AND days.the_day BETWEEN DATE(t.start_date) AND DATE(t.end_date)) AS time_off_minutes
    FROM Users u
    CROSS JOIN days
    WHERE u.tenant_id = tenant_id AND (department_id = 0 OR u.department_id = department_id)
      AND {UserFilters("locationIds", "departmentIds", "userIds", "userStatuses")}
    ORDER BY u.user_name, u.user_id, days.the_day;
END");

            // The tenant's calendar events overlapping dateFrom..dateTo that apply to the user: those
            // with no apply row, or with one for the user's department or location.
            migrationBuilder.Sql(@"CREATE PROCEDURE Get_Holidays(IN userId INT, IN tenantId INT, IN dateFrom DATETIME, IN dateTo DATETIME)
BEGIN
    SELECT e.id, e.title, e.start_date, e.end_date, e.is_paid, e.type
    FROM Calendar_Events e
    JOIN Users u ON u.user_id = userId
    WHERE e.tenant_id = tenantId AND e.is_deleted = 0
      AND (dateFrom IS NULL OR DATE(e.end_date) >= DATE(dateFrom))
      AND (dateTo IS NULL OR DATE(e.start_date) <= DATE(dateTo))
      AND (NOT EXISTS (SELECT 1 FROM Calendar_Event_Apply c WHERE c.calendar_event_id = e.id AND c.is_deleted = 0)
        OR EXISTS (SELECT 1 FROM Calendar_Event_Apply c WHERE c.calendar_event_id = e.id AND c.is_deleted = 0
                   AND (c.dept_id = u.department_id OR c.loc_id = u.location_id)))
    ORDER BY e.start_date, e.id;
END");
        }
    }
}
