using System.Reflection;
using AgileTimeTrackingCore.Properties;
using Shared;

namespace AgileTimeTrackingCore.Tests;

[Collection("server")]
public class LeaveTests
{
    /// <summary>
    /// One password of 8+ characters for every user made here.
    /// </summary>
    const string Password = "leave-pass-1";
    /// <summary>
    /// Tomorrow, so the leaves are not in the past.
    /// </summary>
    static readonly DateTime Day = DateTime.Today.AddDays(1);

    /// <summary>Makes a user through the server as the admin; returns the user's sign-in id and id.</summary>
    static (string UserId, long Id) AddUser(string name, long? managerId)
    {
        // Eight hex characters of a new guid make each run's sign-in ids distinct.
        string userId = name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // The admin token is taken first, as adding users and reading departments need it; it runs
        // outside the window thread.
        Settings.Default.AuthToken = RestClient.LoginAsync("admin", ServerStandIn.AdminPassword).Result.Data!.AccessToken;
        var user = new UserExtended { UserId = userId, Name = userId, Password = Password, IsEnabled = true, IdManager = managerId,
            IdDepartment = RestClient.GetDepartmentsAsync().Result.Data![0].Id };
        return (userId, RestClient.AddUserAsync(user).Result.Data!.Id);
    }

    static Task SignInAs(FormMain main, string userId) => ServerStandIn.SignInAsync(main, userId, Password);

    static T Control<T>(Form form, string name) => (T)(object)SignInTests.Control(form, name);

    static ToolStripItem ToolButton(Form form, string name) => Control<ToolStrip>(form, "toolStrip1").Items[name];

    /// <summary>Clicks the row's action cell, once the grid has formatted the row as it does when painting it.</summary>
    static void ClickAction(FormLeaveReport report, int row)
    {
        var grid = Control<DataGridView>(report, "dgReport");
        // Reading FormattedValue raises the grid's cell formatting for the row without painting.
        _ = grid.Rows[row].Cells["colStatus"].FormattedValue;
        typeof(FormLeaveReport).GetMethod("dgReport_CellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(report, [grid, new DataGridViewCellEventArgs(grid.Columns["colAction"].Index, row)]);
    }

    /// <summary>A short leave longer than the setting is refused; a shorter one is stored, then sent to the server.</summary>
    [Fact]
    public void RequestedLeaveIsSentAndTooLongShortLeaveRefused()
    {
        var user = AddUser("requester", null);
        // 7200 seconds = 120 minutes, the limit named in the message.
        Settings.Default.MaxShortLeaveSeconds = 7200;
        List<Leave> onServer = [];
        bool stayedOpen = false;
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = new FormMain();
            await SignInAs(main, user.UserId);
            ((ToolStripMenuItem)main.MainMenuStrip.Items[1]).DropDownItems.Cast<ToolStripItem>().Single(x => x.Text == "Request &Leave...").PerformClick();
            // The request counts as sent once no leave is pending locally.
            await Ui.Until(() => DAL.GetPendingLeaves().Count == 0);
            onServer = (await RestClient.GetLeavesAsync(user.Id, null, null, null, null, null, null, null)).Data!;
        }, async form =>
        {
            if (form is not FormRequestLeave) return;
            // Out of the form handler, so that the message box it opens is handled too.
            await Task.Yield();
            Control<ComboBox>(form, "cmbType").SelectedIndex = 0;
            Control<DateTimePicker>(form, "dtpStart").Value = Day.AddHours(9);
            // 9:00 to 11:01 is 121 minutes, one over the limit.
            Control<DateTimePicker>(form, "dtpFinish").Value = Day.AddHours(11).AddMinutes(1);
            SignInTests.Click(form, "btnOK");
            stayedOpen = form.DialogResult == DialogResult.None;
            // 9:00 to 10:00 is 60 minutes, within the limit.
            Control<DateTimePicker>(form, "dtpFinish").Value = Day.AddHours(10);
            SignInTests.Click(form, "btnOK");
        });

