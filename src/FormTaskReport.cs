using Shared;
using Settings = AgileTimeTrackingCore.Properties.Settings;

namespace AgileTimeTrackingCore;

/// <summary>
/// Task report, laid out as the leave report: the user's own tasks (a pending one can be withdrawn)
/// or, with approvals, also those of the users the user approves (a pending one is approved for the
/// time in Allowed, which the approver may change, or rejected; an approved one revoked). A task
/// with screenshots opens them in the viewer.
/// </summary>
public class FormTaskReport : Form
{
    readonly FormMain mParentForm;
    readonly bool canApprove;
    readonly string subTitle;
    readonly DataGridView dgReport = new()
    {
        Name = "dgReport", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
        AllowUserToResizeRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = Color.White,
        MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, RowHeadersVisible = false
    };

    FormTaskReport(FormMain frmMain, List<Shared.Task> records, bool approvals, string subTitle)
    {
        mParentForm = frmMain;
        canApprove = approvals;
        this.subTitle = subTitle;
        Text = "Task Report";
        Font = new Font("Tahoma", 10.2F);
        ShowIcon = ShowInTaskbar = false;
        WindowState = FormWindowState.Maximized;
        ClientSize = new Size(1180, 600);
        KeyPreview = true;
        KeyDown += (_, e) => { if (e.KeyCode == Keys.Escape) Close(); };

        dgReport.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(192, 255, 192);
        dgReport.Columns.AddRange(
        [
            Column("colName", "Name", "Name", approvals), Column("colProject", "Project", "ProjectName"), Column("colTask", "Task", "TaskType"),
            Column("colStart", "Start", "Start"), Column("colDuration", "Duration", "Duration"), Column("colAllowed", "Allowed", null),
            Column("colMemo", "Memo", "Memo"), Column("colStatus", "Status", "Status"), Column("colApprovedBy", "Approved By", "ApprovedBy"),
            new DataGridViewDisableButtonColumn { Name = "colScreens", HeaderText = "Screenshots", DataPropertyName = "NumberOfImages", FillWeight = 70F },
            new DataGridViewDisableButtonColumn { Name = "colAction", HeaderText = "Action", FillWeight = 70F }
        ]);
        // Only Allowed can be edited, and only on the rows UpdateCells leaves open. It is not bound:
        // its text is kept in the cell and read into the task's approved duration.
        dgReport.Columns["colAllowed"].ReadOnly = false;
        dgReport.Columns["colAllowed"].ValueType = typeof(string);
        dgReport.CellFormatting += dgReport_CellFormatting;
        dgReport.CellEndEdit += dgReport_CellEndEdit;
        dgReport.CellContentClick += dgReport_CellContentClick;
        dgReport.DataSource = new SortableBindingList<Shared.Task>(records);

        var toolStrip1 = new ToolStrip { Name = "toolStrip1", ImageScalingSize = new Size(24, 24) };
        toolStrip1.Items.Add(new ToolStripButton("Print", Properties.Resources.print, tsbPrint_Click) { Name = "tsbPrint" });
        Controls.AddRange([dgReport, toolStrip1]);
    }

    static DataGridViewTextBoxColumn Column(string name, string header, string? property, bool visible = true) =>
        new() { Name = name, HeaderText = header, DataPropertyName = property, ReadOnly = true, Visible = visible };

