/*
 * Creates two tables and the MySQL stored procedures behind the attendance, time-off, payroll-log,
 * department and deactivation reports. Most procedures are assembled from shared C# string
 * constants: a filter parameter list, a user filter for the alias u, paging declarations and an
 * attendance totals query. A change to one constant therefore changes every procedure that splices
 * it. The procedures filter by company and drop rows whose is_deleted is set. They treat a NULL or
 * empty id list as no filter and leave a date bound open when it is NULL.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WebApi.DataAccess.Migrations
{
    /// <summary>
    /// The tables and stored procedures of ReportsRepository.
    /// </summary>
    [DbContext(typeof(Data.ApplicationDbContext))]
    [Migration("20200904000000_ReportProcedures")]
    public class ReportProcedures : Migration
    {
        /// <summary>
        /// Shared column definitions put in front of each new table's own columns.
        /// GetPayrollUpdateLogs reads id, tenant_id, is_deleted and created_by_name of
        /// Log_Payroll_Update, which its own column list does not define.
        /// </summary>
        private static readonly string BaseColumns = BasicTableIntial.BaseColumns;

        /// <summary>
        /// The filter parameters that the attendance and log procedures share, and the matching
        /// users they select: the tenant's, not deleted, in the given lists.
        /// </summary>
        private const string FilterParameters = "IN tenantId INT, IN userIds TEXT, IN locationIds TEXT, IN departmentIds TEXT, " +
            "IN userStatus TEXT, IN dateFrom DATE, IN dateTo DATE";
        /// <summary>
        /// Needs a Users alias u and the parameters of FilterParameters in the procedure. A list
        /// such as '3,7' keeps users 3 and 7 through FIND_IN_SET, while NULL or '' keeps all. It
        /// has no leading AND, so it can follow WHERE directly or come after other conditions
        /// joined with AND.
        /// </summary>
        private const string UserFilter = @"u.tenant_id = tenantId AND u.is_deleted = 0
              AND (userIds IS NULL OR userIds = '' OR FIND_IN_SET(u.user_id, userIds))
              AND (locationIds IS NULL OR locationIds = '' OR FIND_IN_SET(u.location_id, locationIds))
              AND (departmentIds IS NULL OR departmentIds = '' OR FIND_IN_SET(u.department_id, departmentIds))
              AND (userStatus IS NULL OR userStatus = '' OR FIND_IN_SET(u.status, userStatus))";
        /// <summary>
        /// MySQL accepts DECLARE only at the start of a BEGIN block, so this goes before any
        /// statement, and it needs pageNo and pageSize parameters. pageNo 2 with pageSize 50 gives
        /// offset 50 and limit 50, and pageNo 0 returns all rows.
        /// </summary>
        private const string Paging = @"DECLARE v_limit INT DEFAULT IF(pageNo = 0, 2147483647, pageSize);
            DECLARE v_offset INT DEFAULT IF(pageNo = 0, 0, (pageNo - 1) * pageSize);";

        /// <summary>
        /// Per matching user, the Attendance minutes and pto_minutes of the range (0 without rows).
        /// </summary>
        private const string AttendanceTotals = @"SELECT u.user_id, u.user_name,
                CAST(COALESCE(SUM(a.minutes), 0) AS SIGNED) AS minutes, CAST(COALESCE(SUM(a.pto_minutes), 0) AS SIGNED) AS pto_minutes
            FROM Users u
            LEFT JOIN Attendance a ON a.user_id = u.user_id AND a.tenant_id = u.tenant_id AND a.is_deleted = 0
              AND (dateFrom IS NULL OR a.date >= dateFrom) AND (dateTo IS NULL OR a.date <= dateTo)
            WHERE " + UserFilter;

        /// <summary>
        /// GetEditTimeRequestsReport forwards its p_ parameters by position to GetEditTimeRequests,
        /// so the two parameter lists must stay in the same order.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql($"CREATE TABLE ReportSchedules ({BaseColumns}, report_name VARCHAR(100) NULL, frequency VARCHAR(50) NULL, " +
                "send_to VARCHAR(1000) NULL, next_send_date DATETIME NULL)");
            // Each row records one pay rate change of a user. GetPayrollUpdateLogs filters these
            // rows by change_date and by the user filter.
            migrationBuilder.Sql($"CREATE TABLE Log_Payroll_Update ({BaseColumns}, user_id INT NOT NULL, old_pay_rate DOUBLE NOT NULL DEFAULT 0, " +
                "new_pay_rate DOUBLE NOT NULL DEFAULT 0, change_date DATETIME NOT NULL)");

            // The report of edit-time requests that ReportsRepository.GetReport runs: the rows of
            // GetEditTimeRequests for the same p_ parameters.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetEditTimeRequestsReport({TimeRequestProcedures.ReportParameters})
BEGIN
    CALL GetEditTimeRequests(p_tenant_id, p_active_user_id, p_page_no, p_page_size, p_location_ids, p_department_ids,
        p_user_statuses, p_request_statuses, p_request_type, p_date_from, p_date_to, p_user_ids);
END");

            // Attendance totals of every matching user: GetAttendanceUsers and GetExportAttendanceSummary
            // list them all, GetAttendanceSummary pages them and searches user names.
            foreach (var name in new[] { "GetAttendanceUsers", "GetExportAttendanceSummary" })
            {
                // Both names get the same body. AttendanceTotals ends with the user filter, so
                // GROUP BY can follow it directly. In MySQL, SUM over INT yields DECIMAL, which
                // its CAST AS SIGNED turns back into an integer. Sorting by user_id after
                // user_name fixes the order of users who share a name.
                migrationBuilder.Sql($@"CREATE PROCEDURE {name}({FilterParameters})
BEGIN
    {AttendanceTotals}
    GROUP BY u.user_id, u.user_name
    ORDER BY u.user_name, u.user_id;
END");
            }
            // The search condition is appended after the WHERE clause of AttendanceTotals and
            // before GROUP BY, which works because that constant ends with the user filter. A NULL
            // or empty searchQuery disables the search. Paging counts users, not attendance rows.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetAttendanceSummary({FilterParameters}, IN pageNo INT, IN pageSize INT, IN searchQuery VARCHAR(200))
BEGIN
    {Paging}
    {AttendanceTotals}
      AND (searchQuery IS NULL OR searchQuery = '' OR u.user_name LIKE CONCAT('%', searchQuery, '%'))
    GROUP BY u.user_id, u.user_name
    ORDER BY u.user_name, u.user_id
    LIMIT v_offset, v_limit;
END");

            // Day rows: GetAttendanceDetails of one user of the tenant, GetExportAttendanceDetailsTemp
            // of every matching user.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetAttendanceDetails(IN tenantId INT, IN userId INT, IN dateFrom DATE, IN dateTo DATE)
BEGIN
    SELECT u.user_id, u.user_name, a.date, a.minutes, a.pto_minutes
    FROM Attendance a
    JOIN Users u ON u.user_id = a.user_id AND u.tenant_id = a.tenant_id AND u.is_deleted = 0
    WHERE a.tenant_id = tenantId AND a.user_id = userId AND a.is_deleted = 0
      AND (dateFrom IS NULL OR a.date >= dateFrom) AND (dateTo IS NULL OR a.date <= dateTo)
    ORDER BY a.date;
END");
            // The inner join means a matching user without Attendance rows in the range is absent
            // here but appears with zero minutes in the totals procedures. UserFilter checks the
            // tenant on u, and the join ties each row to that same tenant. Rows come grouped by
            // user, then by date.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetExportAttendanceDetailsTemp({FilterParameters})
BEGIN
    SELECT u.user_id, u.user_name, a.date, a.minutes, a.pto_minutes
    FROM Attendance a
    JOIN Users u ON u.user_id = a.user_id AND u.tenant_id = a.tenant_id
    WHERE a.is_deleted = 0 AND {UserFilter}
      AND (dateFrom IS NULL OR a.date >= dateFrom) AND (dateTo IS NULL OR a.date <= dateTo)
    ORDER BY u.user_name, u.user_id, a.date;
END");

            // The tenant's inactive users (status 0) with department, location and deactivation date.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetDeactivatedUsersReport(IN tenantId INT, IN locationIds TEXT, IN departmentIds TEXT, IN userStatuses TEXT, IN userIds TEXT)
BEGIN
    SELECT u.user_id, u.user_name, u.user_email, d.department_name, l.location_name, u.deactivation_date
    FROM Users u
    LEFT JOIN Departments d ON d.department_id = u.department_id AND d.is_deleted = 0
    LEFT JOIN Locations l ON l.location_id = u.location_id AND l.is_deleted = 0
    WHERE u.tenant_id = tenantId AND u.is_deleted = 0 AND u.status = 0
      AND (userIds IS NULL OR userIds = '' OR FIND_IN_SET(u.user_id, userIds))
      AND (locationIds IS NULL OR locationIds = '' OR FIND_IN_SET(u.location_id, locationIds))
      AND (departmentIds IS NULL OR departmentIds = '' OR FIND_IN_SET(u.department_id, departmentIds))
      AND (userStatuses IS NULL OR userStatuses = '' OR FIND_IN_SET(u.status, userStatuses))
    ORDER BY u.deactivation_date, u.user_name;
END");

            // The acting user's company's departments with their location and number of users.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetDepartmentsStructure(IN activeUserId INT, IN locationIds TEXT, IN departmentIds TEXT)
BEGIN
    SELECT d.department_id, d.department_name, l.location_name,
        (SELECT COUNT(*) FROM Users u WHERE u.department_id = d.department_id AND u.tenant_id = d.tenant_id AND u.is_deleted = 0) AS number_of_users
    FROM Departments d
    LEFT JOIN Locations l ON l.location_id = d.location AND l.tenant_id = d.tenant_id AND l.is_deleted = 0
    WHERE d.tenant_id = (SELECT a.tenant_id FROM Users a WHERE a.user_id = activeUserId) AND d.is_deleted = 0
      AND (locationIds IS NULL OR locationIds = '' OR FIND_IN_SET(d.location, locationIds))
      AND (departmentIds IS NULL OR departmentIds = '' OR FIND_IN_SET(d.department_id, departmentIds))
    ORDER BY d.department_name, d.department_id;
END");

            // Decided time-off approvals (is_pending 0) of matching requesters, with the approver;
            // the range keeps requests whose days meet it.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetTimeOffStatusLogs({FilterParameters}, IN pageNo INT, IN pageSize INT)
BEGIN
    {Paging}
    SELECT r.id AS time_off_request_id, u.user_id, u.user_name, ap.user_id AS approver_id, m.user_name AS approver_name,
        r.type, r.start_date, r.end_date, ap.status
    FROM Time_Off_Approvals ap
    JOIN Time_Off_Requests r ON r.id = ap.time_off_request_id AND r.tenant_id = ap.tenant_id AND r.is_deleted = 0
    JOIN Users u ON u.user_id = r.user_id
    LEFT JOIN Users m ON m.user_id = ap.user_id
    WHERE ap.tenant_id = tenantId AND ap.is_deleted = 0 AND ap.is_pending = 0 AND {UserFilter}
      AND (dateFrom IS NULL OR DATE(r.end_date) >= dateFrom) AND (dateTo IS NULL OR DATE(r.start_date) <= dateTo)
    ORDER BY r.start_date, ap.id
    LIMIT v_offset, v_limit;
END");

            // Pay rate changes of matching users made in the range, with who made them.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetPayrollUpdateLogs({FilterParameters}, IN pageNo INT, IN pageSize INT)
BEGIN
    {Paging}
    SELECT p.user_id, u.user_name, p.old_pay_rate, p.new_pay_rate, p.change_date, p.created_by_name AS changed_by_name
    FROM Log_Payroll_Update p
    JOIN Users u ON u.user_id = p.user_id
    WHERE p.tenant_id = tenantId AND p.is_deleted = 0 AND {UserFilter}
      AND (dateFrom IS NULL OR DATE(p.change_date) >= dateFrom) AND (dateTo IS NULL OR DATE(p.change_date) <= dateTo)
    ORDER BY p.change_date, p.id
    LIMIT v_offset, v_limit;
END");
        }
    }
}