        Assert.True(stayedOpen);
        Assert.Contains("A short leave may last at most 120 minutes.", Ui.Messages);
        var leave = Assert.Single(onServer);
        Assert.Equal((50, Day.AddHours(9), Day.AddHours(10), (byte)ApprovalStatus.Pending),
            (leave.TaskType, leave.Start.LocalDateTime, leave.Finish.LocalDateTime, leave.Status));
    }

    /// <summary>
    /// The user withdraws one of two requests in their own report; their manager sees the other among the requests to
    /// approve and approves all, which leaves the manager's own request pending; the user then sees theirs approved.
    /// </summary>
    [Fact]
    public void ManagerApprovesAllThatTheUserRequested()
    {
        var manager = AddUser("manager", null);
        var user = AddUser("employee", manager.Id);
        var annual = Constants.ListOfLeaveTasks[1];
        List<string?> managerSaw = [];
        List<Leave> userLeaves = [], managerLeaves = [];
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = new FormMain();
            await SignInAs(main, manager.UserId);
            // The manager's own request is sent first, so it is among those the manager sees.
            DAL.AddLeave(annual, Day, Day, "own");
            await main.SendPendingAsync();
            await SignInAs(main, user.UserId);
            DAL.AddLeave(annual, Day, Day, "withdrawn");
            DAL.AddLeave(annual, Day.AddDays(7), Day.AddDays(8), "approved");
            await main.SendPendingAsync();
            await main.ShowLeaveReportAsync(false);
            await SignInAs(main, manager.UserId);
            await main.ShowLeaveReportAsync(true);
            managerLeaves = (await RestClient.GetLeavesAsync(manager.Id, null, null, null, null, null, null, null)).Data!;
            await SignInAs(main, user.UserId);
            userLeaves = (await RestClient.GetLeavesAsync(user.Id, null, null, null, null, null, null, null)).Data!;
        }, async form =>
        {
            if (form is FormApprove)
                SignInTests.Click(form, "btnWithdraw");
            if (form is not FormLeaveReport report) return;
            await Task.Yield();
            // Counts the user's pending requests; it drops by one on a withdraw and to zero on
            // approve all, which ends the wait.
            int Pending() => report.Records.Count(x => x.Status == (byte)ApprovalStatus.Pending && x.IdAppUser == user.Id);
            int pending = Pending();
            if (report.Id != null)
                ClickAction(report, 0);
            else
            {
                // Both the manager's own request and the user's remaining one are listed.
                managerSaw = report.Records.Select(x => x.Name).ToList();
                ToolButton(report, "btnApproveAll").PerformClick();
            }
            await Ui.Until(() => Pending() != pending);
            report.Close();
        });

        // Approve all asks for confirmation; no other message may appear.
        Assert.Empty(Ui.Messages.Where(x => x != "Are you sure?"));
        Assert.Equal([manager.UserId, user.UserId], managerSaw);
        // Approve all leaves the approver's own request pending.
        Assert.Equal((byte)ApprovalStatus.Pending, Assert.Single(managerLeaves).Status);
        // The withdrawn request has no approver; the approved one names the manager.
        Assert.Equal([(ApprovalStatus.Withdrawn, null), (ApprovalStatus.Approved, manager.UserId)],
            userLeaves.Select(x => ((ApprovalStatus)x.Status, x.ApprovedBy)));
    }

    /// <summary>
    /// Approve all and reject all need another user's pending request in the approver's view. A row's action asks to
    /// approve or reject another user's pending request, to withdraw one's own, and (admins only) to revoke an approved one.
    /// </summary>
    [Fact]
    public void LeaveReportRules()
    {
        // 1000 is the signed-in user, 1001 someone else.
        Settings.Default.Id = 1000;
        Settings.Default.IsAdmin = false;
        Leave Request(long userId, ApprovalStatus status) => new() { IdAppUser = userId, Status = (byte)status, TaskType = 51 };
        List<string> asked = [];
        List<bool> approveAll = [];
        Ui.Run(async () =>
        {
            using var main = new FormMain();
            FormLeaveReport Open(bool canApprove, params Leave[] leaves)
            {
                var report = new FormLeaveReport(main) { Records = new(leaves), CanApprove = canApprove };
                report.Show();
                return report;
            }
            // An approver seeing another user's pending request, an approver seeing only their
            // own, and a viewer who cannot approve: only the first enables the bulk buttons.
            foreach (var (canApprove, owner) in new[] { (true, 1001L), (true, 1000L), (false, 1001L) })
                using (var report = Open(canApprove, Request(owner, ApprovalStatus.Pending), Request(1001, ApprovalStatus.Approved)))
                    approveAll.Add(ToolButton(report, "btnApproveAll").Enabled && ToolButton(report, "btnRejectAll").Enabled);

            using (var report = Open(true, Request(1001, ApprovalStatus.Pending), Request(1000, ApprovalStatus.Pending), Request(1000, ApprovalStatus.Approved)))
            {
                // Another user's pending row asks approve/reject, one's own pending asks withdraw;
                // one's own approved row asks nothing until the user is an admin, so four clicks
                // give three dialogs.
                for (int row = 0; row < 3; row++) ClickAction(report, row);
                Settings.Default.IsAdmin = true;
                ClickAction(report, 2);
            }
            await Task.Yield();
        }, form =>
        {
            if (form is not FormApprove) return;
            asked.Add(string.Join(" ", form.Controls[0].Controls.Cast<Control>().Select(x => x.Name)));
            SignInTests.Click(form, "btnCancel");
        });

        Assert.Equal([true, false, false], approveAll);
        Assert.Equal(["btnApprove btnReject btnCancel", "btnWithdraw btnCancel", "btnRevoke btnCancel"], asked);
    }
}
