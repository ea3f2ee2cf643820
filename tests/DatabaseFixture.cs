using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using MySqlConnector;
using WebApi.DataAccess.Data;
using WebApi.Models.DataModels.UserModels;
using Xunit;

namespace WebApi.DataAccess.Tests
{
    /// <summary>
    /// Makes an empty database from the ConnectionStrings:WebApiDatabase setting (appsettings.json,
    /// or the environment variable ConnectionStrings__WebApiDatabase), migrates it and drops it at
    /// the end. Each test takes a tenant of its own, so tests never see each other's rows.
    /// </summary>
    public class DatabaseFixture : IDisposable
    {
        private int _lastTenant = 100;
        public string ConnectionString { get; }
        public IConfiguration Configuration { get; }

        public DatabaseFixture()
        {
            var setting = new ConfigurationBuilder()
                .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
                .AddEnvironmentVariables()
                .Build().GetConnectionString("WebApiDatabase");
            var builder = new MySqlConnectionStringBuilder(setting);
            builder.Database += "_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ConnectionString = builder.ConnectionString;
            Configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["ConnectionStrings:WebApiDatabase"] = ConnectionString })
                .Build();
            Server($"CREATE DATABASE `{builder.Database}`");
            using var context = Context(null);
            context.Database.Migrate();
        }

        public int NewTenant() => Interlocked.Increment(ref _lastTenant);

        public ActiveUser User(int tenant, int userId) =>
            new ActiveUser { company_key = tenant, UserId = userId, Username = "tester", Timezone = "UTC" };

        /// <summary>
        /// The context as the web API creates it: configuration and active user, no principal or
        /// HTTP context.
        /// </summary>
        public ApplicationDbContext Context(ActiveUser user) => new ApplicationDbContext(Configuration, user, null, null);

        /// <summary>
        /// Inserts one row whose columns are the properties of <paramref name="row"/> and returns
        /// its generated id.
        /// </summary>
        public int Insert(string table, object row)
        {
            var columns = row.GetType().GetProperties().Select(p => p.Name).ToList();
            using var connection = new MySqlConnection(ConnectionString);
            return connection.ExecuteScalar<int>($"INSERT INTO {table} ({string.Join(", ", columns)}) " +
                $"VALUES ({string.Join(", ", columns.Select(c => "@" + c))}); SELECT LAST_INSERT_ID();", row);
        }

        public T Scalar<T>(string sql, object param = null)
        {
            using var connection = new MySqlConnection(ConnectionString);
            return connection.ExecuteScalar<T>(sql, param);
        }

        /// <summary>
        /// The values of one column across rows, whether the rows are typed objects or Dapper rows.
        /// </summary>
        public static List<object> Column(object rows, string name) =>
            ((IEnumerable)rows).Cast<object>().Select(r => r is IDictionary<string, object> row ? row[name] : r.GetType().GetProperty(name).GetValue(r)).ToList();

        private void Server(string sql)
        {
            var builder = new MySqlConnectionStringBuilder(ConnectionString) { Database = "" };
            using var connection = new MySqlConnection(builder.ConnectionString);
            connection.Execute(sql);
        }

        public void Dispose() => Server($"DROP DATABASE IF EXISTS `{new MySqlConnectionStringBuilder(ConnectionString).Database}`");
    }

    [CollectionDefinition("db")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
