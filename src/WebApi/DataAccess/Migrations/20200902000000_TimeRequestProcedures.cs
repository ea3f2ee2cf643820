using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WebApi.DataAccess.Migrations
{
    /// <summary>
    /// The stored procedures of edit time, flex time, overtime and time off. List parameters are
    /// comma-separated, NULL or '' keeping every row; date bounds are inclusive, NULL leaving that
    /// end open; pageNo 0 returns every row. Requesters are the non-deleted Users rows.
    /// </summary>
    [DbContext(typeof(Data.ApplicationDbContext))]
    [Migration("20200902000000_TimeRequestProcedures")]
    public class TimeRequestProcedures : Migration
    {
        internal const string ReportParameters = "IN p_tenant_id INT, IN p_active_user_id INT, IN p_page_no INT, IN p_page_size INT, " +
            "IN p_location_ids TEXT, IN p_department_ids TEXT, IN p_user_statuses TEXT, IN p_request_statuses TEXT, " +
            "IN p_request_type VARCHAR(50), IN p_date_from DATE, IN p_date_to DATE, IN p_user_ids TEXT";

        private static string InList(string list, string column) => $"({list} IS NULL OR {list} = '' OR FIND_IN_SET({column}, {list}))";

        /// <summary>
        /// Keeps the rows whose days from start to end touch the inclusive range from..to.
        /// </summary>
        private static string InRange(string from, string to, string start, string end) =>
            $"({from} IS NULL OR {end} >= {from}) AND ({to} IS NULL OR {start} <= {to})";

        private static string Paging(string pageNo, string pageSize) =>
            $"DECLARE v_limit INT DEFAULT IF({pageNo} = 0, 2147483647, {pageSize}); " +
            $"DECLARE v_offset INT DEFAULT IF({pageNo} = 0, 0, ({pageNo} - 1) * {pageSize});";

        /// <summary>
        /// The filter on the requester u by location, department, status and (when given) user lists.
        /// </summary>
        private static string Requester(string locations, string departments, string statuses, string users = null) =>
            $"u.is_deleted = 0 AND {InList(locations, "u.location_id")} AND {InList(departments, "u.department_id")} " +
            $"AND {InList(statuses, "u.status")}" + (users == null ? "" : $" AND {InList(users, "u.user_id")}");

        private static string TypeIs(string type) => $"({type} IS NULL OR {type} = '' OR r.type = {type})";

        /// <summary>
        /// A pending list for management: the tenant's requests of matching requesters, in the
        /// given statuses (and type, where the procedure takes one) and touching the date range,
        /// on which activeUserID holds an approval row still pending; one row per such approval.
        /// </summary>
        private static string PendingList(string name, string requests, string approvals, string requestId, string columns,
            bool typed, string start, string end) => $@"CREATE PROCEDURE {name}(IN activeUserID INT, IN locationIds TEXT,
    IN departmentIds TEXT, IN userId TEXT, IN pageNo INT, IN pageSize INT, IN tenantId INT, IN userStatuses TEXT,
    IN requestStatuses TEXT{(typed ? ", IN requestType VARCHAR(50)" : "")}, IN dateFrom DATE, IN dateTo DATE)
BEGIN
    {Paging("pageNo", "pageSize")}
    SELECT {columns}
    FROM {requests} r
    JOIN {approvals} a ON a.{requestId} = r.id AND a.user_id = activeUserID AND a.is_pending = 1 AND a.is_deleted = 0
    JOIN Users u ON u.user_id = r.user_id
    WHERE r.tenant_id = tenantId AND r.is_deleted = 0 AND {Requester("locationIds", "departmentIds", "userStatuses", "userId")}
      AND {InList("requestStatuses", "r.status")}{(typed ? " AND " + TypeIs("requestType") : "")}
      AND {InRange("dateFrom", "dateTo", start, end)}
    ORDER BY {start}, r.id
    LIMIT v_offset, v_limit;
END";

        /// <summary>
        /// The edit-time report and dashboards: the p_tenant_id tenant's requests of matching
        /// requesters, statuses, type and dates, with requester, department and category.
        /// </summary>
        private static string EditTimeReport(string name, string columns, string groupBy, string orderBy) => $@"CREATE PROCEDURE {name}({ReportParameters})
BEGIN
    {Paging("p_page_no", "p_page_size")}
    SELECT {columns}
    FROM Edit_Time_Requests r
    JOIN Users u ON u.user_id = r.user_id
    LEFT JOIN Departments d ON d.department_id = u.department_id AND d.is_deleted = 0
    LEFT JOIN Edit_Time_Categories c ON c.id = r.category_id AND c.is_deleted = 0
    WHERE r.tenant_id = p_tenant_id AND r.is_deleted = 0
      AND {Requester("p_location_ids", "p_department_ids", "p_user_statuses", "p_user_ids")}
      AND {InList("p_request_statuses", "r.status")} AND {TypeIs("p_request_type")}
      AND {InRange("p_date_from", "p_date_to", "DATE(r.date)", "DATE(r.date)")}
    {groupBy}
    ORDER BY {orderBy}
    LIMIT v_offset, v_limit;
END";

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            const string totals = "COUNT(*) AS request_count, SUM(r.minutes) AS total_minutes";
            const string pendingColumns = "r.user_id, u.user_name, r.type, r.minutes, r.date, r.reason, r.status";

            migrationBuilder.Sql(PendingList("Get_EditTime_PendingRequestToManagement", "Edit_Time_Requests", "Edit_Time_Request_Approvals",
                "edit_time_request_id", "r.id, r.user_id, r.category_id, r.type, r.date, r.minutes, r.reason, r.status", true, "DATE(r.date)", "DATE(r.date)"));
            migrationBuilder.Sql(PendingList("Get_Flex_PendingRequestToManagement", "Flex_Time_Requests", "Flex_Time_Request_Approvals",
                "flex_time_request_id", "r.id AS flex_time_request_id, a.id AS flex_time_request_approval_id, " + pendingColumns, false, "DATE(r.date)", "DATE(r.date)"));
            migrationBuilder.Sql(PendingList("Get_OverTime_PendingRequestAtManagement", "Over_Time_Requests", "Over_Time_Request_Approvals",
                "over_time_request_id", "r.id AS over_time_request_id, a.id AS over_time_request_approval_id, " + pendingColumns, true, "DATE(r.date)", "DATE(r.date)"));
            migrationBuilder.Sql(PendingList("Get_TimeOff_PendingRequestToManagement", "Time_Off_Requests", "Time_Off_Approvals",
                "time_off_request_id", "r.id, r.type, r.start_date, r.end_date, r.status", true, "DATE(r.start_date)", "DATE(r.end_date)"));

            migrationBuilder.Sql(EditTimeReport("GetEditTimeRequests", "r.id, r.user_id, u.user_name, c.category_name, r.type, r.minutes, r.date, r.status",
                "", "r.date, r.id"));
            migrationBuilder.Sql(EditTimeReport("GetEditTimeRequestsDepartmentTimeGap", "u.department_id, d.department_name, " + totals,
                "GROUP BY u.department_id, d.department_name", "d.department_name, u.department_id"));
            migrationBuilder.Sql(EditTimeReport("GetEditTimeRequestsuUsersTimeGap", "r.user_id, u.user_name, " + totals,
                "GROUP BY r.user_id, u.user_name", "u.user_name, r.user_id"));
            migrationBuilder.Sql(EditTimeReport("GetEditTimeRequestsuCategoriesTimeGap", "r.category_id, c.category_name, " + totals,
                "GROUP BY r.category_id, c.category_name", "c.category_name, r.category_id"));

            // The user's check-ins (breaks included) that began on summary_date.
            migrationBuilder.Sql(@"CREATE PROCEDURE GetADaySummary(IN tenant_id INT, IN user_id INT, IN summary_date DATE)
BEGIN
    SELECT c.user_id, u.user_name, DATE(c.date_start) AS date, c.date_start, c.date_end, c.minutes
    FROM Checkins c
    JOIN Users u ON u.user_id = c.user_id
    WHERE c.tenant_id = tenant_id AND c.user_id = user_id AND c.is_deleted = 0 AND DATE(c.date_start) = summary_date
    ORDER BY c.date_start, c.id;
END");

            // Per matching user and day, the minutes of the tenant's approved edit-time requests.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetPersonalEditTime(IN locationIds TEXT, IN departmentIds TEXT, IN userId TEXT,
    IN pageNo INT, IN pageSize INT, IN tenantId INT, IN userStatuses TEXT, IN dateFrom DATE, IN dateTo DATE)
BEGIN
    {Paging("pageNo", "pageSize")}
    SELECT r.user_id, u.user_name, DATE(r.date) AS date, NULL AS date_start, NULL AS date_end, SUM(r.minutes) AS minutes
    FROM Edit_Time_Requests r
    JOIN Users u ON u.user_id = r.user_id
    WHERE r.tenant_id = tenantId AND r.is_deleted = 0 AND r.status = 'Approved'
      AND {Requester("locationIds", "departmentIds", "userStatuses", "userId")}
      AND {InRange("dateFrom", "dateTo", "DATE(r.date)", "DATE(r.date)")}
    GROUP BY r.user_id, u.user_name, DATE(r.date)
    ORDER BY DATE(r.date), u.user_name, r.user_id
    LIMIT v_offset, v_limit;
END");

            // Adds the minutes to the pto_minutes of the user's attendance row of that day, creating
            // the row when missing, and takes them from the user's paid-leave balance.
            migrationBuilder.Sql(@"CREATE PROCEDURE AddUserPTOByMinutes(IN userId INT, IN minutes DOUBLE, IN date DATE)
BEGIN
    DECLARE v_tenant INT DEFAULT (SELECT u.tenant_id FROM Users u WHERE u.user_id = userId);
    IF EXISTS (SELECT 1 FROM Attendance a WHERE a.tenant_id = v_tenant AND a.user_id = userId AND a.date = date AND a.is_deleted = 0) THEN
        UPDATE Attendance a SET a.pto_minutes = a.pto_minutes + minutes
        WHERE a.tenant_id = v_tenant AND a.user_id = userId AND a.date = date AND a.is_deleted = 0;
    ELSE
        INSERT INTO Attendance (tenant_id, user_id, date, minutes, pto_minutes) VALUES (v_tenant, userId, date, 0, minutes);
    END IF;
    UPDATE Users u SET u.user_paid_leave_balance = u.user_paid_leave_balance - minutes WHERE u.user_id = userId;
END");

            // On the user's attendance days in the range, minutes above the daily limit (NULL: the
            // user's scheduled daily_limit) come down to it.
            migrationBuilder.Sql($@"CREATE PROCEDURE SetUserAttandance(IN dateFrom DATE, IN dateTo DATE, IN userId INT, IN dailyLimit INT)
BEGIN
    DECLARE v_tenant INT DEFAULT (SELECT u.tenant_id FROM Users u WHERE u.user_id = userId);
    DECLARE v_limit INT DEFAULT IFNULL(dailyLimit,
        (SELECT s.daily_limit FROM Schedules s WHERE s.tenant_id = v_tenant AND s.user_id = userId AND s.is_deleted = 0 LIMIT 1));
    UPDATE Attendance a SET a.minutes = v_limit
    WHERE a.tenant_id = v_tenant AND a.user_id = userId AND a.is_deleted = 0 AND a.minutes > v_limit
      AND {InRange("dateFrom", "dateTo", "a.date", "a.date")};
END");

            // On the user's attendance days in the range, minutes below dailyLimit go up to it.
            migrationBuilder.Sql($@"CREATE PROCEDURE FixUserAttendanceIfLess(IN userId INT, IN dateFrom DATE, IN dateTo DATE, IN dailyLimit INT)
BEGIN
    UPDATE Attendance a SET a.minutes = dailyLimit
    WHERE a.tenant_id = (SELECT u.tenant_id FROM Users u WHERE u.user_id = userId) AND a.user_id = userId
      AND a.is_deleted = 0 AND a.minutes < dailyLimit AND {InRange("dateFrom", "dateTo", "a.date", "a.date")};
END");

            // The tenant's time-off requests of matching requesters, statuses and type whose days
            // touch the range, by requester name.
            migrationBuilder.Sql($@"CREATE PROCEDURE GetTimeOffRequests(IN tenantId INT, IN pageNo INT, IN pageSize INT, IN locationIds TEXT,
    IN departmentIds TEXT, IN userStatuses TEXT, IN requestStatuses TEXT, IN requestType VARCHAR(50), IN dateFrom DATE,
    IN dateTo DATE, IN currentUser INT)
BEGIN
    {Paging("pageNo", "pageSize")}
    SELECT r.id, r.user_id, u.user_name, r.type, r.start_date, r.end_date, r.status
    FROM Time_Off_Requests r
    JOIN Users u ON u.user_id = r.user_id
    WHERE r.tenant_id = tenantId AND r.is_deleted = 0 AND {Requester("locationIds", "departmentIds", "userStatuses")}
      AND {InList("requestStatuses", "r.status")} AND {TypeIs("requestType")}
      AND {InRange("dateFrom", "dateTo", "DATE(r.start_date)", "DATE(r.end_date)")}
    ORDER BY u.user_name, r.start_date, r.id
    LIMIT v_offset, v_limit;
END");

            // One notification of the approved request, delivered once to each user of its tenant
            // who is its requester, in a department listed in notifyTo or listed in notifyToUsers.
            migrationBuilder.Sql(@"CREATE PROCEDURE SendTimeOffNotificationsOnApproval(IN requestId INT, IN notifyTo TEXT, IN notifyToUsers TEXT)
BEGIN
    DECLARE v_tenant INT;
    DECLARE v_requester INT;
    DECLARE v_description TEXT;
    DECLARE v_notification INT;
    SELECT r.tenant_id, r.user_id, CONCAT(u.user_name, ': ', r.type, ' from ', DATE(r.start_date), ' to ', DATE(r.end_date))
    INTO v_tenant, v_requester, v_description
    FROM Time_Off_Requests r
    JOIN Users u ON u.user_id = r.user_id
    WHERE r.id = requestId AND r.is_deleted = 0;
    INSERT INTO Notifications (tenant_id, type, subject, description, send_date, is_manual)
    VALUES (v_tenant, 'Time Off', 'Time off request approved', v_description, NOW(), 0);
    SET v_notification = LAST_INSERT_ID();
    INSERT INTO User_Notifications (tenant_id, notification_id, user_id, is_read)
    SELECT v_tenant, v_notification, u.user_id, 0
    FROM Users u
    WHERE u.tenant_id = v_tenant AND u.is_deleted = 0
      AND (u.user_id = v_requester OR FIND_IN_SET(u.department_id, notifyTo) OR FIND_IN_SET(u.user_id, notifyToUsers));
END");
        }
    }
}
