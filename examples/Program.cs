// Uses the data-access layer as the web API does: an ActiveUser, the context, SP_Call and the
// repositories. The connection string comes from ConnectionStrings__WebApiDatabase, or else the
// test user's local database webapi_example.
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using WebApi.DataAccess.Data;
using WebApi.DataAccess.Data.Repository;
using WebApi.Models.DataModels;
using WebApi.Models.DataModels.UserModels;

// Builds configuration and an acting user, then creates the context and applies pending
// migrations. It then writes and reads back through two repositories: it adds an edit-time
// category and lists every category, and it saves a department and prints one page of departments.
// Migrate runs first so that the tables and stored procedures exist before any query.
var configuration = new ConfigurationBuilder()
    .AddInMemoryCollection(new Dictionary<string, string>
    {
        ["ConnectionStrings:WebApiDatabase"] = "Server=localhost;User ID=webapi_test;Password=webapi_test;Database=webapi_example"
    })
    .AddEnvironmentVariables()
    .Build();
var activeUser = new ActiveUser { company_key = 1, UserId = 1, Username = "example", Timezone = "UTC" };

using var context = new ApplicationDbContext(configuration, activeUser, null, null);
context.Database.Migrate();
using var spCall = new SP_Call(context);

var categories = new EditTimeCategoriesRepository(context, activeUser);
// The time-of-day suffix gives each run a different category name.
var added = await categories.CreateCategory(0, "Client visit " + DateTime.Now.ToString("HH:mm:ss"));
Console.WriteLine($"Added category {added.id}: {added.category_name}");
foreach (var category in await categories.GetCategoriesList())
    Console.WriteLine($"Category {category.id}: {category.category_name} (parent {category.parent_id})");

// Departments.location holds a location id as text.
context.Departments.Add(new Department { department_name = "Support", location = "1" });
context.SaveChanges();
foreach (var department in (IEnumerable<object>)new DepartmentRepository(context, spCall).GetAll(10, 1))
    Console.WriteLine($"Department {department}");
