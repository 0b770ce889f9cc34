using System.Diagnostics;
using System.Net;
using AgileTimeTrackingCore.Properties;
using Shared;

namespace AgileTimeTrackingCore.Tests;

[Collection("server")]
public class TrackingTests(ServerFixture fixture)
{
    /// <summary>Shows a main window, which asks for the sign-in as at start.</summary>
    static async Task<FormMain> ShowMainAsync()
    {
        var main = new FormMain();
        main.Show();
        await Ui.Until(() => main.cmbProject.DataSource != null);
        return main;
    }

    /// <summary>Signs in as admin in the sign-in dialog.</summary>
    static void SignInAsAdmin(Form form, ServerStandIn server)
    {
        if (form is FormCredentials credentials) SignInTests.SignIn(credentials, "admin", ServerStandIn.AdminPassword, server.Url);
    }

    /// <summary>A new project on the server, chosen in the main window with the given task type.</summary>
    static async Task<Project> ChooseAsync(FormMain main, int taskType)
    {
        var project = new ProjectExtended { Name = "Tracking " + Guid.NewGuid(), IsEnabled = true };
        project.Id = (await RestClient.AddProjectAsync(project)).Data!.Id;
        await main.RefreshProjectsAsync();
        main.cmbProject.SelectedIndex = ((List<Project>)main.cmbProject.DataSource).FindIndex(x => x.Id == project.Id);
        main.cmbTask.SelectedItem = Constants.ListOfTasks.Single(x => x.Id == taskType);
        return project;
    }

    static async Task<Shared.Task> ServerTaskAsync(long projectId) =>
        Assert.Single((await RestClient.GetTasksAsync(null, null, null, null, projectId, null, null, null)).Data!);

    static void Xdotool(string arguments) => Process.Start("xdotool", arguments)!.WaitForExit();

