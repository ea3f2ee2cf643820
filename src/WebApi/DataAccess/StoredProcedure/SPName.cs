/*
 * Holds the names of the database stored procedures that the data-access code calls, as one static
 * string field per procedure, so callers pass a field such as SPName.GetHierarchy instead of
 * typing the name. The field name is only a label for C# code, while the string value is what
 * reaches the database. The two do not always agree, so search by value when tracing a procedure
 * back to its callers.
 */
namespace WebApi.DataAccess.StoredProcedure
{
    /// <summary>
    /// A static class cannot be instantiated, so every field is initialized once, when the type is
    /// first used, and is then shared by all callers in the process. The fields are neither const
    /// nor readonly, so an assignment anywhere would change the name seen by every later reader.
    /// </summary>
    public static class SPName
    {
        /// <summary>
        /// Each value must match the procedure name in the database exactly, including spelling and
        /// underscores. Editing a string here without renaming the procedure points every call
        /// through that field at a different name.
        /// </summary>
        public static string GetAllDepartments = "GetAllDepartments";
        public static string IsWorkLimitExceeded = "IsWorkLimitExceeded";
        public static string ApprovalWorkFlowSteps = "ApprovalWorkFlowSteps";
        public static string GetADaySummary = "GetADaySummary";
        public static string GetADaySummaryCalender = "GetADaySummaryCalender";
        /// <summary>
        /// Unlike most entries, the value is lower-case with underscores and does not repeat the
        /// field name, so renaming the field leaves the procedure that is called unchanged.
        /// </summary>
        public static string CheckCurrentDayAttendance = "check_current_day_attendance";
        public static string GetAttendanceSummary = "GetAttendanceSummary";
        public static string GetAttendanceDetails = "GetAttendanceDetails";
        public static string GetPayrollInfo = "GetPayrollInfo";
        public static string GetPayrollHistory = "GetPayrollHistory";
        public static string GetTimeOffRequests = "GetTimeOffRequests";
        public static string GetEditTimeRequests = "GetEditTimeRequests";
        /// <summary>
        /// The field name and its value end in different suffixes, and code using this field calls
        /// the procedure named by the value.
        /// </summary>
        public static string GetEditTimeRequestsTayyab = "GetEditTimeRequestsRiley";
        public static string GetRecentChatList = "GetRecentChatList";
        /// <summary>
        /// Holds the same string as GetPayrollInfo above, so both fields lead to one procedure.
        /// Changing one without the other would split callers between two names.
        /// </summary>
        public static string GetPayroll = "GetPayrollInfo";
        /// <summary>
        /// The Temp entries name procedures separate from their counterparts without the suffix,
        /// such as GetPayrollInfo and GetPayrollHistory.
        /// </summary>
        public static string GetPayrollInfoTemp = "GetPayrollInfoTemp";
        public static string GetPayrollHistoryTemp = "GetPayrollHistoryTemp";
        public static string GetTimeOffRequestsTemp = "GetTimeOffRequestsTemp";
        public static string GetExportAttendanceDetailsTemp = "GetExportAttendanceDetailsTemp";
        public static string GetExportAttendanceSummary = "GetExportAttendanceSummary";
        public static string GetEvaluationRequests = "GetEvaluationRequests";
        public static string Get_Holidays = "Get_Holidays";
        public static string Get_AllUsers_Holidays = "Get_AllUsers_Holidays";
        public static string Get_Flex_PendingRequestToManagement = "Get_Flex_PendingRequestToManagement";
        public static string Get_EditTime_PendingRequestToManagement = "Get_EditTime_PendingRequestToManagement";
        public static string Get_TimeOff_PendingRequestToManagement = "Get_TimeOff_PendingRequestToManagement";
        public static string Get_OverTime_PendingRequestAtManagement = "Get_OverTime_PendingRequestAtManagement";
        public static string GetFlexTimeRequestsReport = "GetFlexTimeRequestsReport";
        public static string GetOverTimeRequestsReport = "GetOverTimeRequestsReport";
        public static string GetTimeOffRequestsReport = "GetTimeOffRequestsReport";
        public static string GetEditTimeRequestsReport = "GetEditTimeRequestsReport";
        public static string SetUserAttandance = "SetUserAttandance";
        public static string FixUserAttendanceIfLess = "FixUserAttendanceIfLess";
        public static string GetDeactivatedUsersReport = "GetDeactivatedUsersReport";
        public static string Get_BirthDayNotification = "Get_BirthDayNotification";
        public static string GetPersonalEditTime = "GetPersonalEditTime";
        public static string Get_User_EvaluationData = "Get_User_EvaluationData";
        /// <summary>
        /// As with the other suffixed entries, field and value differ after the shared stem, and
        /// the value decides which procedure runs.
        /// </summary>
        public static string GetExportAttendanceSummaryByKamran = "GetExportAttendanceSummaryByJordan";
        public static string Get_AllUsers_HolidaysByKamran = "Get_AllUsers_HolidaysByJordan";
        public static string GetUserforImmediateEvaluation = "GetUserforImmediateEvaluation";
        public static string GetFilterUsers = "GetFilterUsers";
        public static string AddUserPTOByMinutes = "AddUserPTOByMinutes";
        public static string Start_User_Tracking = "Start_User_Tracking";
        public static string GetDepartmentsStructure = "GetDepartmentsStructure";
        public static string GetPayRollData = "GetPayRollData";
        public static string GetUserLimits = "GetUserLimits";
        public static string GetTimeOffStatusLogs = "GetTimeOffStatusLogs";
        public static string GetUsersToGenerateEvaluations = "GetUsersToGenerateEvaluations";
        public static string GetPayrollUpdateLogs = "GetPayrollUpdateLogs";
        /// <summary>
        /// Shares its stem with GetAttendanceDetails but names a different procedure, because the
        /// value carries a suffix.
        /// </summary>
        public static string GetAttendanceDetailsByShahbaz = "GetAttendanceDetailsByMorgan";
        public static string GetUsersForSecuritySettings = "GetUsersForSecuritySettings";
        public static string GetHierarchy = "GetHierarchy";
        public static string GetUserListingTemp = "GetUserListingTemp";
        public static string CanImpersonation = "CanImpersonation";
        public static string TaskBarySummary = "TaskBarySummary";
        public static string GetUserNotifications = "GetUserNotifications";
        public static string AddUsersNotification = "AddUsersNotification";
        public static string GetNotificationsCount = "GetNotificationsCount";
        public static string SendTimeOffNotificationsOnApproval = "SendTimeOffNotificationsOnApproval";
        public static string GetSceenshotUsers = "GetSceenshotUsers";
        public static string GetUserScreenshots = "GetUserScreenshots";
        public static string GetUserTasks = "GetUserTasks";
        public static string GetTasksListing = "GetTasksListing";
        public static string GetProjectListing = "GetProjectListing";
        public static string StartStopUserTask = "StartStopUserTask";
        public static string CheckLimitsAndSchedule = "CheckLimitsAndSchedule";
        public static string GetDepartmentListing = "GetDepartmentListing";
        public static string GetDashboardDetailsMe = "GetDashboardDetailsMe";
        public static string GetDashboardDetailsMember = "GetDashboardDetailsMember";
        public static string GetDashboardTeamMembers = "GetDashboardTeamMembers";
        public static string GetMonitoringSettingUsers = "GetMonitoringSettingUsers";
        public static string GetWorkScheduleSettingsData = "GetWorkScheduleSettingsData";
        public static string GetReportsTimeOffStatus = "GetReportsTimeOffStatus";
        public static string GetAttendanceUsers = "GetAttendanceUsers";
        public static string GetDocumentArchivingUsersData = "GetDocumentArchivingUsersData";
        public static string GetEditTimeRequestsDepartmentTimeGap = "GetEditTimeRequestsDepartmentTimeGap";
        /// <summary>
        /// This entry and the next have a u after Requests in both field and value, unlike
        /// GetEditTimeRequestsDepartmentTimeGap, so a search for either name must include it.
        /// </summary>
        public static string GetEditTimeRequestsuUsersTimeGap = "GetEditTimeRequestsuUsersTimeGap";
        public static string GetEditTimeRequestsuCategoriesTimeGap = "GetEditTimeRequestsuCategoriesTimeGap";
        public static string GetUserEmployementHistoryReport = "GetUserEmployementHistoryReport";
        public static string GetUserDataCalender = "GetUserDataCalender";
        public static string GetEvaluationResult = "GetEvaluationResult";
    }
}
