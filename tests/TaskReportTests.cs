using System.Drawing.Imaging;
using System.Reflection;
using Shared;

namespace AgileTimeTrackingCore.Tests;

[Collection("server")]
public class TaskReportTests
{
    /// <summary>A managed user's manual task shows in the manager's report and is approved for the time the manager allows; the tracked task's screenshots are fetched one by one in the viewer.</summary>
    [Fact]
    public void ManagerApprovesReportedTaskAndViewsScreenshots()
    {
        // Two different sizes, so the assertion can tell the images apart and check the order they
        // are shown in.
        byte[][] images = [Jpeg(40, 30), Jpeg(64, 48)];
        var shown = new List<Size>();
        Shared.Task? manual = null;
        Ui.Run(async () =>
        {
            using var main = new FormMain();
            var project = await SetUpAsync(main, "approval");
            await SignInAsync(main, "approval-w");
            // The local database needs the project before tasks can refer to it.
            DAL.RefreshProjects([project]);
            // Manual task: it started three hours ago and lasted 3600 s.
            DAL.AddManualTask(project, Constants.ListOfTasks[0], DateTime.Now.AddHours(-3), 3600, "manual", null);
            long tracked = DAL.BeginTask(project, Constants.ListOfTasks[1], "tracked", null);
            foreach (var image in images) DAL.AddImage(tracked, image);
            DAL.EndTask(tracked, 600);
            // Sends the pending tasks and images to the server before switching to the manager.
            await main.SendPendingAsync();

            await SignInAsync(main, "approval-m");
            await FormTaskReport.ShowAsync(main, true);
            // Read after the report has closed, so it holds the status the approval left.
            manual = (await RestClient.GetTasksAsync(null, null, null, null, null, null, null, null)).Data!.Single(x => x.Name == "approval worker" && x.Memo == "manual");
        }, form =>
        {
            // The task is discarded so the handler returns at once and the report's own loop keeps
            // running.
            if (form is FormTaskReport report) _ = ActAsync(report, async grid =>
            {
                var row = Row(grid, "manual");
                grid.CurrentCell = row.Cells["colAllowed"];
                grid.BeginEdit(true);
                // Allowing 0:30:00 is what gives ApprovedDuration 1800 s, half of the reported
                // 3600.
                grid.EditingControl.Text = "0:30:00";
                grid.EndEdit();
                // Waits until the row's status is no longer 0.
                await ClickAsync(grid, row, () => ((Shared.Task)row.DataBoundItem).Status != 0);
                Click(grid, Row(grid, "tracked"), "colScreens");
            });
            if (form is FormApprove) SignInTests.Click(form, "btnApprove");
            // Posted, so the steps run from the viewer's own message loop; each OK opens a
            // screenshot window, handled below.
            if (form is FormScreenViewer viewer) form.BeginInvoke(new Action(() =>
            {
                for (int i = 0; i < viewer.lstScreens.Items.Count; i++)
                {
                    viewer.lstScreens.SelectedIndex = i;
                    SignInTests.Click(viewer, "btnOK");
                }
                viewer.Close();
            }));
            // Screenshot windows are recognised only by their title.
            if (form.Text.StartsWith("Screenshot"))
            {
                shown.Add(form.Controls.OfType<PictureBox>().Single().Image.Size);
                form.Close();
            }
        });

        Assert.Equal((byte)ApprovalStatus.Approved, manual!.Status);
        Assert.Equal(1800, manual.ApprovedDuration);
        Assert.Equal("approval manager", manual.ApprovedBy);
        // One window per image, in the order the images were added.
        Assert.Equal([new Size(40, 30), new Size(64, 48)], shown);
    }