    /// <summary>A server on a free loopback port that renews every token but refuses every other call with 401.</summary>
    static HttpListener RefusingServer(out string url)
    {
        url = "http://127.0.0.1:" + ServerStandIn.FreePort();
        var listener = new HttpListener();
        listener.Prefixes.Add(url + "/");
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                if (context.Request.Url.AbsolutePath.EndsWith("/AppUsers/RequestAccessToken"))
                {
                    byte[] body = System.Text.Encoding.UTF8.GetBytes(Support.Serialize(new AuthenticationPacket { AccessToken = "renewed", IsAdmin = true, Id = Settings.Default.Id }));
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                    context.Response.StatusCode = 401;
                context.Response.Close();
            }
        });
        return listener;
    }

    /// <summary>A task started and stopped in the main window reaches the server with its time and screenshot.</summary>
    [Fact]
    public void TrackedTaskReachesServerWithScreenshots()
    {
        Ui.Run(async () =>
        {
            using var main = await ShowMainAsync();
            var project = await ChooseAsync(main, 1);

            Assert.True(await main.StartTaskAsync());
            await Task.Delay(2100);
            main.SafeTakeScreenshot();
            main.btnStartStop.PerformClick();
            await Ui.Until(() => DAL.GetPendingTasks().Count == 0);

            var task = await ServerTaskAsync(project.Id);
            Assert.InRange(task.Duration, 2, 4);
            Assert.Equal(1, task.NumberOfImages);
            Assert.False(task.IsManual);
            Assert.Empty(DAL.GetPendingTasks());
        }, form => SignInAsAdmin(form, fixture.Server));
    }

    /// <summary>With no input for longer than the limit, the running task ends at the last input and says so.</summary>
    [Fact]
    public void IdleTaskEndsAtLastInput()
    {
        var idleLimit = FormMain.IdleLimit;
        Ui.Run(async () =>
        {
            using var main = await ShowMainAsync();
            var project = await ChooseAsync(main, 2);
            FormMain.IdleLimit = TimeSpan.FromSeconds(3);

            Xdotool("mousemove 10 10");
            Assert.True(await main.StartTaskAsync());
            await Task.Delay(2000);
            Xdotool("mousemove 20 20");
            await Ui.Until(() => main.btnStartStop.Text == "&Start" && DAL.GetPendingTasks().Count == 0);

            // Stopped some seconds after the input, but counted only to it.
            Assert.InRange((await ServerTaskAsync(project.Id)).Duration, 1, 3);
        }, form => SignInAsAdmin(form, fixture.Server));
        FormMain.IdleLimit = idleLimit;
    }

    /// <summary>Time boxing: a plan's task stops when the plan's time is used, and one with no time left does not start.</summary>
    [Fact]
    public void TimeBoxingLimitsTaskOnPlan()
    {
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = await ShowMainAsync();
            Settings.Default.IsTimeBoxingEnabled = true;
            // A task type with no subject first, so the plans are loaded once, with the new one.
            var project = await ChooseAsync(main, 1);
            var plan = new SkillExtended { UserId = Settings.Default.Id, Subject = "Boxed", idProject = project.Id, Duration = 2 };
            Assert.Equal(RestClient.CommunicationResultEnum.OK, (await RestClient.AddSkillAsync(plan)).Result);
            main.cmbTask.SelectedItem = Constants.ListOfTasks.Single(x => x.Id == 6);
            await Ui.Until(() => main.cmbSubject.Items.Count > 0);
            main.cmbSubject.SelectedIndex = 0;

            Assert.True(await main.StartTaskAsync());
            await Ui.Until(() => main.btnStartStop.Text == "&Start" && DAL.GetPendingTasks().Count == 0);
            Assert.Equal(2, (await ServerTaskAsync(project.Id)).Duration);

            Assert.False(await main.StartTaskAsync());
            Assert.Contains("No time is left on this plan.", Ui.Messages);
        }, form => SignInAsAdmin(form, fixture.Server));
    }

    /// <summary>
    /// A task the server already has is kept as a conflict and shown, and Clear empties the list;
    /// with the server unreachable everything waits; an expired token is renewed on the way.
    /// </summary>
    [Fact]
    public void SendingKeepsConflictsAndWaitsForServer()
    {
        int conflictsShown = 0;
        using var server = new ServerStandIn(tokenLifetimeSeconds: 1).SetUp();
        Ui.Run(async () =>
        {
            using var main = await ShowMainAsync();
            var project = await ChooseAsync(main, 1);
            var type = Constants.ListOfTasks[0];
            DAL.AddManualTask(project, type, DateTime.Now.AddHours(-2), 600, "sent twice", null);
            Assert.Equal(RestClient.CommunicationResultEnum.OK, (await RestClient.PostTask(DAL.GetPendingTasks()[0])).Result);
            DAL.AddManualTask(project, type, DateTime.Now.AddHours(-1), 300, "new", null);

            Settings.Default.ServerURL = "http://127.0.0.1:1";
            await main.SendPendingAsync();
            Assert.Equal(2, DAL.GetPendingTasks().Count);

            Settings.Default.ServerURL = server.Url;
            await Task.Delay(1500);
            await main.SendPendingAsync();
            Assert.Empty(DAL.GetPendingTasks());
            Assert.Equal(2, (await RestClient.GetTasksAsync(null, null, null, null, project.Id, null, null, null)).Data!.Count);
            Assert.Empty(FormMain.GetConflicts());

            // A token that is still refused once renewed ends the call, which asks for the sign-in again.
            using (RefusingServer(out string url))
            {
                Settings.Default.ServerURL = url;
                var call = RestClient.GetUsersAsync();
                Assert.Same(call, await Task.WhenAny(call, Task.Delay(10000)));
                Assert.Equal(RestClient.CommunicationResultEnum.BadPassword, call.Result.Result);
            }
        }, form =>
        {
            SignInAsAdmin(form, server);
            if (form is not FormConflicts conflicts) return;
            conflictsShown++;
            var row = Assert.Single((List<Shared.Task>)conflicts.Data);
            Assert.Equal("sent twice", row.Memo);
            SignInTests.Click(conflicts, "btnClear");
        });
        Assert.Equal(1, conflictsShown);
    }

    /// <summary>At start, after the sign-in, a task a crash left running is dropped, the server's work settings are taken and what was finished is sent.</summary>
    [Fact]
    public void StartDropsUnfinishedTasksAndTakesWorkSettings()
    {
        Project? project = null;
        Ui.Run(async () =>
        {
            using (var first = await ShowMainAsync())
            {
                project = await ChooseAsync(first, 1);
                DAL.BeginTask(project, Constants.ListOfTasks[0], null, null);
                DAL.AddManualTask(project, Constants.ListOfTasks[0], DateTime.Now.AddHours(-1), 60, "finished", null);
            }

            await RestClient.SetWorkingSecondsPerDay(27000);
            using var main = await ShowMainAsync();
            await Ui.Until(() => DAL.GetPendingTasks().Count == 0);
            Assert.Equal("finished", (await ServerTaskAsync(project.Id)).Memo);
            Assert.Equal(27000, Settings.Default.WorkingSecondsPerDay);
        }, form => SignInAsAdmin(form, fixture.Server));
    }
}
