/*
 * Creates this migration's tables with raw SQL in Up. The first six write their own identity key
 * and tenant_id columns, while every later table splices in BaseColumns first and then adds its
 * own columns. The two approval tables share one column template, applied to each name pair by a
 * loop. Stored procedures in later migrations query these tables and columns by name, so renaming
 * a column here means renaming it in those procedure bodies too.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WebApi.DataAccess.Migrations
{
    /// <summary>
    /// The tables that the repositories read besides those of BasicTableIntial. Users, Departments,
    /// Locations, Projects, Tasks and Edit_Time_Categories are keyed by their own id and filtered by
    /// their callers; the others carry the BaseEntity columns. Columns that no entity maps are read
    /// by the stored procedures.
    /// </summary>
    [DbContext(typeof(Data.ApplicationDbContext))]
    [Migration("20200814000000_JobTables")]
    public class JobTables : Migration
    {
        /// <summary>
        /// Taken from BasicTableIntial so every table below that splices it gets the same leading
        /// column definitions.
        /// </summary>
        private static readonly string BaseColumns = BasicTableIntial.BaseColumns;

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A user inserted without these values gets status 1, tenant_id 0 and zero pay and
            // leave balances. AddUserPTOByMinutes subtracts minutes from user_paid_leave_balance,
            // and GetHierarchy joins manager_id back to another Users row.
            migrationBuilder.Sql("CREATE TABLE Users (user_id INT AUTO_INCREMENT PRIMARY KEY, tenant_id INT NOT NULL DEFAULT 0, " +
                "user_name VARCHAR(200) NULL, user_email VARCHAR(200) NULL, user_position VARCHAR(100) NULL, user_photo VARCHAR(500) NULL, " +
                "status INT NOT NULL DEFAULT 1, department_id INT NULL, location_id INT NULL, manager_id INT NULL, role_id INT NULL, " +
                "user_type VARCHAR(50) NULL, pay_rate DOUBLE NOT NULL DEFAULT 0, pay_period VARCHAR(50) NULL, " +
                "user_paid_leave_balance DOUBLE NOT NULL DEFAULT 0, user_sick_leave_balance DOUBLE NOT NULL DEFAULT 0, " +
                "evaluation_period INT NULL, deactivation_date DATETIME NULL, is_deleted BOOL NOT NULL DEFAULT 0)");
            // location holds a location id as text; GetDepartmentListing joins it to
            // Locations.location_id.
            migrationBuilder.Sql("CREATE TABLE Departments (department_id INT AUTO_INCREMENT PRIMARY KEY, tenant_id INT NOT NULL DEFAULT 0, " +
                "department_name VARCHAR(200) NULL, location VARCHAR(50) NULL, is_deleted BOOL NOT NULL DEFAULT 0)");
            migrationBuilder.Sql("CREATE TABLE Locations (location_id INT AUTO_INCREMENT PRIMARY KEY, tenant_id INT NOT NULL DEFAULT 0, " +
                "location_name VARCHAR(200) NULL, is_deleted BOOL NOT NULL DEFAULT 0)");
            migrationBuilder.Sql("CREATE TABLE Projects (project_id INT AUTO_INCREMENT PRIMARY KEY, tenant_id INT NOT NULL DEFAULT 0, " +
                "project_title VARCHAR(200) NULL, project_status VARCHAR(20) NULL, is_archived BOOL NOT NULL DEFAULT 0, is_deleted BOOL NOT NULL DEFAULT 0)");
            migrationBuilder.Sql("CREATE TABLE Tasks (task_id INT AUTO_INCREMENT PRIMARY KEY, tenant_id INT NOT NULL DEFAULT 0, " +
                "project_id VARCHAR(20) NULL, task_name VARCHAR(200) NULL, user_id VARCHAR(20) NULL, status VARCHAR(20) NULL, " +
                "is_archived BOOL NOT NULL DEFAULT 0, is_deleted BOOL NOT NULL DEFAULT 0)");
            // Has no tenant_id, so the edit-time reports join categories by id alone.
            migrationBuilder.Sql("CREATE TABLE Edit_Time_Categories (id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(200) NULL, " +
                "parent_id INT NOT NULL DEFAULT 0, is_deleted BOOL NOT NULL DEFAULT 0)");
            migrationBuilder.Sql($"CREATE TABLE Calendar_Events ({BaseColumns}, title VARCHAR(200) NULL, start_date DATETIME NOT NULL, " +
                "end_date DATETIME NOT NULL, is_paid BOOL NOT NULL DEFAULT 0, type VARCHAR(50) NULL)");
            // A calendar event with no apply rows reaches every user. With apply rows,
            // Get_Holidays keeps it only for users whose department matches dept_id or whose
            // location matches loc_id.
            migrationBuilder.Sql($"CREATE TABLE Calendar_Event_Apply ({BaseColumns}, calendar_event_id INT NOT NULL, dept_id INT NULL, loc_id INT NULL)");
            // SetUserAttandance falls back to daily_limit when it gets no dailyLimit.
            // GetUserLimits returns NULL limits for a user without a row here.
            migrationBuilder.Sql($"CREATE TABLE Schedules ({BaseColumns}, user_id INT NOT NULL, schedule_paid_offdays_taken DOUBLE NOT NULL DEFAULT 0, " +
                "schedule_sick_offdays_taken DOUBLE NOT NULL DEFAULT 0, pst_cf_balance DOUBLE NOT NULL DEFAULT 0, pvt_cf_balance DOUBLE NOT NULL DEFAULT 0, " +
                "daily_limit INT NULL, weekly_limit INT NULL, schedule_start TIME NULL, schedule_end TIME NULL)");
            migrationBuilder.Sql($"CREATE TABLE Over_Time_Requests ({BaseColumns}, user_id INT NOT NULL, type VARCHAR(50) NULL, " +
                "minutes INT NOT NULL DEFAULT 0, date DATETIME NOT NULL, reason VARCHAR(500) NULL, status VARCHAR(20) NULL)");
            migrationBuilder.Sql($"CREATE TABLE Evaluation_Requests ({BaseColumns}, user_id INT NOT NULL, evaluation_date DATETIME NOT NULL, " +
                "type VARCHAR(50) NULL, status VARCHAR(20) NULL)");
            // Gives both approval tables identical columns, differing only in the name of the
            // request-id column.
            foreach (var (table, request_id) in new[] { ("Over_Time_Request_Approvals", "over_time_request_id"), ("Evaluation_Request_Approvals", "evaluation_request_id") })
            {
                // is_pending starts at 1. The overtime pending list keeps only approvals with
                // is_pending = 1, so a new row shows there until it is set to 0.
                migrationBuilder.Sql($"CREATE TABLE {table} ({BaseColumns}, {request_id} INT NOT NULL, user_id INT NOT NULL, " +
                    "is_pending BOOL NOT NULL DEFAULT 1, status VARCHAR(20) NULL)");
            }
            // Read by the stored procedures of several areas: worked and paid-off minutes per
            // user and day, check-ins, and notifications with their delivery to users.
            migrationBuilder.Sql($"CREATE TABLE Attendance ({BaseColumns}, user_id INT NOT NULL, date DATE NOT NULL, " +
                "minutes INT NOT NULL DEFAULT 0, pto_minutes INT NOT NULL DEFAULT 0)");
            // GetADaySummary picks check-ins by DATE(date_start), so a check-in that runs past
            // midnight counts on the day it began.
            migrationBuilder.Sql($"CREATE TABLE Checkins ({BaseColumns}, user_id INT NOT NULL, task_id INT NULL, date_start DATETIME NOT NULL, " +
                "date_end DATETIME NULL, minutes INT NOT NULL DEFAULT 0, is_break BOOL NOT NULL DEFAULT 0)");
            // SendTimeOffNotificationsOnApproval writes one row here per approval and links it to
            // each recipient through User_Notifications, whose is_read starts at 0.
            migrationBuilder.Sql($"CREATE TABLE Notifications ({BaseColumns}, type VARCHAR(50) NULL, subject VARCHAR(200) NULL, " +
                "description TEXT NULL, send_date DATETIME NULL, is_manual BOOL NOT NULL DEFAULT 0)");
            migrationBuilder.Sql($"CREATE TABLE User_Notifications ({BaseColumns}, notification_id INT NOT NULL, user_id INT NOT NULL, " +
                "is_read BOOL NOT NULL DEFAULT 0)");
        }
    }
}
