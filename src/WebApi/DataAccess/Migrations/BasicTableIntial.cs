/*
 * Builds the initial database schema for this migration by running raw CREATE TABLE statements,
 * and Down removes the same tables with the EF Core migration builder. Up prefixes each table's
 * column list with the shared BaseColumns string, so every table gets an auto-increment id,
 * tenant, soft-delete and audit columns before its own columns. None of the statements declares a
 * foreign key, so columns that refer to other tables are plain integers the database does not
 * check. The SQL uses AUTO_INCREMENT and BOOL, so it runs only on a provider that accepts that
 * syntax.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WebApi.DataAccess.Migrations
{
    [DbContext(typeof(Data.ApplicationDbContext))]
    [Migration("20200813095119_BasicTableIntial")]
    public partial class BasicTableIntial : Migration
    {
        /// <summary>
        /// The columns of BaseEntity, which begin every table whose entity derives from it.
        /// </summary>
        internal const string BaseColumns = "id INT AUTO_INCREMENT PRIMARY KEY, tenant_id INT NOT NULL DEFAULT 0, is_deleted BOOL NOT NULL DEFAULT 0, " +
            "created_date DATETIME NULL, created_by INT NULL, created_by_name VARCHAR(100) NULL, " +
            "modified_date DATETIME NULL, modified_by INT NULL, modified_by_name VARCHAR(100) NULL";

        /// <summary>
        /// Creates the tables that Down drops, each with the columns of its entity.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // These five tables get the base columns and nothing else. There is no IF NOT EXISTS,
            // so Up fails if any of the tables already exists.
            foreach (var table in new[] { "Approval_Workflows", "Approval_Workflow_Steps", "Makeup_Time_Requests", "Modules", "Role_Custom_Permissions" })
            {
                // The table name is interpolated straight into the SQL, so only the literal names
                // in the array above ever reach this statement.
                migrationBuilder.Sql($"CREATE TABLE {table} ({BaseColumns})");
            }
            migrationBuilder.Sql($"CREATE TABLE Roles ({BaseColumns}, role_name VARCHAR(100) NULL)");
            migrationBuilder.Sql($"CREATE TABLE Permissions ({BaseColumns}, permission_name VARCHAR(100) NULL)");
            // role_id and permission_id are plain INT columns with no constraint, so the database
            // does not check that they match rows in Roles or Permissions.
            migrationBuilder.Sql($"CREATE TABLE Role_Permissions ({BaseColumns}, role_id INT NOT NULL, permission_id INT NOT NULL)");
            migrationBuilder.Sql($"CREATE TABLE User_Permissions ({BaseColumns}, user_id INT NOT NULL, permission_id INT NOT NULL)");
            // date is NOT NULL with no default, so every insert must supply it. An insert that
            // leaves out minutes stores 0.
            migrationBuilder.Sql($"CREATE TABLE Edit_Time_Requests ({BaseColumns}, user_id INT NOT NULL, category_id INT NULL, type VARCHAR(50) NULL, " +
                "date DATETIME NOT NULL, minutes INT NOT NULL DEFAULT 0, reason VARCHAR(500) NULL, status VARCHAR(20) NULL)");
            migrationBuilder.Sql($"CREATE TABLE Flex_Time_Requests ({BaseColumns}, user_id INT NOT NULL, type VARCHAR(50) NULL, " +
                "minutes INT NOT NULL DEFAULT 0, date DATETIME NOT NULL, reason VARCHAR(500) NULL, status VARCHAR(20) NULL)");
            migrationBuilder.Sql($"CREATE TABLE Flex_Time_Request_Makeup_Compensations ({BaseColumns}, flex_time_request_id INT NOT NULL, " +
                "date DATETIME NOT NULL, compensations_type VARCHAR(50) NULL, minutes INT NOT NULL DEFAULT 0)");
            migrationBuilder.Sql($"CREATE TABLE Time_Off_Requests ({BaseColumns}, user_id INT NOT NULL, type VARCHAR(50) NULL, start_date DATETIME NOT NULL, " +
                "end_date DATETIME NOT NULL, minutes INT NOT NULL DEFAULT 0, reason VARCHAR(500) NULL, status VARCHAR(20) NULL)");
            // Each pair gives a table name and the name of its request column. For example,
            // ("Time_Off_Approvals", "time_off_request_id") produces a Time_Off_Approvals table
            // with a time_off_request_id INT NOT NULL column after the base columns.
            foreach (var (table, request_id) in new[] { ("Edit_Time_Request_Approvals", "edit_time_request_id"),
                ("Flex_Time_Request_Approvals", "flex_time_request_id"), ("Time_Off_Approvals", "time_off_request_id") })
            {
                // is_pending defaults to 1, so a new approval row counts as pending unless the
                // insert sets it.
                migrationBuilder.Sql($"CREATE TABLE {table} ({BaseColumns}, {request_id} INT NOT NULL, user_id INT NOT NULL, " +
                    "is_pending BOOL NOT NULL DEFAULT 1, status VARCHAR(20) NULL)");
            }
        }

        /// <summary>
        /// Drops all sixteen tables that Up creates, in alphabetical order. That order is safe only
        /// because Up declares no foreign keys between the tables. Any table added to Up needs a
        /// matching DropTable here.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "Approval_Workflow_Steps");

            migrationBuilder.DropTable(
                name: "Approval_Workflows");

            migrationBuilder.DropTable(
                name: "Edit_Time_Request_Approvals");

            migrationBuilder.DropTable(
                name: "Edit_Time_Requests");

            migrationBuilder.DropTable(
                name: "Flex_Time_Request_Approvals");

            migrationBuilder.DropTable(
                name: "Flex_Time_Request_Makeup_Compensations");

            migrationBuilder.DropTable(
                name: "Flex_Time_Requests");

            migrationBuilder.DropTable(
                name: "Makeup_Time_Requests");

            migrationBuilder.DropTable(
                name: "Modules");

            migrationBuilder.DropTable(
                name: "Permissions");

            migrationBuilder.DropTable(
                name: "Role_Custom_Permissions");

            migrationBuilder.DropTable(
                name: "Role_Permissions");

            migrationBuilder.DropTable(
                name: "Roles");

            migrationBuilder.DropTable(
                name: "Time_Off_Approvals");

            migrationBuilder.DropTable(
                name: "Time_Off_Requests");

            migrationBuilder.DropTable(
                name: "User_Permissions");
        }
    }
}
