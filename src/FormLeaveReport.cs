/*
 * Shows leave requests from the caller-supplied Records list in a read-only grid, and lets the
 * user act on them one at a time or all together. Callers must set Records, Id and CanApprove
 * before the form loads, because the Load handler reads them to add the Action button column, show
 * or hide the Name column, enable the bulk buttons and bind the grid. While the grid paints,
 * CellFormatting turns stored codes into display text and decides whether each row's Action cell
 * is enabled. A click on an enabled Action cell leads to approve/reject, revoke or withdraw,
 * depending on status and ownership. Each of these calls RestClient and, on success, edits the
 * bound Leave object in place rather than reloading, then recomputes which bulk buttons are
 * enabled.
 */
#region Using Directives

using Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

#endregion Using Directives

namespace AgileTimeTrackingCore
{
    /// <summary>
    /// Class for Leave Request Report
    /// </summary>
    public partial class FormLeaveReport : Form
    {
        #region Private Fields

        /// <summary>
        /// Written into ApprovedBy after a successful local action, so the grid shows who acted
        /// without fetching the record again.
        /// </summary>
        private const string CURRENT_USER = "[Current User]";
        /// <summary>
        /// Used for error display and for reporting communication results; it is never
        /// null-checked, so the constructor argument is expected to be set.
        /// </summary>
        private FormMain mParentForm;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FormLeaveReport"/> class
        /// </summary>
        /// <param name="frmMain">Main form</param>
        public FormLeaveReport(FormMain frmMain)
        {
            InitializeComponent();
            mParentForm = frmMain;
            // Turning off auto-generation means only the designer columns and the Action column
            // appear, each bound through its DataPropertyName.
            dgReport.AutoGenerateColumns = false;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets Or sets records
        /// </summary>
        public SortableBindingList<Leave> Records { get; set; }

        /// <summary>
        /// Gets or sets id of user
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// Gets or sets if the leave requests can be approved
        /// </summary>
        public bool CanApprove { get; set; }

        /// <summary>
        /// Passed to the printer as the report subtitle; it may be null if the caller never sets
        /// it.
        /// </summary>
        public string subTitle;
        #endregion Public Properties

        #region Events

        private void FormLeaveReport_Load(object sender, EventArgs e)
        {
            // The Action column is created here rather than in the designer, and code elsewhere
            // finds it only by the name "colAction", so the two must stay in step.
            var actionColumn = new DataGridViewDisableButtonColumn();
            actionColumn.Name = "colAction";
            dgReport.Columns.Add(actionColumn);
            dgReport.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            actionColumn.FillWeight = 70F;
            actionColumn.HeaderText = "Action";
            // The Name column is shown only when no single user Id was given, so one user's own
            // report does not repeat their name on every row.
            colName.Visible = !Id.HasValue;
            btnApproveAll.Enabled = CanApproveRejectAll();
            btnRejectAll.Enabled= btnApproveAll.Enabled;
            // Binding comes last because CellFormatting for colStatus casts the "colAction" cell,
            // and that column must already exist when the rows first paint.
            ApplyDataBinding(Records);
        }
        private void ApplyDataBinding(SortableBindingList<Leave> source)
        {
            dgReport.DataSource = source;
        }

        /// <summary>
        /// Update's ActionCell
        /// </summary>
        /// <param name="task">tasks</param>
        /// <param name="row">row</param>
        private void UpdateActionCell(Leave task, DataGridViewRow row)
        {
            // The cast assumes every cell in colAction is a DataGridViewDisableButtonCell, which
            // holds because the column was added as DataGridViewDisableButtonColumn.
            var actionCell = (DataGridViewDisableButtonCell)row.Cells["colAction"];
            // A row is actionable while it is Pending, or once Approved but only for an admin;
            // Rejected, Revoked and Withdrawn rows always get a disabled, blank cell.
            actionCell.Enabled = task.Status == (byte)ApprovalStatus.Pending ||
                                (Properties.Settings.Default.IsAdmin && task.Status == (byte)ApprovalStatus.Approved);
            actionCell.Value = actionCell.Enabled ? "..." : "";
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes the report, and returning true stops the key from reaching the grid.
            if (keyData == Keys.Escape)
            {
                this.Close();
                return true; // Handled
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Checks if approve all and reject all buttons can be enable
        /// </summary>
        /// <returns></returns>
        private bool CanApproveRejectAll()
        {
            if (CanApprove && Records != null && Records.Count > 0)
            {
                // Counts only pending requests that belong to someone other than the signed-in
                // user. For example, with three pending rows where one is the user's own, the
                // count is 2 and the bulk buttons are enabled.
                return Records.Count(x => x.Status == (byte)ApprovalStatus.Pending && x.IdAppUser != Properties.Settings.Default.Id) > 0;
            }
            return false;
        }

        /// <summary>
        /// Approve or reject all entries
        /// </summary>
        /// <param name="isApprove">True if Approve; False if reject</param>
        private async Task ApproveRejectAll(bool isApprove)
        {
            // Cancelling returns before the try block, so the finally that resets the buttons does
            // not run and nothing changes.
            if (!SharedCode.ShowConfirmationMessage("Are you sure?")) { return; }
            try
            {
                var rowIdsToProcess = new List<long>();
                foreach (var row in Records)
                {
                    // This is the same filter CanApproveRejectAll uses, so the buttons are enabled
                    // exactly when this list will be non-empty.
                    if (row.Status == (byte)ApprovalStatus.Pending && row.IdAppUser != Properties.Settings.Default.Id)
                    {
                        rowIdsToProcess.Add(row.Id);
                    }
                }
                // If no other user's request is pending, nothing is sent and nothing changes.
                if (rowIdsToProcess.Count > 0)
                {
                    RestClient.ApiResult<NoData> apiResult;
                    // The wait cursor stays up until the awaited request finishes, because
                    // disposal happens only when the using block exits.
                    using (new CursorWait(this))
                    {
                        apiResult =
                            isApprove ?
                            await RestClient.ApproveLeaveAsync(rowIdsToProcess.ToArray()) :
                                await RestClient.RejectLeaveAsync(rowIdsToProcess.ToArray());
                    }
                    if (apiResult.Result == RestClient.CommunicationResultEnum.OK)
                    {
                        // Rows are matched to Records by position, and the same
                        // pending-and-not-own test is applied again, so only the records whose ids
                        // were sent are marked.
                        for (int ctr = 0; ctr < dgReport.Rows.Count; ctr++)
                        {
                            if (Records[ctr].Status == (byte)ApprovalStatus.Pending &&
                                Records[ctr].IdAppUser != Properties.Settings.Default.Id)
                            {
                                Records[ctr].ApprovedBy = CURRENT_USER;
                                Records[ctr].Status = isApprove ? (byte)ApprovalStatus.Approved : (byte)ApprovalStatus.Rejected;
                            }
                        }
                        // Refresh repaints the grid, which runs CellFormatting again so status
                        // text and Action cells reflect the new values.
                        dgReport.Refresh();
                    }
                    else
                    {
                        SharedCode.HandleError(mParentForm, apiResult.Result);
                    }
                }
            }
            catch (Exception ex)
            {
                mParentForm.ShowError(ex);
            }
            finally
            {
                // Runs after success, API error or exception alike, so the buttons follow whatever
                // pending rows remain.
                btnApproveAll.Enabled = CanApproveRejectAll();
                btnRejectAll.Enabled = btnApproveAll.Enabled;
            }


        }
        #endregion Events

        /// <summary>
        /// Click button for approve all
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event parameter</param>
        private async void btnApproveAll_Click(object sender, EventArgs e)
        {
            await ApproveRejectAll(true);
        }

        /// <summary>
        /// Event for leave report grid cell which handles approve/reject entry of the user
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event parameter</param>
        private async void dgReport_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // RowIndex is -1 for a header click, so that click is ignored.
                if (e.RowIndex >= 0)
                {
                    if (e.ColumnIndex == dgReport.Columns["colAction"].Index)
                    {
                        var row = ((DataGridView)sender).Rows[e.RowIndex];
                        // Clicks on a disabled Action cell do nothing, which matches the rules in
                        // UpdateActionCell.
                        if (((DataGridViewDisableButtonCell)row.Cells[e.ColumnIndex]).Enabled)
                        {
                            var leaveTask = (Leave)row.DataBoundItem;
                            // An approver clicking another user's pending request gets
                            // approve/reject.
                            if (CanApprove && leaveTask.Status == (byte)ApprovalStatus.Pending &&
                                leaveTask.IdAppUser != Properties.Settings.Default.Id)
                            {
                                await ApproveRejectLeaveAsync(row);
                            }
                            else if (CanApprove && leaveTask.IdAppUser != Properties.Settings.Default.Id ||
                                leaveTask.Status != (byte)ApprovalStatus.Pending)
                            {
                                await RevokeLeaveAsync(row);
                            }
                            else if (leaveTask.Status == (byte)ApprovalStatus.Pending)
                            {
                                await WithdrawLeaveAsync(row);
                            }
                            // Repaints the clicked row so its status text and Action cell are
                            // formatted again from the changed record.
                            dgReport.InvalidateRow(e.RowIndex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                mParentForm.ShowError(ex);
            }
            finally
            {
                btnApproveAll.Enabled = CanApproveRejectAll();
                btnRejectAll.Enabled = btnApproveAll.Enabled;
            }
        }

        /// <summary>
        /// Offers only Revoke in the dialog; any other choice returns before a request is made. On
        /// success the record is marked Revoked and attributed to the current user, and the caller
        /// repaints the row.
        /// </summary>
        private async Task RevokeLeaveAsync(DataGridViewRow row)
        {
            var leaveTask = (Leave)row.DataBoundItem;
            SharedCode.ActionDialogButtons choice;
            using (var frm = new FormApprove() )
            {
                // The dialog is disposed before the request, because only the chosen button is
                // needed afterwards.
                choice = frm.ShowApproveDialog(this, new[] { SharedCode.ActionDialogButtons.Revoke });
            }
            RestClient.ApiResult<NoData> result = null;
            using (new CursorWait(this))
            {
                if (choice == SharedCode.ActionDialogButtons.Revoke)
                {
                    result = await RestClient.RevokeLeaveAsync(leaveTask.Id);
                }
                else
                {
                    return;
                }
            }
            // result is non-null here because every path that skips the request has already
            // returned.
            if (result.Result == RestClient.CommunicationResultEnum.OK)
            {
                mParentForm.HandleCommunicationResult(result.Result);
                leaveTask.Status = (byte)ApprovalStatus.Revoked;
                leaveTask.ApprovedBy = CURRENT_USER; //indicate as approver
            }
            else
            {
                SharedCode.HandleError(mParentForm, result.Result);
            }
        }

        /// <summary>
        /// Withdraw leave task
        /// </summary>
        /// <param name="row">Data Grid row</param>
        /// <returns></returns>
        private async Task WithdrawLeaveAsync(DataGridViewRow row)
        {
            // Like revoke, but offering Withdraw. On success only the status changes, and
            // ApprovedBy is left as it was.
            var leaveTask = (Leave)row.DataBoundItem;
            using (var frm = new FormApprove())
            {
                var choice = frm.ShowApproveDialog(this, new[] { SharedCode.ActionDialogButtons.Withdraw });
                RestClient.ApiResult<NoData> result = null;
                using (new CursorWait(this))
                {
                    if (choice == SharedCode.ActionDialogButtons.Withdraw)
                    {
                        result = await RestClient.WithdrawLeaveAsync(leaveTask.Id);
                    }
                    else
                    {
                        return;
                    }
                }
                if (result.Result == RestClient.CommunicationResultEnum.OK)
                {
                    mParentForm.HandleCommunicationResult(result.Result);
                    leaveTask.Status = (byte)ApprovalStatus.Withdrawn;
                }
                else
                {
                    SharedCode.HandleError(mParentForm, result.Result);
                }
            }
        }

        /// <summary>
        /// Approve and reject leave task
        /// </summary>
        /// <param name="row">Data Grid row</param>
        /// <returns></returns>
        private async Task ApproveRejectLeaveAsync(DataGridViewRow row)
        {
            var leave = (Leave)row.DataBoundItem;
            using (var frm = new FormApprove())
            {
                // Cancel exits. Any other choice counts as approve if it is Approve and as reject
                // otherwise.
                var choice = frm.ShowApproveDialog(this, new[] { SharedCode.ActionDialogButtons.Approve, SharedCode.ActionDialogButtons.Reject });
                if (choice == SharedCode.ActionDialogButtons.Cancel) { return; }
                RestClient.ApiResult<NoData> result;
                using (new CursorWait(this))
                {
                    result =
                    choice == SharedCode.ActionDialogButtons.Approve ?
                    await RestClient.ApproveLeaveAsync([leave.Id]) :
                        await RestClient.RejectLeaveAsync([leave.Id]);
                }
                if (result.Result == RestClient.CommunicationResultEnum.OK)
                {
                    mParentForm.HandleCommunicationResult(result.Result);
                    leave.ApprovedBy = CURRENT_USER; //indicate as approver
                    leave.Status =
                        choice == SharedCode.ActionDialogButtons.Approve ? (byte)ApprovalStatus.Approved : (byte)ApprovalStatus.Rejected;
                    dgReport.Refresh();
                }
                else
                {
                    SharedCode.HandleError(mParentForm, result.Result);
                }
            }
        }

        /// <summary>
        /// Click for Reject All button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event parameter</param>
        private async void btnRejectAll_Click(object sender, EventArgs e)
        {
            await ApproveRejectAll(false);
        }

        /// <summary>
        /// Datagrid event for cell formatting
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event parameter</param>
        private void dgReport_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells have no bound record, so they are skipped before DataBoundItem is read.
            if (e.RowIndex < 0) { return; }
            var row = dgReport.Rows[e.RowIndex];
            var task = (Leave)row.DataBoundItem;
            var columnName = dgReport.Columns[e.ColumnIndex].Name;
            switch (columnName)
            {
                case "colTask":
                    // Task ids with no match in ListOfLeaveTasks show as an empty string rather
                    // than the raw number.
                    e.Value = Constants.ListOfLeaveTasks.FirstOrDefault(x => x.Id == task.TaskType)?.ToString() ?? "";
                    break;
                case "colStart":
                    // Task type 50 shows the full local date and time, while other types show only
                    // the local short date; the same rule applies to Finish below.
                    e.Value = task.TaskType != 50 ? task.Start.ToLocalTime().Date.ToShortDateString() : task.Start.ToLocalTime().DateTime.ToString();
                    break;
                case "colFinish":
                    e.Value = task.TaskType != 50 ? task.Finish.ToLocalTime().Date.ToShortDateString() : task.Finish.ToLocalTime().DateTime.ToString();
                    break;
                case "colApprovedBy":
                    // A non-pending record with no approver shows the ApprovedBySystem resource
                    // text; a pending record with none shows blank.
                    e.Value = (task.ApprovedBy == null && task.Status != (byte)ApprovalStatus.Pending) ? Properties.Resources.ApprovedBySystem : task.ApprovedBy;
                    break;
                case "colStatus":
                    e.Value = Support.GetStatusName(task.Status);
                    // Formatting the Status cell is also where the Action cell's enabled state and
                    // caption are refreshed on each repaint.
                    UpdateActionCell(task, row);
                    break;
            }
        }

        /// <summary>
        /// Click for print
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event parameter</param>
        private void tsbPrint_Click(object sender, EventArgs e)
        {
            try
            {
                // The configuration callback sets the title, the subtitle and the hidden Action
                // column before the grid is printed; printer errors go to the parent form.
                SharedCode.GetPrinter(printer =>
                {
                    printer.Title = Properties.Resources.LeaveReport;
                    printer.SubTitle = subTitle;
                    printer.HideColumns.Add("colAction");
                }).PrintDataGridView(dgReport);
            }
            catch (Exception ex)
            {
                mParentForm.ShowError(ex);
            }
        }
    }
}
