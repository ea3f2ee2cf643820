/*
 * EF Core context for a MySQL database that keeps each tenant's rows apart, hides soft-deleted
 * rows and stamps audit columns on writes. The constructor captures tenant, user and time zone
 * from the ActiveUser. OnModelCreating finds the entity types by reflection and applies a key and
 * a query filter to each through the generic SetGlobalQuery. The save and add overrides rewrite
 * tracked entries through UpdateSoftDeleteStatuses before handing off to EF Core. OnConfiguring
 * builds the MySQL provider from configuration and caches the detected server version in a static
 * dictionary shared by all instances.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using WebApi.Models;
using WebApi.Models.DataModels;
using WebApi.Models.DataModels.UpdateUserProfile;
using WebApi.Models.DataModels.UserModels;
using WebApi.Models.ViewModels;
using WebApi.Models.ViewModels.UserModel;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;
using System.Threading;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using WebApi.Models.DataModels.DocumentArchiving;
using WebApi.Models.ChatModels;
using WebApi.Models.Report;
using WebApi.Models.DataModels.TimeRequests;
using WebApi.Models.DataModels.ImmediateEvaluation;

namespace WebApi.DataAccess.Data
{
    public class ApplicationDbContext : DbContext
    {
        protected readonly IConfiguration Configuration;
        /// <summary>
        /// Read by every query filter and every save. It stays 0 when the context is built without
        /// a user, and UpdateSoftDeleteStatuses treats 0 as "stamp nothing".
        /// </summary>
        private int _tenant_id { get; set; }
        public int _user_id { get; set; }
        /// <summary>
        /// Stays "system" when no ActiveUser is given. It is written to the created_by_name and
        /// modified_by_name columns.
        /// </summary>
        public string _username { get; set; } = "system";
        /// <summary>
        /// Passed to FindSystemTimeZoneById on every stamped save. When no user was supplied it is
        /// null, but a null timezone is only reached if the tenant id is also nonzero.
        /// </summary>
        public string _timezone { get; set; }
        /// <summary>
        /// A static list shared by all contexts. It is filled on the first model build and reused
        /// after that.
        /// </summary>
        private static IList<Type> _entityTypeCache;
        /// <summary>
        /// Keyed by connection string, so each distinct database is probed for its server version
        /// once per process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ServerVersion> _serverVersionCache = new ConcurrentDictionary<string, ServerVersion>();
        public ApplicationDbContext(IConfiguration configuration,
            ActiveUser user, ClaimsPrincipal principal, IHttpContextAccessor httpContextAccessor)
        {
            this.Configuration = configuration;
            // With a null user the tenant id stays 0. The model's filters then match only rows
            // whose tenant_id is 0, and saves skip all stamping.
            if (user != null)
            {
                _tenant_id = user.company_key;
                _username = user.Username;
                _user_id = user.UserId;
                _timezone = user.Timezone;
            }
        }
        /// <summary>
        /// Only types whose immediate base type is BaseEntity are picked. A class two levels below
        /// BaseEntity gets no key, no filter and no stamping.
        /// </summary>
        private static IList<Type> GetEntityTypes()
        {
            // After the first call each caller gets a fresh copy of the cached list. The very
            // first call returns the cached list itself.
            if (_entityTypeCache != null)
                return _entityTypeCache.ToList();

            _entityTypeCache =
                GetReferencingAssemblies()
                    .SelectMany(a => a.DefinedTypes)
                    .Select(t => t.AsType())
                    .Where(t => t.BaseType == typeof(BaseEntity))
                    .ToList();

            return _entityTypeCache;
        }

        /// <summary>
        /// Loads every runtime library listed in the application's dependency context by its name.
        /// Libraries with no assembly of that name throw FileNotFoundException and are skipped. Any
        /// other load error propagates and stops model creation.
        /// </summary>
        private static IEnumerable<Assembly> GetReferencingAssemblies()
        {
            var assemblies = new List<Assembly>();
            var dependencies = Microsoft.Extensions.DependencyModel.DependencyContext.Default.RuntimeLibraries;

            foreach (var library in dependencies)
            {
                try
                {
                    var assembly = Assembly.Load(new AssemblyName(library.Name));
                    assemblies.Add(assembly);
                }
                catch (FileNotFoundException) { }
            }
            return assemblies;
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // EF Core only knows the entity type at run time here. So each type is closed over
            // SetGlobalQuery<T> and invoked by reflection on this instance.
            foreach (var type in GetEntityTypes())
            {
                SetGlobalQueryMethod.MakeGenericMethod(type).Invoke(this, new object[] { modelBuilder });
            }
            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// Single throws at type initialization if there is not exactly one public instance generic
        /// method named SetGlobalQuery. Renaming or overloading that method breaks the context.
        /// </summary>
        private static readonly MethodInfo SetGlobalQueryMethod = typeof(ApplicationDbContext).GetMethods(BindingFlags.Public | BindingFlags.Instance)
                                                  .Single(t => t.IsGenericMethod && t.Name == "SetGlobalQuery");

        public void SetGlobalQuery<T>(ModelBuilder builder) where T : BaseEntity
        {
            // Every discovered entity is keyed on its id property, whatever conventions would
            // otherwise infer.
            builder.Entity<T>().HasKey(e => e.id);
            // EF Core caches the model once per context type but parameterizes the context's
            // field, so each instance's own tenant id is used at query time. For example, a
            // context for tenant 7 sees only rows with tenant_id 7 and is_deleted false, unless a
            // query opts out with IgnoreQueryFilters.
            builder.Entity<T>().HasQueryFilter(e => e.tenant_id == this._tenant_id && !e.is_deleted);
        }
        /// <summary>
        /// Save changes
        /// </summary>
        public override int SaveChanges()
        {
            // Only this parameterless overload and the bool-plus-token async overload are
            // overridden. EF Core routes SaveChangesAsync(CancellationToken) through the async
            // override.
            UpdateSoftDeleteStatuses();
            return base.SaveChanges();
        }
        /// <summary>
        ///  Add range
        /// </summary>
        public override void AddRange(IEnumerable<object> entities)
        {
            // Stamping runs before the new entities are attached, so they are not stamped here.
            // They get their tenant and creation values when SaveChanges runs later.
            UpdateSoftDeleteStatuses();
            base.AddRange(entities);
        }
        /// <summary>
        /// Add range async
        /// </summary>
        public override Task AddRangeAsync(IEnumerable<object> entities, CancellationToken cancellationToken = default)
        {
            UpdateSoftDeleteStatuses();
            return base.AddRangeAsync(entities, cancellationToken);
        }
        /// <summary>
        /// Save changes async
        /// </summary>
        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            UpdateSoftDeleteStatuses();
            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        }

        /// <summary>
        /// Rewrites tracked entries of direct BaseEntity subclasses just before they reach the
        /// database. Added rows get tenant and creator, modified rows get modifier, and deleted
        /// rows become updates.
        /// </summary>
        private void UpdateSoftDeleteStatuses()
        {
            // Without a tenant nothing is stamped, and deleted entries are not converted, so they
            // are removed physically.
            if (this._tenant_id == 0) return;
            // "Now" is the server clock converted into the user's zone. An unknown zone id throws
            // TimeZoneNotFoundException before any entry is touched.
            var time_now = TimeZoneInfo.ConvertTime(DateTime.Now, TimeZoneInfo.FindSystemTimeZoneById(_timezone));
            // Uses the same direct-base-type test as GetEntityTypes, so stamping covers exactly
            // the filtered types.
            foreach (var entry in ChangeTracker.Entries().Where(e => e.Entity.GetType().BaseType == typeof(BaseEntity)))
            {
                try
                {
                    switch (entry.State)
                    {
                        case EntityState.Added:
                            // Overwrites any tenant_id the caller set, so an insert always lands
                            // in the current user's tenant.
                            entry.CurrentValues["tenant_id"] = _tenant_id;
                            entry.CurrentValues["created_date"] = time_now;
                            entry.CurrentValues["created_by"] = this._user_id;
                            entry.CurrentValues["created_by_name"] = this._username;
                            break;
                        case EntityState.Modified:
                            entry.CurrentValues["modified_date"] = time_now;
                            entry.CurrentValues["modified_by"] = _user_id;
                            entry.CurrentValues["modified_by_name"] = _username;
                            break;
                    }

                }
                catch (Exception)
                {
                    // Repeats the same assignments as the try block. If an indexer assignment
                    // fails again here, the exception escapes the save.
                    switch (entry.State)
                    {
                        case EntityState.Added:
                            entry.CurrentValues["tenant_id"] = _tenant_id;
                            entry.CurrentValues["created_date"] = time_now;
                            entry.CurrentValues["created_by"] = this._user_id;
                            entry.CurrentValues["created_by_name"] = this._username;
                            break;
                        case EntityState.Modified:
                            entry.CurrentValues["modified_date"] = time_now;
                            entry.CurrentValues["modified_by"] = this._user_id;
                            entry.CurrentValues["modified_by_name"] = this._username;
                            break;
                    }
                }
                // Checked after the switch, so a soft-deleted row gets is_deleted set but no
                // modified_date, modified_by or modified_by_name stamp.
                if (entry.State == EntityState.Deleted)
                {
                    // Turning Delete into Update keeps the row in the table. The query filter's
                    // is_deleted test then hides it from later queries.
                    entry.State = EntityState.Modified;
                    entry.CurrentValues["is_deleted"] = true;
                }
            }
        }
        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            // The connection string comes from the "WebApiDatabase" entry of the injected
            // configuration on every configure call; the server version is detected once per
            // connection string, not on every context.
            var connectionString = Configuration.GetConnectionString("WebApiDatabase");
            // The first use of a connection string opens a connection to read the server version.
            // Concurrent first calls may each run AutoDetect, but GetOrAdd keeps only one result.
            options.UseMySql(connectionString, _serverVersionCache.GetOrAdd(connectionString, ServerVersion.AutoDetect));
        }
        /// <summary>
        /// Each set's default table name follows its property name, not its type name. Renaming a
        /// property here changes the table EF Core expects. Sets whose entity does not derive
        /// directly from BaseEntity are neither filtered nor stamped.
        /// </summary>
        public DbSet<User> Users { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<Permission> Permissions { get; set; }
        public DbSet<UserModule> Modules { get; set; }
        public DbSet<Role_Permission> Role_Permissions { get; set; }
        public DbSet<User_Permission> User_Permissions { get; set; }

        public DbSet<Department> Departments { get; set; }
        public DbSet<Location> Locations { get; set; }
        public DbSet<Location_Policy> Location_Policies { get; set; }

        public DbSet<Department_Policy> Department_Policies { get; set; }
        public DbSet<Role_Custom_Permission> Role_Custom_Permissions { get; set; }

        public DbSet<User_Department> User_Departments { get; set; }

        public DbSet<Approval_Workflow> Approval_Workflows { get; set; }
        public DbSet<Approval_Workflow_Step> Approval_Workflow_Steps { get; set; }
        public DbSet<Approval_Workflow_User_Steps> Approval_Workflow_User_Steps { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<ProjectTasks> Tasks { get; set; }

        public DbSet<Time_Off_Request> Time_Off_Requests { get; set; }
        public DbSet<Time_Off_Approval> Time_Off_Approvals { get; set; }
        public DbSet<Time_Off_Type> Time_Off_Types { get; set; }
        public DbSet<Time_Off_Policy> Time_Off_Policies { get; set; }
        public DbSet<Flex_Time_Request> Flex_Time_Requests { get; set; }
        public DbSet<Flex_Time_Request_Approval> Flex_Time_Request_Approvals { get; set; }
        public DbSet<Flex_Time_Request_Makeup_Compensations> Flex_Time_Request_Makeup_Compensations { get; set; }

        public DbSet<Schedule> Schedules { get; set; }

        public DbSet<Over_Time_Request> Over_Time_Requests { get; set; }
        public DbSet<Over_Time_Request_Approval> Over_Time_Request_Approvals { get; set; }
        public DbSet<Calendar_Event> Calendar_Events { get; set; }
        public DbSet<Calendar_Event_Apply> Calendar_Event_Apply { get; set; }
        public DbSet<Calendar_Event_ByLocation> Calendar_Event_ByLocation { get; set; }
        /// <summary>
        /// The property name differs from the type name (PayrollLock), and the default table name
        /// comes from the property.
        /// </summary>
        public DbSet<PayrollLock> Payroll_Lock { get; set; }
        public DbSet<Payroll_Reminder> Payroll_Reminders { get; set; }
        public DbSet<Attendance> Attendance { get; set; }

        public DbSet<Quick_Filter> Quick_Filters { get; set; }
        public DbSet<Pay_Period_Setting> Pay_Period_Settings { get; set; }
        public DbSet<Company> Companies { get; set; }

        public DbSet<Category> Category { get; set; }

        public DbSet<Edit_Time_Request> Edit_Time_Requests { get; set; }
        public DbSet<EditTimeCategories> Edit_Time_Categories { get; set; }
        public DbSet<Edit_Time_Request_Approval> Edit_Time_Request_Approvals { get; set; }
        public DbSet<Makeup_Time_Request> Makeup_Time_Requests { get; set; }

        public DbSet<Checkin> Checkins { get; set; }

        public DbSet<Timezone> Timezones { get; set; }
        public DbSet<Payroll> Payroll { get; set; }
        public DbSet<ReportSchedule> ReportSchedules { get; set; }
        public DbSet<Save_Code> Save_Codes { get; set; }

        public DbSet<Chat_SingleInfo> Chat_Single { get; set; }
        public DbSet<Chat_Single_Message> Chat_Single_Messages { get; set; }
        public DbSet<Chat_Group> Chat_Groups { get; set; }
        public DbSet<Chat_Group_Messages> Chat_Group_Messages { get; set; }
        public DbSet<Chat_Group_Members> Chat_Group_Members { get; set; }
        public DbSet<Chat_Temp_Attachment> Chat_Temp_Attachments { get; set; }
        public DbSet<Chat_Attachment> Chat_Attachment { get; set; }
        public DbSet<SingleChat_Unread_Count> SingleChat_Unread_Count { get; set; }
        public DbSet<GroupChat_Unread_Count> GroupChat_Unread_Count { get; set; }

        public DbSet<Evaluation_Approval_Results> Evaluation_Approval_Results { get; set; }
        public DbSet<Evaluation_Templates> Evaluation_Templates { get; set; }
        public DbSet<Evaluation_Templates_Options> Evaluation_Templates_Options { get; set; }
        public DbSet<Evaluation_Templates_Questions> Evaluation_Templates_Questions { get; set; }
        public DbSet<Evaluation_Requests> Evaluation_Requests { get; set; }
        public DbSet<Evaluation_Request_Approvals> Evaluation_Request_Approvals { get; set; }
        /// <summary>
        /// The default table name comes from the property name Support_Ticket, not from the type
        /// name SupportTickets.
        /// </summary>
        public DbSet<SupportTickets> Support_Ticket { get; set; }
        public DbSet<ReportCheckList> ReportCheckLists { get; set; }
        public DbSet<ReportCheckListOptions> ReportCheckListOptions { get; set; }

        public DbSet<Evaluation_Templates_Sections> Evaluation_Templates_Sections { get; set; }
        public DbSet<Evaluation_Approval_Results_2> Evaluation_Approval_Results_2 { get; set; }

        public DbSet<Immediate_Evaluation> Immediate_Evaluation { get; set; }
        public DbSet<user_rec_monitoring> user_rec_monitoring { get; set; }

        public DbSet<Payroll_Draft> Payroll_Draft { get; set; }
        public DbSet<LoginLogs> Login_Logs { get; set; }
        public DbSet<User_Activity_Logs> User_Activity_Logs { get; set; }
        //LOGS
        public DbSet<Log_Payroll_Update> Log_Payroll_Update { get; set; }
        public DbSet<Log_User_Monitoring_Settings_Update> Log_User_Monitoring_Settings_Update { get; set; }
        public DbSet<Log_User_Schedule_Settings_Update> Log_User_Schedule_Settings_Update { get; set; }

        public DbSet<Log_WorkFlowSetting> Log_WorkFlowSetting { get; set; }
        public DbSet<Log_PersonalInformationSettings> Log_PersonalInformationSettings { get; set; }
        public DbSet<Log_PayrollInformationUpdate> Log_PayrollInformationUpdate { get; set; }
        public DbSet<Log_monitoringSettingsUpdate> Log_monitoringSettingsUpdate { get; set; }
        public DbSet<Log_TimeOffSettiingsUpdate> Log_TimeOffSettiingsUpdate { get; set; }
        public DbSet<Log_notificatiosSettingsUpdate> Log_notificatiosSettingsUpdate { get; set; }

        public DbSet<Notifications> Notifications { get; set; }
        public DbSet<User_Notifications> User_Notifications { get; set; }
        public DbSet<User_Notifications_Settings> User_Notifications_Settings { get; set; }
        public DbSet<User_Encryption_Keys> User_Encryption_Keys { get; set; }
        public DbSet<ApplicationsUsage> Applications_Usage { get; set; }
        public DbSet<Document_Archiving_Folders> Document_Archiving_Folders { get; set; }
        public DbSet<Document_Archiving_Files> Document_Archiving_Files { get; set; }
        public DbSet<Document_Types> Document_Types { get; set; }
        public DbSet<Log_Update_User_Profile> Log_Update_User_Profile { get; set; }
    }
}
