using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WebApi.DataAccess.Migrations
{
    public partial class BasicTableIntial : Migration
    {
        /// <summary>
        /// Runs when the database is rolled back past this migration. Every listed table is dropped
        /// with all its rows, so request, approval and permission data is lost rather than
        /// restored.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each approval, step or compensation table is dropped before the table its name ties
            // it to. MySQL refuses to drop a table that a foreign key still references, so keep
            // such child tables first when reordering.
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
