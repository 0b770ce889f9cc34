using Shared;

namespace AgileTimeTrackingCore;

/// <summary>
/// Lists that the program keeps a local copy of: each is asked of the server first and stored
/// locally; when the server can't be reached, the local copy is used.
/// </summary>
public static class SyncCode
{
    /// <summary>
    /// Fills the control with the departments. keepSelection selects the same department again
    /// afterwards; unless silent, the user is told when only the local copy could be shown.
    /// </summary>
    public static async System.Threading.Tasks.Task SafeRefreshDepartments(ListControl control, bool keepSelection, bool silent)
    {
        try
        {
            int? selectedId = (control.DataSource as List<Department>)?.ElementAtOrDefault(control.SelectedIndex)?.Id;
            var result = await RestClient.GetDepartmentsAsync();
            List<Department> departments;
            if (result.Result == RestClient.CommunicationResultEnum.OK)
            {
                departments = result.Data!;
                DAL.RefreshDepartments(departments);
            }
            else
            {
                departments = DAL.GetDepartments();
                if (!silent) SharedCode.ShowError("The server can't be reached; the departments are the local copy.");
            }

            control.DataSource = departments;
            if (keepSelection && selectedId != null)
                control.SelectedIndex = departments.FindIndex(x => x.Id == selectedId);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "Departments could not be refreshed");
        }
    }

    public static async System.Threading.Tasks.Task<List<Project>> GetProjects()
    {
        var result = await RestClient.GetProjectsAsync();
        if (result.Result != RestClient.CommunicationResultEnum.OK) return DAL.GetProjects();
        DAL.RefreshProjects(result.Data!);
        return result.Data!;
    }

    /// <summary>The signed-in user's skill transfer plans, or with isTransfer false the development plans.</summary>
    public static async System.Threading.Tasks.Task<List<Skill>> GetSkills(bool isTransfer)
    {
        var result = await RestClient.GetSkillsAsync(isTransfer);
        if (result.Result != RestClient.CommunicationResultEnum.OK) return DAL.GetSkills(isTransfer);
        DAL.RefreshSkills(result.Data!, isTransfer);
        return result.Data!;
    }

    /// <summary>Fills the control with the local copy of the projects, after an "(All)" entry when asked.</summary>
    public static void PopulateListControlProject(ListControl control, bool withAll)
    {
        var projects = DAL.GetProjects();
        if (withAll) projects.Insert(0, new Project(0, "(All)"));
        control.DataSource = projects;
        control.SelectedIndex = -1;
    }

    /// <summary>Stores the server's work settings in the user's settings.</summary>
    public static async System.Threading.Tasks.Task RefreshWorkingEnvironment(FormMain formMain, Form form)
    {
        RestClient.ApiResult<WorkEnvironment> result;
        using (new CursorWait(form))
            result = await RestClient.GetWorkEnvironmentAsync();
        formMain.HandleCommunicationResult(result.Result);
        if (result.Result != RestClient.CommunicationResultEnum.OK) return;

        var env = result.Data!;
        var settings = Properties.Settings.Default;
        settings.CheckInTimeHour = env.CheckInTime.Hour;
        settings.CheckInTimeMinute = env.CheckInTime.Minute;
        settings.WeekEndDays = string.Join(",", env.WeekEndDays);
        settings.MaxShortLeaveSeconds = env.MaxShortLeaveSeconds;
        settings.WorkingSecondsPerDay = env.WorkingSecondsPerDay;
        settings.IsTimeBoxingEnabled = env.IsTimeBoxingEnabled;
        settings.Save();
    }
}
