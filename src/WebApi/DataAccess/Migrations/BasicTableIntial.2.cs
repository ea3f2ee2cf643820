using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WebApi.DataAccess.Migrations
{
    [DbContext(typeof(Data.ApplicationDbContext))]
    [Migration("20200813095119_BasicTableIntial")]
    public partial class BasicTableIntial : Migration
    {
    }
}
