/*
 * Creates, in one migration, the Payroll and Screenshots tables, a nullable score column on
 * Evaluation_Requests, and the MySQL stored procedures the application calls for payroll,
 * notifications, screenshots, tasks and evaluations. Up adds the tables and the column first. Five
 * private helpers then each issue their CREATE PROCEDURE statements through migrationBuilder.Sql.
 * Most procedures take the company from a tenantId parameter or from the acting user's Users row,
 * and drop rows whose is_deleted is set. Each comma-separated list filters with FIND_IN_SET only
 * when it is neither NULL nor empty. Paged procedures turn pageNo and pageSize into a LIMIT offset
 * and count, and pageNo 0 returns every row.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WebApi.DataAccess.Migrations
{
    /// <summary>
    /// The procedures of payroll, notifications, screenshots, task management and evaluations, with
    /// the Payroll and Screenshots tables and the score column of Evaluation_Requests that they read.
    /// </summary>
    [DbContext(typeof(Data.ApplicationDbContext))]
    [Migration("20200903000000_PayrollTaskEvaluationProcedures")]
    public class PayrollTaskEvaluationProcedures : Migration
    {
        /// <summary>
        /// Column definitions put in front of each new table's own columns. The procedures read id,
        /// tenant_id and is_deleted of Payroll and Screenshots, which the explicit column lists
        /// here do not name, so those columns come from this string.
        /// </summary>
        private static readonly string BaseColumns = BasicTableIntial.BaseColumns;

        /// <summary>
        /// The tables and the score column are created before the procedures that read them, and
        /// each helper call adds the procedures of one area.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Stored payroll rows, one per user and pay period, and screenshots with the activity
            // percent of the interval they were taken in.
            migrationBuilder.Sql($"CREATE TABLE Payroll ({BaseColumns}, user_id INT NOT NULL, period_start DATE NOT NULL, " +
                "period_end DATE NOT NULL, minutes_worked INT NOT NULL DEFAULT 0, pay_rate DOUBLE NOT NULL DEFAULT 0, pay DOUBLE NOT NULL DEFAULT 0)");
            // activity is the percent that GetUserScreenshots compares with filterLowerActivity.
            // taken_at is filtered by calendar day, so a dateTo covers that whole day.
            migrationBuilder.Sql($"CREATE TABLE Screenshots ({BaseColumns}, user_id INT NOT NULL, taken_at DATETIME NOT NULL, " +
                "activity INT NOT NULL DEFAULT 0, file_name VARCHAR(500) NULL)");
            // NULL means no score yet. GetEvaluationResult returns only rows whose score is set,
            // while GetEvaluationRequests returns the column as it is.
            migrationBuilder.Sql("ALTER TABLE Evaluation_Requests ADD COLUMN score DOUBLE NULL");

            // GetPayrollInfoTemp is created before GetPayrollInfo, which CALLs it.
            Payroll(migrationBuilder);
            Notifications(migrationBuilder);
            Screenshots(migrationBuilder);
            // TaskBarySummary returns exactly one row even on a day without check-ins, because its
            // aggregate over today's check-ins has no GROUP BY. The latest check-in, its task and
            // its project are then NULL, checkin_id is 0, and total_checkins is a SUM over no rows
            // and so is NULL. A running check-in counts up to now: one started at 09:00, read at
            // 10:15, gives 75 minutes.
            Tasks(migrationBuilder);
            Evaluations(migrationBuilder);
        }

        /// <summary>
        /// Per matching user, the minutes worked in the range (Attendance) and the pay they make at
        /// pay_rate per hour; the history reads the stored Payroll rows whose period lies in the range.
        /// </summary>
        private static void Payroll(MigrationBuilder migrationBuilder)
        {
            // Attendance is LEFT JOINed with the date range in the join condition, so a matching
            // user with no rows in the range still appears with minutes_worked 0 and pay 0. Pay is
            // minutes times the hourly rate over 60, rounded to cents: 450 minutes at pay_rate 12
            // gives 450 * 12 / 60 = 90.00. GetPayrollInfo passes its own parameters to this one in
            // a different order, so a change to this signature must be carried into that CALL.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetPayrollInfoTemp(IN activeUserID INT, IN locationIds TEXT, IN departmentIds TEXT,
    IN userId TEXT, IN tenantId INT, IN payrollPeriods TEXT, IN payrollTypes TEXT, IN userStatus TEXT, IN dateFrom DATE, IN dateTo DATE)
BEGIN
    SELECT u.user_id, u.user_name, u.pay_period, u.user_type, u.pay_rate,
           COALESCE(SUM(a.minutes), 0) AS minutes_worked,
           ROUND(COALESCE(SUM(a.minutes), 0) * u.pay_rate / 60, 2) AS pay
    FROM Users u
    LEFT JOIN Attendance a ON a.user_id = u.user_id AND a.tenant_id = u.tenant_id AND a.is_deleted = 0
        AND (dateFrom IS NULL OR a.date >= dateFrom) AND (dateTo IS NULL OR a.date <= dateTo)
    WHERE u.tenant_id = tenantId
      AND u.is_deleted = 0
      AND (locationIds IS NULL OR locationIds = '' OR FIND_IN_SET(u.location_id, locationIds))
      AND (departmentIds IS NULL OR departmentIds = '' OR FIND_IN_SET(u.department_id, departmentIds))
      AND (userId IS NULL OR userId = '' OR FIND_IN_SET(u.user_id, userId))
      AND (payrollPeriods IS NULL OR payrollPeriods = '' OR FIND_IN_SET(u.pay_period, payrollPeriods))
      AND (payrollTypes IS NULL OR payrollTypes = '' OR FIND_IN_SET(u.user_type, payrollTypes))
      AND (userStatus IS NULL OR userStatus = '' OR FIND_IN_SET(u.status, userStatus))
    GROUP BY u.user_id
    ORDER BY u.user_name;
END");

            // The same rows for the acting user's company, userType standing for the type list.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetPayrollInfo(IN activeUserID INT, IN payPeriod TEXT, IN start_date DATE, IN end_date DATE,
    IN locationIds TEXT, IN departmentIds TEXT, IN userIds TEXT, IN userStatus TEXT, IN userType VARCHAR(50))
BEGIN
    CALL GetPayrollInfoTemp(activeUserID, locationIds, departmentIds, userIds,
        (SELECT a.tenant_id FROM Users a WHERE a.user_id = activeUserID), payPeriod, userType, userStatus, start_date, end_date);
END");

            // This reads stored rows instead of computing from Attendance. A row is kept only when
            // its whole period lies inside the range: with start_date the 1st and end_date the
            // 15th, a period ending on the 16th is left out. The list filters test the user's
            // current Users row. Rows sort by period start, then user name.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetPayrollHistory(IN activeUserID INT, IN payPeriod TEXT, IN start_date DATE, IN end_date DATE,
    IN locationIds TEXT, IN departmentIds TEXT, IN userIds TEXT, IN userStatus TEXT, IN userType VARCHAR(50))
BEGIN
    SELECT p.id, p.user_id, u.user_name, p.period_start, p.period_end, p.minutes_worked, p.pay_rate, p.pay
    FROM Payroll p
    JOIN Users u ON u.user_id = p.user_id
    WHERE p.tenant_id = (SELECT a.tenant_id FROM Users a WHERE a.user_id = activeUserID)
      AND p.is_deleted = 0
      AND u.is_deleted = 0
      AND (start_date IS NULL OR p.period_start >= start_date)
      AND (end_date IS NULL OR p.period_end <= end_date)
      AND (payPeriod IS NULL OR payPeriod = '' OR FIND_IN_SET(u.pay_period, payPeriod))
      AND (locationIds IS NULL OR locationIds = '' OR FIND_IN_SET(u.location_id, locationIds))
      AND (departmentIds IS NULL OR departmentIds = '' OR FIND_IN_SET(u.department_id, departmentIds))
      AND (userIds IS NULL OR userIds = '' OR FIND_IN_SET(u.user_id, userIds))
      AND (userStatus IS NULL OR userStatus = '' OR FIND_IN_SET(u.status, userStatus))
      AND (userType IS NULL OR userType = '' OR FIND_IN_SET(u.user_type, userType))
    ORDER BY p.period_start, u.user_name;
END");
        }

        /// <summary>
        /// The acting user's notifications, newest first, and sending one notification to every
        /// matching user of the acting user's company.
        /// </summary>
        private static void Notifications(MigrationBuilder migrationBuilder)
        {
            // pageNo 3 with pageSize 20 gives offset 40 and limit 20, rows 41 to 60, and pageNo 0
            // raises the limit to the INT maximum. A NULL readUnread keeps all rows, 'read' or
            // 'unread' keep one kind, and any other value matches nothing. Dates compare as days,
            // and ties on send_date fall back to id so the page order is fixed.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetUserNotifications(IN activeUserId INT, IN pageNo INT, IN pageSize INT,
    IN readUnread VARCHAR(10), IN dateFrom DATETIME, IN dateTo DATETIME)
BEGIN
    DECLARE v_limit INT DEFAULT IF(pageNo = 0, 2147483647, pageSize);
    DECLARE v_offset INT DEFAULT IF(pageNo = 0, 0, (pageNo - 1) * pageSize);
    SELECT n.id, n.type, n.subject, n.description, n.send_date, un.is_read
    FROM User_Notifications un
    JOIN Notifications n ON n.id = un.notification_id AND n.is_deleted = 0
    WHERE un.user_id = activeUserId
      AND un.tenant_id = (SELECT a.tenant_id FROM Users a WHERE a.user_id = activeUserId)
      AND un.is_deleted = 0
      AND (readUnread IS NULL OR (readUnread = 'read' AND un.is_read = 1) OR (readUnread = 'unread' AND un.is_read = 0))
      AND (dateFrom IS NULL OR DATE(n.send_date) >= DATE(dateFrom))
      AND (dateTo IS NULL OR DATE(n.send_date) <= DATE(dateTo))
    ORDER BY n.send_date DESC, n.id DESC
    LIMIT v_offset, v_limit;
END");

            // Writes one Notifications row, then one unread User_Notifications row per matching
            // user of the tenant. LAST_INSERT_ID gives the id generated by the latest insert on
            // this connection, so it must be read right after the first INSERT. A NULL sendDate
            // means now. If no user matches, the notification is stored with no recipients. If
            // activeUser has no Users row, v_tenant is NULL and no user can match.
            migrationBuilder.Sql(@"CREATE PROCEDURE AddUsersNotification(IN activeUser INT, IN locationIds TEXT, IN departmentIds TEXT, IN userIds TEXT,
    IN userStatus TEXT, IN sendDate DATETIME, IN is_manual BOOL, IN type VARCHAR(50), IN subject VARCHAR(200), IN description TEXT)
BEGIN
    DECLARE v_tenant INT DEFAULT (SELECT a.tenant_id FROM Users a WHERE a.user_id = activeUser);
    DECLARE v_notification INT;
    INSERT INTO Notifications (tenant_id, type, subject, description, send_date, is_manual, created_date, created_by)
    VALUES (v_tenant, type, subject, description, COALESCE(sendDate, NOW()), is_manual, NOW(), activeUser);
    SET v_notification = LAST_INSERT_ID();
    INSERT INTO User_Notifications (tenant_id, notification_id, user_id, is_read, created_date, created_by)
    SELECT v_tenant, v_notification, u.user_id, 0, NOW(), activeUser
    FROM Users u
    WHERE u.tenant_id = v_tenant
      AND u.is_deleted = 0
      AND (locationIds IS NULL OR locationIds = '' OR FIND_IN_SET(u.location_id, locationIds))
      AND (departmentIds IS NULL OR departmentIds = '' OR FIND_IN_SET(u.department_id, departmentIds))
      AND (userIds IS NULL OR userIds = '' OR FIND_IN_SET(u.user_id, userIds))
      AND (userStatus IS NULL OR userStatus = '' OR FIND_IN_SET(u.status, userStatus));
END");
        }

        /// <summary>
        /// Matching users with their number of screenshots in the range, and one user's screenshots
        /// in the range, those below filterLowerActivity percent only when it is above 0.
        /// </summary>
        private static void Screenshots(MigrationBuilder migrationBuilder)
        {
            // COUNT(s.id) counts only joined screenshots, so a matching user with none in the
            // range is listed with 0. The date range sits in the join condition so that such users
            // are not dropped. Users are paged in name order.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetSceenshotUsers(IN AciveUserId INT, IN pageNo INT, IN pageSize INT, IN dateFrom DATE, IN dateTo DATE,
    IN userIds TEXT, IN locationIds TEXT, IN departmentIds TEXT, IN userStatus TEXT)
BEGIN
    DECLARE v_limit INT DEFAULT IF(pageNo = 0, 2147483647, pageSize);
    DECLARE v_offset INT DEFAULT IF(pageNo = 0, 0, (pageNo - 1) * pageSize);
    SELECT u.user_id, u.user_name, COUNT(s.id) AS screenshots
    FROM Users u
    LEFT JOIN Screenshots s ON s.user_id = u.user_id AND s.tenant_id = u.tenant_id AND s.is_deleted = 0
        AND (dateFrom IS NULL OR DATE(s.taken_at) >= dateFrom) AND (dateTo IS NULL OR DATE(s.taken_at) <= dateTo)
    WHERE u.tenant_id = (SELECT a.tenant_id FROM Users a WHERE a.user_id = AciveUserId)
      AND u.is_deleted = 0
      AND (userIds IS NULL OR userIds = '' OR FIND_IN_SET(u.user_id, userIds))
      AND (locationIds IS NULL OR locationIds = '' OR FIND_IN_SET(u.location_id, locationIds))
      AND (departmentIds IS NULL OR departmentIds = '' OR FIND_IN_SET(u.department_id, departmentIds))
      AND (userStatus IS NULL OR userStatus = '' OR FIND_IN_SET(u.status, userStatus))
    GROUP BY u.user_id
    ORDER BY u.user_name
    LIMIT v_offset, v_limit;
END");

            // A filterLowerActivity of 30 keeps screenshots with activity below 30, so 25 is kept
            // and 30 is not. NULL, 0 or a negative value keeps them all. Screenshots must belong
            // to the acting user's tenant and come oldest first.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetUserScreenshots(IN AciveUserId INT, IN pageNo INT, IN pageSize INT, IN dateFrom DATE, IN dateTo DATE,
    IN userId INT, IN filterLowerActivity INT)
BEGIN
    DECLARE v_limit INT DEFAULT IF(pageNo = 0, 2147483647, pageSize);
    DECLARE v_offset INT DEFAULT IF(pageNo = 0, 0, (pageNo - 1) * pageSize);
    SELECT s.id, s.user_id, s.taken_at, s.activity, s.file_name
    FROM Screenshots s
    WHERE s.user_id = userId
      AND s.tenant_id = (SELECT a.tenant_id FROM Users a WHERE a.user_id = AciveUserId)
      AND s.is_deleted = 0
      AND (dateFrom IS NULL OR DATE(s.taken_at) >= dateFrom)
      AND (dateTo IS NULL OR DATE(s.taken_at) <= dateTo)
      AND (filterLowerActivity IS NULL OR filterLowerActivity <= 0 OR s.activity < filterLowerActivity)
    ORDER BY s.taken_at
    LIMIT v_offset, v_limit;
END");
        }

        /// <summary>
        /// The task bar of the acting user's day, the user's limit and schedule, and the task and
        /// project listings. Tasks.user_id and Tasks.project_id are text, so ids are compared as
        /// text. Archived rows are listed only when viewArchived is set.
        /// </summary>
        private static void Tasks(MigrationBuilder migrationBuilder)
        {
            // Today's check-ins count up to now while they run (date_end NULL). checkin_start is
            // the minute of the day the first check-in began, checkin_end that the latest one
            // ended (0 for none); auto_stop is the scheduled daily limit. The schema holds no
            // reminders, so those columns are NULL.
            migrationBuilder.Sql(@"CREATE PROCEDURE TaskBarySummary(IN activeUserId INT, IN isApp BOOL)
BEGIN
    DECLARE v_checkin INT DEFAULT (SELECT c.id FROM Checkins c
        WHERE c.user_id = activeUserId AND c.is_deleted = 0 AND DATE(c.date_start) = CURDATE()
        ORDER BY c.date_start DESC, c.id DESC LIMIT 1);
    DECLARE v_task INT DEFAULT (SELECT c.task_id FROM Checkins c WHERE c.id = v_checkin);
    SELECT activeUserId AS user_id, COALESCE(c.id, 0) AS checkin_id, c.date_start, c.date_end, CURDATE() AS checkin_date,
           COALESCE(HOUR(d.first_start) * 60 + MINUTE(d.first_start), 0) AS checkin_start,
           COALESCE(HOUR(c.date_end) * 60 + MINUTE(c.date_end), 0) AS checkin_end,
           IF(c.date_end IS NULL, TIMESTAMPDIFF(MINUTE, c.date_start, NOW()), c.minutes) AS checkin_time,
           (SELECT s.daily_limit FROM Schedules s WHERE s.user_id = activeUserId AND s.is_deleted = 0 LIMIT 1) AS auto_stop,
           c.is_break AS break_bit, d.total_checkins, d.total_worked_time, d.total_break_time,
           c.task_id, t.task_name, d.active_task_time, p.project_id, p.project_title AS project_name,
           NULL AS reminder_time_start, NULL AS reminder_interval, NOW() AS current_server_time
    FROM (SELECT MIN(x.date_start) AS first_start, SUM(x.is_break = 0) AS total_checkins,
                 COALESCE(SUM(IF(x.is_break = 0, x.worked, 0)), 0) AS total_worked_time,
                 COALESCE(SUM(IF(x.is_break = 1, x.worked, 0)), 0) AS total_break_time,
                 COALESCE(SUM(IF(x.is_break = 0 AND x.task_id = v_task, x.worked, 0)), 0) AS active_task_time
          FROM (SELECT c.date_start, c.is_break, c.task_id,
                       IF(c.date_end IS NULL, TIMESTAMPDIFF(MINUTE, c.date_start, NOW()), c.minutes) AS worked
                FROM Checkins c
                WHERE c.user_id = activeUserId AND c.is_deleted = 0 AND DATE(c.date_start) = CURDATE()) x) d
    LEFT JOIN Checkins c ON c.id = v_checkin
    LEFT JOIN Tasks t ON t.task_id = c.task_id AND t.is_deleted = 0
    LEFT JOIN Projects p ON CAST(p.project_id AS CHAR) = t.project_id AND p.tenant_id = t.tenant_id AND p.is_deleted = 0;
END");

            // Returns one row. LIMIT 1 keeps the first row when Schedules holds several
            // non-deleted rows for the user, and the LEFT JOIN yields NULL daily_limit and
            // schedule times when it holds none. minutes_worked sums today's Attendance minutes, 0
            // when there are none. An unknown userId returns no row.
            migrationBuilder.Sql(@"CREATE PROCEDURE CheckLimitsAndSchedule(IN userId INT)
BEGIN
    SELECT u.user_id, s.daily_limit,
           COALESCE((SELECT SUM(a.minutes) FROM Attendance a
               WHERE a.user_id = u.user_id AND a.is_deleted = 0 AND a.date = CURDATE()), 0) AS minutes_worked,
           s.schedule_start, s.schedule_end
    FROM Users u
    LEFT JOIN Schedules s ON s.user_id = u.user_id AND s.tenant_id = u.tenant_id AND s.is_deleted = 0
    WHERE u.user_id = userId
    LIMIT 1;
END");

            // One template yields two procedures. GetUserTasks adds a condition that keeps tasks
            // whose text user_id equals the acting user's id cast to text. GetTasksListing inserts
            // nothing, so it lists every task of the tenant.
            foreach (var (name, owner) in new[] { ("GetUserTasks", "AND t.user_id = CAST(activeUserId AS CHAR)"), ("GetTasksListing", "") })
            {
                // The owner text is spliced into the WHERE clause, so it must begin with AND.
                // projectId NULL or -1 means any project. A NULL searchQuery disables the search,
                // while an empty one becomes LIKE '%%' and matches every non-NULL name.
                // viewArchived true also keeps archived tasks. False or NULL leaves only
                // is_archived 0, because NULL OR false does not pass WHERE.
                migrationBuilder.Sql($@"CREATE PROCEDURE {name}(IN activeUserId INT, IN tenantId INT, IN pageNo INT, IN pageSize INT,
    IN searchQuery VARCHAR(200), IN projectId INT, IN viewArchived BOOL)
BEGIN
    DECLARE v_limit INT DEFAULT IF(pageNo = 0, 2147483647, pageSize);
    DECLARE v_offset INT DEFAULT IF(pageNo = 0, 0, (pageNo - 1) * pageSize);
    SELECT t.task_id, t.task_name, t.project_id, p.project_title, t.user_id, u.user_name, t.status, t.is_archived
    FROM Tasks t
    LEFT JOIN Projects p ON CAST(p.project_id AS CHAR) = t.project_id AND p.tenant_id = t.tenant_id AND p.is_deleted = 0
    LEFT JOIN Users u ON CAST(u.user_id AS CHAR) = t.user_id
    WHERE t.tenant_id = tenantId
      AND t.is_deleted = 0
      {owner}
      AND (searchQuery IS NULL OR t.task_name LIKE CONCAT('%', searchQuery, '%'))
      AND (projectId IS NULL OR projectId = -1 OR t.project_id = CAST(projectId AS CHAR))
      AND (viewArchived OR t.is_archived = 0)
    ORDER BY t.task_name
    LIMIT v_offset, v_limit;
END");
            }

            // task_count counts the project's non-deleted tasks, archived ones included, matching
            // the project id cast to text against Tasks.project_id. searchQuery, viewArchived and
            // paging behave as in the task listings.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetProjectListing(IN activeUserId INT, IN tenantId INT, IN pageNo INT, IN pageSize INT,
    IN searchQuery VARCHAR(200), IN viewArchived BOOL)
BEGIN
    DECLARE v_limit INT DEFAULT IF(pageNo = 0, 2147483647, pageSize);
    DECLARE v_offset INT DEFAULT IF(pageNo = 0, 0, (pageNo - 1) * pageSize);
    SELECT p.project_id, p.project_title, p.project_status, p.is_archived,
           (SELECT COUNT(*) FROM Tasks t
               WHERE t.project_id = CAST(p.project_id AS CHAR) AND t.tenant_id = p.tenant_id AND t.is_deleted = 0) AS task_count
    FROM Projects p
    WHERE p.tenant_id = tenantId
      AND p.is_deleted = 0
      AND (searchQuery IS NULL OR p.project_title LIKE CONCAT('%', searchQuery, '%'))
      AND (viewArchived OR p.is_archived = 0)
    ORDER BY p.project_title
    LIMIT v_offset, v_limit;
END");
        }

        /// <summary>
        /// Evaluation requests and results (both return the columns of EvaluationRequestReport_DTO),
        /// the users open to an immediate evaluation by a holder of the permission, and the users
        /// of every company whose evaluation is due.
        /// </summary>
        private static void Evaluations(MigrationBuilder migrationBuilder)
        {
            // requestType is one exact value, while the other filters are comma-separated lists,
            // and each is disabled by NULL or an empty string. evaluation_date is compared by day.
            // Newest evaluations come first, and id breaks ties so the page order is fixed.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetEvaluationRequests(IN tenantId INT, IN currentUser INT, IN pageNo INT, IN pageSize INT,
    IN locationIds TEXT, IN departmentIds TEXT, IN userStatuses TEXT, IN requestStatuses TEXT, IN requestType VARCHAR(50),
    IN dateFrom DATE, IN dateTo DATE, IN userIds TEXT)
BEGIN
    DECLARE v_limit INT DEFAULT IF(pageNo = 0, 2147483647, pageSize);
    DECLARE v_offset INT DEFAULT IF(pageNo = 0, 0, (pageNo - 1) * pageSize);
    SELECT er.id, er.user_id, u.user_name, er.type, er.evaluation_date, er.status, er.score
    FROM Evaluation_Requests er
    JOIN Users u ON u.user_id = er.user_id AND u.is_deleted = 0
    WHERE er.tenant_id = tenantId
      AND er.is_deleted = 0
      AND (locationIds IS NULL OR locationIds = '' OR FIND_IN_SET(u.location_id, locationIds))
      AND (departmentIds IS NULL OR departmentIds = '' OR FIND_IN_SET(u.department_id, departmentIds))
      AND (userStatuses IS NULL OR userStatuses = '' OR FIND_IN_SET(u.status, userStatuses))
      AND (requestStatuses IS NULL OR requestStatuses = '' OR FIND_IN_SET(er.status, requestStatuses))
      AND (requestType IS NULL OR requestType = '' OR er.type = requestType)
      AND (dateFrom IS NULL OR DATE(er.evaluation_date) >= dateFrom)
      AND (dateTo IS NULL OR DATE(er.evaluation_date) <= dateTo)
      AND (userIds IS NULL OR userIds = '' OR FIND_IN_SET(er.user_id, userIds))
    ORDER BY er.evaluation_date DESC, er.id
    LIMIT v_offset, v_limit;
END");

            // Unpaged. Returns every scored, non-deleted request of the tenant for the listed
            // users, newest first, and leaves out a request whose score is still NULL.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetEvaluationResult(IN tenantId INT, IN currentUser INT, IN userIds TEXT)
BEGIN
    SELECT er.id, er.user_id, u.user_name, er.type, er.evaluation_date, er.status, er.score
    FROM Evaluation_Requests er
    JOIN Users u ON u.user_id = er.user_id AND u.is_deleted = 0
    WHERE er.tenant_id = tenantId
      AND er.is_deleted = 0
      AND er.score IS NOT NULL
      AND (userIds IS NULL OR userIds = '' OR FIND_IN_SET(er.user_id, userIds))
    ORDER BY er.evaluation_date DESC, er.id;
END");

            // The permission test reads only currentUser, not the listed row, so it passes for all
            // users or for none. It passes when currentUser holds permissionId directly in
            // User_Permissions or through the role in Users.role_id. Without the permission the
            // result is empty. With it, the filters and paging decide the rows.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetUserforImmediateEvaluation(IN currentUser INT, IN tenantId INT, IN pageNo INT, IN pageSize INT,
    IN userStatuses TEXT, IN locationIds TEXT, IN departmentIds TEXT, IN userIds TEXT, IN permissionId INT)
BEGIN
    DECLARE v_limit INT DEFAULT IF(pageNo = 0, 2147483647, pageSize);
    DECLARE v_offset INT DEFAULT IF(pageNo = 0, 0, (pageNo - 1) * pageSize);
    SELECT u.user_id, u.user_name, u.user_email, u.user_position
    FROM Users u
    WHERE u.tenant_id = tenantId
      AND u.is_deleted = 0
      AND (userStatuses IS NULL OR userStatuses = '' OR FIND_IN_SET(u.status, userStatuses))
      AND (locationIds IS NULL OR locationIds = '' OR FIND_IN_SET(u.location_id, locationIds))
      AND (departmentIds IS NULL OR departmentIds = '' OR FIND_IN_SET(u.department_id, departmentIds))
      AND (userIds IS NULL OR userIds = '' OR FIND_IN_SET(u.user_id, userIds))
      AND (EXISTS (SELECT 1 FROM User_Permissions up
                   WHERE up.user_id = currentUser AND up.permission_id = permissionId AND up.is_deleted = 0)
           OR EXISTS (SELECT 1 FROM Role_Permissions rp JOIN Users cu ON cu.role_id = rp.role_id
                   WHERE cu.user_id = currentUser AND rp.permission_id = permissionId AND rp.is_deleted = 0))
    ORDER BY u.user_name
    LIMIT v_offset, v_limit;
END");

            // Runs over every tenant and takes no parameters. A user with status 1 and a positive
            // evaluation_period in days is listed when no non-deleted request of theirs is dated
            // within the last evaluation_period days. With a period of 90, a request 30 days old
            // keeps the user out, but one 100 days old does not. A user with no requests at all is
            // listed.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetUsersToGenerateEvaluations()
BEGIN
    SELECT u.user_id, u.tenant_id, u.user_name, u.user_email, u.evaluation_period
    FROM Users u
    WHERE u.status = 1
      AND u.is_deleted = 0
      AND u.evaluation_period > 0
      AND NOT EXISTS (SELECT 1 FROM Evaluation_Requests er
                      WHERE er.user_id = u.user_id AND er.is_deleted = 0
                        AND er.evaluation_date >= DATE_SUB(CURDATE(), INTERVAL u.evaluation_period DAY))
    ORDER BY u.tenant_id, u.user_name;
END");
        }
    }
}