    /// <summary>Fetches the user's own work tasks, or with approvals every one the user may see but the withdrawn, and shows them.</summary>
    public static async Task ShowAsync(FormMain formMain, bool approvals)
    {
        try
        {
            long? userId = approvals ? null : Settings.Default.Id;
            RestClient.ApiResult<List<Shared.Task>> result;
            using (new CursorWait(formMain))
                result = await RestClient.GetTasksAsync(userId, null, null, null, null, null, 1, approvals ? (byte)0 : null);
            if (result.Result != RestClient.CommunicationResultEnum.OK)
            {
                SharedCode.HandleError(formMain, result.Result, result.ErrorMessage);
                return;
            }
            formMain.HandleCommunicationResult(result.Result);
            using var form = new FormTaskReport(formMain, result.Data!, approvals, approvals ? "Tasks to approve" : Main.AppUser.Name);
            form.ShowDialog(formMain);
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    bool IsOthers(Shared.Task task) => canApprove && task.IdAppUser != Settings.Default.Id;

    /// <summary>
    /// Action: another user's pending or approved task, or one's own pending task. Allowed can be
    /// changed on another user's pending task. Screenshots: a task that has some.
    /// </summary>
    void UpdateCells(Shared.Task task, DataGridViewRow row)
    {
        var actionCell = (DataGridViewDisableButtonCell)row.Cells["colAction"];
        actionCell.Enabled = task.Status == (byte)ApprovalStatus.Pending || (IsOthers(task) && task.Status == (byte)ApprovalStatus.Approved);
        actionCell.Value = actionCell.Enabled ? "..." : "";
        ((DataGridViewDisableButtonCell)row.Cells["colScreens"]).Enabled = task.NumberOfImages > 0;
        row.Cells["colAllowed"].ReadOnly = !(IsOthers(task) && task.Status == (byte)ApprovalStatus.Pending);
    }

    private void dgReport_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
    {
        if (e.RowIndex < 0) { return; }
        var task = (Shared.Task)dgReport.Rows[e.RowIndex].DataBoundItem;
        switch (dgReport.Columns[e.ColumnIndex].Name)
        {
            case "colTask":
                e.Value = Constants.ListOfAllTasks.FirstOrDefault(x => x.Id == task.TaskType)?.ToString() ?? "";
                break;
            case "colStart":
                e.Value = task.Start.ToLocalTime().DateTime.ToString();
                break;
            case "colDuration":
                e.Value = TimeSpan.FromSeconds(task.Duration).ToString();
                break;
            case "colAllowed":
                e.Value = TimeSpan.FromSeconds(task.ApprovedDuration ?? task.Duration).ToString();
                break;
            case "colApprovedBy":
                e.Value = (task.ApprovedBy == null && task.Status != (byte)ApprovalStatus.Pending) ? Properties.Resources.ApprovedBySystem : task.ApprovedBy;
                break;
            case "colStatus":
                e.Value = Support.GetStatusName(task.Status);
                UpdateCells(task, dgReport.Rows[e.RowIndex]);
                break;
        }
    }

    /// <summary>Allowed is typed as it is shown (1:30:00); what can't be read gives the task's duration.</summary>
    private void dgReport_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
    {
        var row = dgReport.Rows[e.RowIndex];
        ((Shared.Task)row.DataBoundItem).ApprovedDuration =
            TimeSpan.TryParse(row.Cells[e.ColumnIndex].Value as string, out var allowed) ? (long)allowed.TotalSeconds : null;
    }

    private async void dgReport_CellContentClick(object? sender, DataGridViewCellEventArgs e)
    {
        try
        {
            if (e.RowIndex < 0 || dgReport.Rows[e.RowIndex].Cells[e.ColumnIndex] is not DataGridViewDisableButtonCell { Enabled: true }) { return; }
            var task = (Shared.Task)dgReport.Rows[e.RowIndex].DataBoundItem;
            if (dgReport.Columns[e.ColumnIndex].Name == "colScreens")
            {
                using var viewer = new FormScreenViewer(task) { Id = task.IdAppUser };
                viewer.ShowDialog(this);
                return;
            }
            if (!IsOthers(task))
                await ActAsync(task, SharedCode.ActionDialogButtons.Withdraw);
            else if (task.Status == (byte)ApprovalStatus.Pending)
                await ActAsync(task, SharedCode.ActionDialogButtons.Approve, SharedCode.ActionDialogButtons.Reject);
            else
                await ActAsync(task, SharedCode.ActionDialogButtons.Revoke);
            dgReport.InvalidateRow(e.RowIndex);
        }
        catch (Exception ex)
        {
            mParentForm.ShowError(ex);
        }
    }

    /// <summary>Asks which of the actions to take and sends it; the task takes its new status once the server has it.</summary>
    async Task ActAsync(Shared.Task task, params SharedCode.ActionDialogButtons[] actions)
    {
        SharedCode.ActionDialogButtons choice;
        using (var frm = new FormApprove())
            choice = frm.ShowApproveDialog(this, actions);
        if (choice == SharedCode.ActionDialogButtons.Cancel) { return; }
        RestClient.ApiResult<NoData> result;
        using (new CursorWait(this))
            result = choice switch
            {
                SharedCode.ActionDialogButtons.Approve => await RestClient.ApproveTaskAsync([task.Id], task.ApprovedDuration ?? task.Duration),
                SharedCode.ActionDialogButtons.Reject => await RestClient.RejectTaskAsync([task.Id]),
                SharedCode.ActionDialogButtons.Revoke => await RestClient.RevokeTaskAsync(task.Id),
                _ => await RestClient.WithdrawTaskAsync(task.TaskGuid, task.Start)
            };
        if (result.Result != RestClient.CommunicationResultEnum.OK)
        {
            SharedCode.HandleError(mParentForm, result.Result, result.ErrorMessage);
            return;
        }
        mParentForm.HandleCommunicationResult(result.Result);
        task.Status = (byte)(choice switch
        {
            SharedCode.ActionDialogButtons.Approve => ApprovalStatus.Approved,
            SharedCode.ActionDialogButtons.Reject => ApprovalStatus.Rejected,
            SharedCode.ActionDialogButtons.Revoke => ApprovalStatus.Revoked,
            _ => ApprovalStatus.Withdrawn
        });
        if (choice != SharedCode.ActionDialogButtons.Withdraw) task.ApprovedBy = Main.AppUser.Name;
    }

    private void tsbPrint_Click(object? sender, EventArgs e)
    {
        try
        {
            SharedCode.GetPrinter(printer =>
            {
                printer.Title = Text;
                printer.SubTitle = subTitle;
                // The buttons are left out of the printout.
                printer.HideColumns.AddRange(["colScreens", "colAction"]);
            }).PrintDataGridView(dgReport);
        }
        catch (Exception ex)
        {
            mParentForm.ShowError(ex);
        }
    }
}