    /// <summary>The owner withdraws a pending task and can't act on an approved one; the manager rejects a pending task and revokes an approved one; Cancel sends nothing.</summary>
    [Fact]
    public void WithdrawRejectRevokeAndCancel()
    {
        (string Memo, string Button)[] plan = [];
        bool ownApprovedEnabled = true;
        string button = "";
        List<Shared.Task> tasks = [];
        Ui.Run(async () =>
        {
            using var main = new FormMain();
            var project = await SetUpAsync(main, "branch");
            await SignInAsync(main, "branch-w");
            // The three manual tasks are acted on; the non-manual one is the approved task that
            // the owner can't act on and the manager revokes.
            foreach (var (memo, manual) in new[] { ("withdraw", true), ("reject", true), ("cancel", true), ("revoke", false) })
                await RestClient.PostTask(new Shared.Task { TaskGuid = Guid.NewGuid(), TaskType = 1, Id_Project = project.Id, Start = DateTimeOffset.Now, Duration = 60, Memo = memo, IsManual = manual });

            // The form handler reads plan, so it has to be set before each report opens.
            plan = [("withdraw", "btnWithdraw")];
            await FormTaskReport.ShowAsync(main, false);
            await SignInAsync(main, "branch-m");
            plan = [("reject", "btnReject"), ("cancel", "btnCancel"), ("revoke", "btnRevoke")];
            await FormTaskReport.ShowAsync(main, true);
            tasks = (await RestClient.GetTasksAsync(null, null, null, null, project.Id, null, null, null)).Data!;
        }, form =>
        {
            if (form is FormTaskReport report) _ = ActAsync(report, async grid =>
            {
                // Checked only on the owner's report, the one whose plan has a single entry.
                if (plan.Length == 1) ownApprovedEnabled = ((DataGridViewDisableButtonCell)Row(grid, "revoke").Cells["colAction"]).Enabled;
                foreach (var (memo, name) in plan)
                {
                    var task = (Shared.Task)Row(grid, memo).DataBoundItem;
                    byte before = task.Status;
                    // Read by the FormApprove handler to choose the button.
                    button = name;
                    // Cancel changes no status, so its wait ends at once.
                    await ClickAsync(grid, Row(grid, memo), () => name == "btnCancel" || task.Status != before);
                }
            });
            if (form is FormApprove) SignInTests.Click(form, button);
        });

        ApprovalStatus StatusOf(string memo) => (ApprovalStatus)tasks.Single(x => x.Memo == memo).Status;
        Assert.False(ownApprovedEnabled);
        Assert.Equal(ApprovalStatus.Withdrawn, StatusOf("withdraw"));
        Assert.Equal(ApprovalStatus.Rejected, StatusOf("reject"));
        // Cancel sends nothing, so the task stays Pending.
        Assert.Equal(ApprovalStatus.Pending, StatusOf("cancel"));
        Assert.Equal(ApprovalStatus.Revoked, StatusOf("revoke"));
    }

    /// <summary>As admin: a manager, a worker they manage (both with password "pass-1") and a project.</summary>
    static async Task<Project> SetUpAsync(FormMain main, string name)
    {
        // Signed in as admin; the new users join the admin's department.
        await ServerStandIn.SignInAsync(main, "admin");
        int department = Main.AppUser.Department!.Id;
        long manager = (await RestClient.AddUserAsync(new UserExtended { UserId = name + "-m", Name = name + " manager", Password = "pass-1", IdDepartment = department, IsEnabled = true })).Data!.Id;
        await RestClient.AddUserAsync(new UserExtended { UserId = name + "-w", Name = name + " worker", Password = "pass-1", IdDepartment = department, IdManager = manager, IsEnabled = true });
        var project = new ProjectExtended { Name = name + " project", IsEnabled = true };
        project.Id = (await RestClient.AddProjectAsync(project)).Data!.Id;
        return project;
    }

    static Task SignInAsync(FormMain main, string userId) => ServerStandIn.SignInAsync(main, userId, "pass-1");

    /// <summary>Acts on the report's grid once the report is showing, then closes it.</summary>
    static async Task ActAsync(FormTaskReport report, Func<DataGridView, Task> act)
    {
        // Lets the report finish showing before the grid is used.
        await Task.Yield();
        try
        {
            // Formatting the status sets which buttons are enabled, as painting does on screen.
            var grid = (DataGridView)SignInTests.Control(report, "dgReport");
            foreach (DataGridViewRow row in grid.Rows) _ = row.Cells["colStatus"].FormattedValue;
            await act(grid);
        }
        finally
        {
            // Closing even when act throws lets the awaited report end, so the test doesn't wait
            // forever.
            report.Close();
        }
    }

    static DataGridViewRow Row(DataGridView grid, string memo) =>
        grid.Rows.Cast<DataGridViewRow>().Single(x => ((Shared.Task)x.DataBoundItem).Memo == memo);

    /// <summary>Clicks the row's button as a mouse click does.</summary>
    static void Click(DataGridView grid, DataGridViewRow row, string column) =>
        typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(grid, [new DataGridViewCellEventArgs(grid.Columns[column].Index, row.Index)]);

    /// <summary>Clicks the row's action and waits until the server's answer is shown.</summary>
    static async Task ClickAsync(DataGridView grid, DataGridViewRow row, Func<bool> done)
    {
        Click(grid, row, "colAction");
        await Ui.Until(done);
    }

    /// <summary>
    /// A blank bitmap encoded as JPEG; only its size is checked.
    /// </summary>
    static byte[] Jpeg(int width, int height)
    {
        using var bitmap = new Bitmap(width, height);
        using var stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Jpeg);
        return stream.ToArray();
    }
}
