using AgileTimeTrackingCore.Properties;
using Shared;

namespace AgileTimeTrackingCore.Tests;

[Collection("server")]
public class StatisticsTests(ServerFixture fixture)
{
    /// <summary>Tasks sent by two users add up per user and project, then per project, in the statistics window.</summary>
    [Fact]
    public void StatisticsAddUpTasksOfTwoUsers()
    {
        Settings.Default.ServerURL = fixture.Server.Url;
        UseToken("admin", ServerStandIn.AdminPassword);
        int department = RestClient.AddDepartmentAsync(new Department(0, "Stats Dept")).Result.Data!.Id;
        long alpha = RestClient.AddProjectAsync(new ProjectExtended { Name = "Stats Alpha", IsEnabled = true }).Result.Data!.Id;
        long beta = RestClient.AddProjectAsync(new ProjectExtended { Name = "Stats Beta", IsEnabled = true }).Result.Data!.Id;
        AddUser("stats-ann", "Stats Ann", department);
        AddUser("stats-bob", "Stats Bob", department);
        // Durations in seconds: Ann has 3600 + 1800 = 5400 s = 1.5 h on Alpha and 7200 s = 2 h on
        // Beta.
        PostTasks("stats-ann", (alpha, 3600), (alpha, 1800), (beta, 7200));
        // Bob has 3600 s = 1 h on Alpha.
        PostTasks("stats-bob", (alpha, 3600));

        var shown = new List<string>();
        Ui.Run(async () =>
        {
            using var main = new FormMain();
            await main.SignInAsync();
            using var form = new FormStatistics(main);
            form.Show();
            var departments = (ComboBox)SignInTests.Control(form, "cmbDepartment");
            // Waits until the list holds more than one entry, as a sign the departments have
            // loaded.
            await Ui.Until(() => departments.Items.Count > 1);
            departments.SelectedIndex = departments.FindStringExact("Stats Dept");
            shown.AddRange(await RefreshAsync(form));
            ((CheckBox)SignInTests.Control(form, "chkGroupByName")).Checked = false;
            // Without grouping by name the rows add up per project: Alpha is 1.5 + 1 = 2.5 h and
            // Beta is 2 h.
            shown.AddRange(await RefreshAsync(form));
        }, form =>
        {
            if (form is FormCredentials credentials) SignInTests.SignIn(credentials, "admin", ServerStandIn.AdminPassword, Settings.Default.ServerURL);
        });

        // The first three rows are per user and project, the last two per project with the name
        // cell empty.
        Assert.Equal(["Stats Ann|Stats Alpha||1.5", "Stats Ann|Stats Beta||2", "Stats Bob|Stats Alpha||1", "|Stats Alpha||2.5", "|Stats Beta||2"], shown);
    }

    static async Task<string[]> RefreshAsync(Form form)
    {
        var grid = (DataGridView)SignInTests.Control(form, "dgStats");
        // A refresh sets a new DataSource, so waiting for a different object means the new result
        // is showing.
        object before = grid.DataSource;
        SignInTests.Click(form, "btnRefresh");
        await Ui.Until(() => grid.DataSource != before);
        // Each row becomes its cell values joined by "|"; a null value joins as an empty string.
        return grid.Rows.Cast<DataGridViewRow>().Select(row => string.Join("|", row.Cells.Cast<DataGridViewCell>().Select(cell => cell.Value))).ToArray();
    }

    static void PostTasks(string userId, params (long Project, long Seconds)[] tasks)
    {
        // AddUser gave every user the password userId + "-pass".
        UseToken(userId, userId + "-pass");
        foreach (var (project, seconds) in tasks)
            Assert.Equal(RestClient.CommunicationResultEnum.OK, RestClient.PostTask(new Shared.Task
            {
                TaskGuid = Guid.NewGuid(), TaskType = 1, Id_Project = project, Start = DateTimeOffset.Now, Duration = seconds
            }).Result.Result);
    }

    /// <summary>Adds a user with the password userId + "-pass"; needs an admin's token.</summary>
    internal static void AddUser(string userId, string name, int department) =>
        Assert.Equal(RestClient.CommunicationResultEnum.OK, RestClient.AddUserAsync(new UserExtended
        {
            UserId = userId, Name = name, Password = userId + "-pass", IdDepartment = department, IsEnabled = true, StartDate = DateTime.Today
        }).Result.Result);

    /// <summary>
    /// Sets the access token without the sign-in dialog, and fails the test if the login is
    /// refused.
    /// </summary>
    internal static void UseToken(string userId, string password)
    {
        var login = RestClient.LoginAsync(userId, password).Result;
        Assert.Equal(RestClient.CommunicationResultEnum.OK, login.Result);
        Settings.Default.AuthToken = login.Data!.AccessToken;
    }


}
