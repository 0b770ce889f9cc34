/*
 * Lets the user add, edit and delete departments and their users through API calls, showing the
 * users of whichever department is selected. On load the department list is filled. Each change to
 * the department selection clears the user list and fetches that department's users. After a
 * successful call, each add, edit or delete changes the bound list in place and rebinds it rather
 * than reloading from the server. The neglectDepChanges flag stops that user fetch while the
 * department list is being repopulated. The add and edit handlers reopen their entry dialog after
 * a failed call, so the user can retry until it succeeds or they cancel.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Shared;
using static AgileTimeTrackingCore.DAL;
using static AgileTimeTrackingCore.RestClient;
using static AgileTimeTrackingCore.Properties.Resources;
using static AgileTimeTrackingCore.SharedCode;

#endregion

namespace AgileTimeTrackingCore;

public class FormUserManagement : Form
{
    /// <summary>
    /// Supplies HandleCommunicationResult, ShowError and HandleError's target, and is passed on to
    /// the child forms; only the FormMain constructor sets it, so the parameterless one leaves it
    /// null for every handler that reports a result.
    /// </summary>
    private FormMain formMain;
    /// <summary>
    /// While true, lstDepartment_SelectedIndexChanged still clears the users and updates buttons
    /// but returns before fetching, so the changes of selection caused by repopulating the list
    /// trigger no API calls.
    /// </summary>
    private bool neglectDepChanges;

    private IContainer components;
    private Label label1;
    private ListBox lstDepartment;
    private ListBox lstUser;
    private Label label2;
    private Button btnAddDepartment;
    private Button btnEditDepartment;
    private Button btnDeleteDepartment;
    private Button btnCancel;
    private Button btnDeleteUser;
    private Button btnEditUser;
    private Button btnAddUser;
    private Button btnDepartmentRefresh;
    private Panel pnlLock;
    private CheckBox chkEnabled;
    private Button btnSkill;
    private ToolTip toolTip1;

    public FormUserManagement() => InitializeComponent();

    public FormUserManagement(FormMain frmMain) : this() => formMain = frmMain;

    private async void FormUserManagement_Load(object sender, EventArgs e)
    {
        // Raised before the refresh so that selections made while the list fills are ignored; it
        // stays raised across the reset at the end so that reset fetches nothing either.
        neglectDepChanges = true;
        using (new CursorWait(this))
        {
            await SyncCode.SafeRefreshDepartments(lstDepartment, false, true);
        }

        // Clearing the selection fires the change handler, which empties the user list and
        // disables the department and add-user buttons, then returns early because the flag is
        // still set.
        lstDepartment.SelectedIndex = -1;
        neglectDepChanges = false;
    }

    private async void lstDepartment_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Cleared first, so no user of the previously selected department stays visible even when
        // the method returns early below or the fetch fails.
        lstUser.DataSource = null;
        btnEditDepartment.Enabled = lstDepartment.SelectedItem != null;
        btnDeleteDepartment.Enabled = lstDepartment.SelectedItem != null;
        btnAddUser.Enabled = lstDepartment.SelectedItem != null;

        if (neglectDepChanges || lstDepartment.SelectedIndex == -1)
        {
            return;
        }

        try
        {
            var dep = (Department) lstDepartment.SelectedItem;
            ApiResult<List<UserExtended>> result;
            using (new CursorWait(this))
            {
                // The second argument is the inverse of the Enabled Only box: checked sends false,
                // unchecked sends true.
                result = await GetUserExtendedListByDepartment(dep.Id, !chkEnabled.Checked);
            }

            if (result.Result == CommunicationResultEnum.OK)
            {
                formMain.HandleCommunicationResult(result.Result);
                lstUser.DataSource = result.Data;
            }
            else
            {
                // On failure the user list stays empty, because it was cleared at the top.
                HandleError(formMain, result.Result);
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private async void btnDepartmentRefresh_Click(object sender, EventArgs e)
    {
        neglectDepChanges = true;
        // Unlike the load path, this runs without a wait cursor, passes false as the last argument
        // and does not reset the selection afterwards.
        await SyncCode.SafeRefreshDepartments(lstDepartment, false, false);
        neglectDepChanges = false;
    }

    private void btnCancel_Click(object sender, EventArgs e) => Close();

    private async void btnAddDepartment_Click(object sender, EventArgs e)
    {
        try
        {
            using (var frmDep = new FormDepartment())
            {
                // Each pass shows the dialog once: Cancel leaves the method, a failed call loops
                // back to show it again, and success breaks out.
                do
                {
                    if (frmDep.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }

                    // The department starts with Id 0 and gets the Id returned by the API at the
                    // success step, before it is added to the list or passed to Upsert.
                    var dep = new Department(0, frmDep.txtName.Text.Trim());
                    ApiResult<IntId> result;
                    using (new CursorWait(this))
                    {
                        result = await AddDepartmentAsync(dep);
                    }

                    if (result.Result != CommunicationResultEnum.OK)
                    {
                        HandleError(formMain, result.Result);
                        continue;
                    }

                    formMain.HandleCommunicationResult(result.Result);
                    // The cast expects the refresh to have bound a List<Department>; changing the
                    // list does not update the ListBox by itself, hence the Rebind that follows.
                    var departmentList = (List<Department>) lstDepartment.DataSource;
                    dep.Id = result.Data.Id;
                    departmentList.Add(dep);
                    Rebind(lstDepartment, departmentList);
                    Upsert(dep);
                    break;
                }
                while (true);
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private async void btnDeleteDepartment_Click(object sender, EventArgs e)
    {
        try
        {
            if (!ShowConfirmationMessage(AreYouSure))
            {
                return;
            }

            ApiResult<NoData> result;
            using (new CursorWait(this))
            {
                // SelectedItem is read again after the await and again in the success branch, so
                // all these steps rely on the selection not changing while the dialog is open.
                result = await DeleteDepartmentAsync(((Department) lstDepartment.SelectedItem).Id);
            }

            if (result.Result == CommunicationResultEnum.OK)
            {
                formMain.HandleCommunicationResult(result.Result);
                var departmentList = (List<Department>) lstDepartment.DataSource;
                // Both this call and the Remove below read SelectedItem, so they must run before
                // Rebind, which can change or clear the selection.
                Delete((Department) lstDepartment.SelectedItem); // Delete local.
                departmentList.Remove((Department) lstDepartment.SelectedItem);
                Rebind(lstDepartment, departmentList);
            }
            else
            {
                HandleError(formMain, result.Result);
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private async void btnEditDepartment_Click(object sender, EventArgs e)
    {
        try
        {
            using (var frmDep = new FormDepartment())
            {
                var dep = (Department) lstDepartment.SelectedItem;
                frmDep.DepName = dep.Name;
                do
                {
                    if (frmDep.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }

                    ApiResult<NoData> result;
                    using (new CursorWait(this))
                    {
                        // The update is sent on a clone, so a failed call leaves the listed
                        // department's name unchanged; the original is renamed only after the call
                        // succeeds.
                        var depCopy = dep.FastClone();
                        depCopy.Name = frmDep.DepName;
                        result = await UpdateDepartmentAsync(depCopy);
                    }

                    if (result.Result != CommunicationResultEnum.OK)
                    {
                        HandleError(formMain, result.Result);
                        continue;
                    }

                    formMain.HandleCommunicationResult(result.Result);
                    dep.Name = frmDep.DepName;
                    // The same data source is rebound, so the ListBox shows the name that was just
                    // changed on the shared Department object.
                    var departmentList = lstDepartment.DataSource;
                    Rebind(lstDepartment, departmentList);
                    Upsert(dep);
                    break;
                }
                while (true);
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private async void btnAddUser_Click(object sender, EventArgs e)
    {
        try
        {
            using (var form = new FormUser(formMain))
            {
                // Every user added here goes to the department selected when the button was
                // pressed.
                form.Id_Department = ((Department) lstDepartment.SelectedItem).Id;
                do
                {
                    // Cleared before every showing, including the reopen after a failed call.
                    form.User = null;
                    if (form.ShowDialog(ParentForm) == DialogResult.Cancel)
                    {
                        return;
                    }

                    var user = form.User;
                    ApiResult<LongId> result;
                    using (new CursorWait(this))
                    {
                        result = await AddUserAsync(form.User);
                    }

                    if (result.Result != CommunicationResultEnum.OK)
                    {
                        HandleError(formMain, result.Result);
                        continue;
                    }

                    formMain.HandleCommunicationResult(result.Result);
                    var userList = (List<UserExtended>) lstUser.DataSource;
                    user.Id = result.Data.Id;
                    // A disabled user is created on the server but not listed while Enabled Only
                    // is checked, matching what a fresh fetch with that filter would show.
                    if (!user.IsEnabled && chkEnabled.Checked)
                    {
                        break;
                    }

                    userList.Add(user);
                    Rebind(lstUser, userList);
                    break;
                }
                while (true);
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private void lstUser_DoubleClick(object sender, EventArgs e)
    {
        if (lstUser.SelectedItem != null)
        {
            btnEditUser.PerformClick();
        }
    }

    private async void btnEditUser_Click(object sender, EventArgs e)
    {
        try
        {
            using (var form = new FormUser(formMain))
            {
                // Make copy so can check for change from original.
                form.User = ((UserExtended) lstUser.SelectedItem).FastClone();
                do
                {
                    if (form.ShowDialog(ParentForm) == DialogResult.Cancel)
                    {
                        return;
                    }

                    var user = form.User;
                    ApiResult<NoData> result;
                    using (new CursorWait(this))
                    {
                        result = await UpdateUserAsync(user);
                    }

                    if (result.Result != CommunicationResultEnum.OK)
                    {
                        HandleError(formMain, result.Result);

                        continue;
                    }

                    formMain.HandleCommunicationResult(result.Result);
                    var userList = (List<UserExtended>) lstUser.DataSource;
                    var dep = (Department) lstDepartment.SelectedItem;
                    // A user who moved to another department, or was disabled while Enabled Only
                    // is checked, leaves this list; e.g. viewing department 3 and moving a user to
                    // 5 removes them. Otherwise the edited copy replaces the original at its
                    // index.
                    if (user.IdDepartment != dep.Id || !user.IsEnabled && chkEnabled.Checked)
                    {
                        userList.Remove((UserExtended) lstUser.SelectedItem);
                    }
                    else
                    {
                        // Indexing by SelectedIndex works because the ListBox is bound directly to
                        // this list, so their positions match.
                        userList[lstUser.SelectedIndex] = user;
                    }

                    Rebind(lstUser, userList);
                    break;
                }
                while (true);
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private void lstUser_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Edit, delete and skill all act on lstUser.SelectedItem, so they are enabled only while a
        // user is selected.
        btnEditUser.Enabled = lstUser.SelectedItem != null;
        btnDeleteUser.Enabled = lstUser.SelectedItem != null;
        btnSkill.Enabled = lstUser.SelectedItem != null;
    }

    private async void btnDeleteUser_Click(object sender, EventArgs e)
    {
        try
        {
            if (!ShowConfirmationMessage(AreYouSure))
            {
                return;
            }

            ApiResult<NoData> result;
            using (new CursorWait(this))
            {
                // The Id is read after the confirmation box, from the user selected at that
                // moment.
                result = await DeleteUserAsync(((UserExtended) lstUser.SelectedItem).Id);
            }

            if (result.Result == CommunicationResultEnum.OK)
            {
                formMain.HandleCommunicationResult(result.Result);
                var userList = (List<UserExtended>) lstUser.DataSource;
                userList.Remove((UserExtended) lstUser.SelectedItem);
                Rebind(lstUser, userList);
            }
            else
            {
                HandleError(formMain, result.Result);
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private void chkEnabled_CheckedChanged(object sender, EventArgs e)
    {
        // Runs the department handler again so the users are fetched with the new filter; the
        // handler does not use its arguments, so passing nulls is harmless.
        lstDepartment_SelectedIndexChanged(null, null);
    }

    private void btnSkill_Click(object sender, EventArgs e)
    {
        using (var frm = new FormSkillManagement(formMain))
        {
            // userId must be set before ShowDialog, so the skill form gets it before it is shown;
            // the dialog's result is ignored.
            frm.userId = ((UserExtended) lstUser.SelectedItem).Id;
            frm.ShowDialog();
        }
    }

    protected override void Dispose(bool disposing)
    {
        // components holds the tooltip, so disposing it releases the tooltip with the form.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout and wires every event handler. All controls sit in pnlLock, which fills
    /// the form. The edit, delete, add-user and skill buttons start disabled until a selection
    /// enables them. chkEnabled starts checked, so the first user fetch uses the enabled-only
    /// filter. CancelButton makes Escape close the dialog.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        label1 = new Label();
        lstDepartment = new ListBox();
        lstUser = new ListBox();
        label2 = new Label();
        btnAddDepartment = new Button();
        btnEditDepartment = new Button();
        btnDeleteDepartment = new Button();
        btnCancel = new Button();
        btnDeleteUser = new Button();
        btnEditUser = new Button();
        btnAddUser = new Button();
        btnDepartmentRefresh = new Button();
        pnlLock = new Panel();
        btnSkill = new Button();
        chkEnabled = new CheckBox();
        toolTip1 = new ToolTip(components);
        pnlLock.SuspendLayout();
        SuspendLayout();
        //
        // label1
        //
        label1.AutoSize = true;
        label1.Location = new Point(12, 26);
        label1.Name = "label1";
        label1.Size = new Size(107, 21);
        label1.TabIndex = 0;
        label1.Text = "Departments";
        //
        // lstDepartment
        //
        lstDepartment.FormattingEnabled = true;
        lstDepartment.ItemHeight = 21;
        lstDepartment.Location = new Point(12, 58);
        lstDepartment.Name = "lstDepartment";
        lstDepartment.Size = new Size(356, 256);
        lstDepartment.TabIndex = 4;
        lstDepartment.SelectedIndexChanged += lstDepartment_SelectedIndexChanged;
        //
        // lstUser
        //
        lstUser.FormattingEnabled = true;
        lstUser.ItemHeight = 21;
        lstUser.Location = new Point(385, 58);
        lstUser.Name = "lstUser";
        lstUser.Size = new Size(373, 256);
        lstUser.TabIndex = 8;
        lstUser.SelectedIndexChanged += lstUser_SelectedIndexChanged;
        lstUser.DoubleClick += lstUser_DoubleClick;
        //
        // label2
        //
        label2.AutoSize = true;
        label2.Location = new Point(385, 26);
        label2.Name = "label2";
        label2.Size = new Size(52, 21);
        label2.TabIndex = 3;
        label2.Text = "Users";
        //
        // btnAddDepartment
        //
        btnAddDepartment.Image = Properties.Resources.add;
        btnAddDepartment.Location = new Point(237, 21);
        btnAddDepartment.Name = "btnAddDepartment";
        btnAddDepartment.Size = new Size(40, 31);
        btnAddDepartment.TabIndex = 1;
        toolTip1.SetToolTip(btnAddDepartment, "Add");
        btnAddDepartment.UseVisualStyleBackColor = true;
        btnAddDepartment.Click += btnAddDepartment_Click;
        //
        // btnEditDepartment
        //
        btnEditDepartment.Enabled = false;
        btnEditDepartment.Image = Properties.Resources.edit;
        btnEditDepartment.Location = new Point(283, 21);
        btnEditDepartment.Name = "btnEditDepartment";
        btnEditDepartment.Size = new Size(40, 31);
        btnEditDepartment.TabIndex = 2;
        toolTip1.SetToolTip(btnEditDepartment, "Edit");
        btnEditDepartment.UseVisualStyleBackColor = true;
        btnEditDepartment.Click += btnEditDepartment_Click;
        //
        // btnDeleteDepartment
        //
        btnDeleteDepartment.Enabled = false;
        btnDeleteDepartment.Image = Properties.Resources.delete;
        btnDeleteDepartment.Location = new Point(328, 21);
        btnDeleteDepartment.Name = "btnDeleteDepartment";
        btnDeleteDepartment.Size = new Size(40, 31);
        btnDeleteDepartment.TabIndex = 3;
        toolTip1.SetToolTip(btnDeleteDepartment, "Delete");
        btnDeleteDepartment.UseVisualStyleBackColor = true;
        btnDeleteDepartment.Click += btnDeleteDepartment_Click;
        //
        // btnCancel
        //
        btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnCancel.DialogResult = DialogResult.Cancel;
        btnCancel.Location = new Point(656, 344);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new Size(102, 35);
        btnCancel.TabIndex = 9;
        btnCancel.Text = "&Close";
        btnCancel.UseVisualStyleBackColor = true;
        btnCancel.Click += btnCancel_Click;
        //
        // btnDeleteUser
        //
        btnDeleteUser.Enabled = false;
        btnDeleteUser.Image = Properties.Resources.delete;
        btnDeleteUser.Location = new Point(718, 20);
        btnDeleteUser.Name = "btnDeleteUser";
        btnDeleteUser.Size = new Size(40, 31);
        btnDeleteUser.TabIndex = 7;
        toolTip1.SetToolTip(btnDeleteUser, "Delete");
        btnDeleteUser.UseVisualStyleBackColor = true;
        btnDeleteUser.Click += btnDeleteUser_Click;
        //
        // btnEditUser
        //
        btnEditUser.Enabled = false;
        btnEditUser.Image = Properties.Resources.edit;
        btnEditUser.Location = new Point(632, 21);
        btnEditUser.Name = "btnEditUser";
        btnEditUser.Size = new Size(40, 31);
        btnEditUser.TabIndex = 6;
        toolTip1.SetToolTip(btnEditUser, "Edit");
        btnEditUser.UseVisualStyleBackColor = true;
        btnEditUser.Click += btnEditUser_Click;
        //
        // btnAddUser
        //
        btnAddUser.Enabled = false;
        btnAddUser.Image = Properties.Resources.add;
        btnAddUser.Location = new Point(589, 21);
        btnAddUser.Name = "btnAddUser";
        btnAddUser.Size = new Size(40, 31);
        btnAddUser.TabIndex = 5;
        toolTip1.SetToolTip(btnAddUser, "Add");
        btnAddUser.UseVisualStyleBackColor = true;
        btnAddUser.Click += btnAddUser_Click;
        //
        // btnDepartmentRefresh
        //
        btnDepartmentRefresh.BackColor = Color.Transparent;
        btnDepartmentRefresh.FlatAppearance.BorderSize = 0;
        btnDepartmentRefresh.FlatStyle = FlatStyle.Flat;
        btnDepartmentRefresh.Image = Properties.Resources.refresh;
        btnDepartmentRefresh.Location = new Point(125, 22);
        btnDepartmentRefresh.Name = "btnDepartmentRefresh";
        btnDepartmentRefresh.Size = new Size(22, 24);
        btnDepartmentRefresh.TabIndex = 0;
        toolTip1.SetToolTip(btnDepartmentRefresh, "Refresh");
        btnDepartmentRefresh.UseVisualStyleBackColor = false;
        btnDepartmentRefresh.Click += btnDepartmentRefresh_Click;
        //
        // pnlLock
        //
        pnlLock.Controls.Add(btnSkill);
        pnlLock.Controls.Add(chkEnabled);
        pnlLock.Controls.Add(btnDepartmentRefresh);
        pnlLock.Controls.Add(btnDeleteUser);
        pnlLock.Controls.Add(btnEditUser);
        pnlLock.Controls.Add(btnAddUser);
        pnlLock.Controls.Add(btnCancel);
        pnlLock.Controls.Add(btnDeleteDepartment);
        pnlLock.Controls.Add(btnEditDepartment);
        pnlLock.Controls.Add(btnAddDepartment);
        pnlLock.Controls.Add(label2);
        pnlLock.Controls.Add(lstUser);
        pnlLock.Controls.Add(label1);
        pnlLock.Controls.Add(lstDepartment);
        pnlLock.Dock = DockStyle.Fill;
        pnlLock.Location = new Point(0, 0);
        pnlLock.Name = "pnlLock";
        pnlLock.Size = new Size(777, 401);
        pnlLock.TabIndex = 10;
        //
        // btnSkill
        //
        btnSkill.Enabled = false;
        btnSkill.Image = Properties.Resources.learn;
        btnSkill.Location = new Point(676, 21);
        btnSkill.Name = "btnSkill";
        btnSkill.Size = new Size(40, 31);
        btnSkill.TabIndex = 11;
        toolTip1.SetToolTip(btnSkill, "Skill Development/Transfer Plans");
        btnSkill.UseVisualStyleBackColor = true;
        btnSkill.Click += btnSkill_Click;
        //
        // chkEnabled
        //
        chkEnabled.AutoSize = true;
        chkEnabled.Checked = true;
        chkEnabled.CheckState = CheckState.Checked;
        chkEnabled.Location = new Point(445, 25);
        chkEnabled.Name = "chkEnabled";
        chkEnabled.Size = new Size(129, 25);
        chkEnabled.TabIndex = 10;
        chkEnabled.Text = "Enabled Only";
        chkEnabled.UseVisualStyleBackColor = true;
        chkEnabled.CheckedChanged += chkEnabled_CheckedChanged;
        //
        // FormUserManagement
        //
        AutoScaleDimensions = new SizeF(120F, 120F);
        AutoScaleMode = AutoScaleMode.Dpi;
        CancelButton = btnCancel;
        ClientSize = new Size(777, 401);
        Controls.Add(pnlLock);
        Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "FormUserManagement";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Text = "User Management";
        Load += FormUserManagement_Load;
        pnlLock.ResumeLayout(false);
        pnlLock.PerformLayout();
        ResumeLayout(false);
    }
}
