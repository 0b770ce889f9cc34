using Shared;

namespace AgileTimeTrackingCore;

/// <summary>Hours worked by user, project and department, filtered and grouped as chosen.</summary>
public class FormStatistics : FixedDialog
{
    readonly FormMain formMain;
    /// <summary>
    /// Null means all users, and then no user filter is sent.
    /// </summary>
    User? user;

    readonly TextBox txtUser = new() { Name = "txtUser", Location = new Point(110, 12), Size = new Size(250, 28), ReadOnly = true, Text = "(All)" };
    readonly Button btnUser = new() { Name = "btnUser", Text = "...", Location = new Point(366, 11), Size = new Size(40, 30) };
    readonly ComboBox cmbProject = new() { Name = "cmbProject", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 50), Size = new Size(296, 28) };
    readonly ComboBox cmbDepartment = new() { Name = "cmbDepartment", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 88), Size = new Size(296, 28) };
    /// <summary>
    /// The default range runs from January to December of the current year.
    /// </summary>
    readonly NumericUpDown nudFromYear = new() { Name = "nudFromYear", Location = new Point(530, 12), Size = new Size(80, 28), Minimum = 2000, Maximum = 2100, Value = DateTime.Today.Year };
    readonly NumericUpDown nudFromMonth = new() { Name = "nudFromMonth", Location = new Point(620, 12), Size = new Size(60, 28), Minimum = 1, Maximum = 12, Value = 1 };
    readonly NumericUpDown nudToYear = new() { Name = "nudToYear", Location = new Point(530, 50), Size = new Size(80, 28), Minimum = 2000, Maximum = 2100, Value = DateTime.Today.Year };
    readonly NumericUpDown nudToMonth = new() { Name = "nudToMonth", Location = new Point(620, 50), Size = new Size(60, 28), Minimum = 1, Maximum = 12, Value = 12 };
    readonly CheckBox chkGroupByName = new() { Name = "chkGroupByName", Text = "By user", Checked = true, Location = new Point(12, 126), AutoSize = true };
    readonly CheckBox chkGroupByProject = new() { Name = "chkGroupByProject", Text = "By project", Checked = true, Location = new Point(140, 126), AutoSize = true };
    readonly CheckBox chkGroupByDepartment = new() { Name = "chkGroupByDepartment", Text = "By department", Location = new Point(280, 126), AutoSize = true };
    readonly Button btnRefresh = new() { Name = "btnRefresh", Text = "&Refresh", Location = new Point(474, 120), Size = new Size(100, 35) };
    readonly Button btnClose = new() { Name = "btnClose", Text = "&Close", DialogResult = DialogResult.Cancel, Location = new Point(580, 120), Size = new Size(100, 35) };
    /// <summary>
    /// No blank new-row line is shown under the results.
    /// </summary>
    readonly DataGridView dgStats = new() { Name = "dgStats", Location = new Point(12, 166), Size = new Size(668, 300), ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

    public FormStatistics(FormMain formMain) : base("Statistics", new Size(692, 478))
    {
        this.formMain = formMain;
        AcceptButton = btnRefresh;
        CancelButton = btnClose;
        Controls.AddRange([
            new Label { Text = "User", Location = new Point(12, 15), AutoSize = true }, txtUser, btnUser,
            new Label { Text = "Project", Location = new Point(12, 53), AutoSize = true }, cmbProject,
            new Label { Text = "Department", Location = new Point(12, 91), AutoSize = true }, cmbDepartment,
            new Label { Text = "From", Location = new Point(430, 15), AutoSize = true }, nudFromYear, nudFromMonth,
            new Label { Text = "To", Location = new Point(430, 53), AutoSize = true }, nudToYear, nudToMonth,
            chkGroupByName, chkGroupByProject, chkGroupByDepartment, btnRefresh, btnClose, dgStats]);

        btnUser.Click += btnUser_Click;
        btnRefresh.Click += btnRefresh_Click;
        Load += FormStatistics_Load;
    }

    private async void FormStatistics_Load(object? sender, EventArgs e)
    {
        SyncCode.PopulateListControlProject(cmbProject, true);
        // Starts on the first project entry; an entry with Id 0 sends no project filter.
        cmbProject.SelectedIndex = 0;
        await SyncCode.SafeRefreshDepartments(cmbDepartment, false, true);
        // If no departments were bound, the list ends up holding only "(All)".
        var departments = (List<Department>?)cmbDepartment.DataSource ?? [];
        departments.Insert(0, new Department(0, "(All)"));
        // Rebinding makes the combo box show the inserted entry, because a List<T> raises no
        // change notices of its own.
        SharedCode.Rebind(cmbDepartment, departments);
    }

    /// <summary>Cancel in the search takes every user again.</summary>
    private void btnUser_Click(object? sender, EventArgs e)
    {
        using var form = new FormSearchForUser(formMain);
        user = form.ShowDialog(this) == DialogResult.OK ? form.user : null;
        txtUser.Text = user?.Name ?? "(All)";
    }

    /// <summary>The "(All)" entries have Id 0; no filter is sent for them.</summary>
    static long? AllIsNull(long? id) => id == 0 ? null : id;

    private async void btnRefresh_Click(object? sender, EventArgs e)
    {
        try
        {
            RestClient.ApiResult<List<StatResult>> result;
            // The year and month casts fit the controls' ranges (2000 to 2100, 1 to 12); each
            // grouping choice is sent as 1 or 0.
            using (new CursorWait(this))
                result = await RestClient.GetStatAsync(user?.Id, AllIsNull(((Project?)cmbProject.SelectedItem)?.Id), AllIsNull(((Department?)cmbDepartment.SelectedItem)?.Id),
                    (short)nudFromYear.Value, (byte)nudFromMonth.Value, (short)nudToYear.Value, (byte)nudToMonth.Value,
                    (byte)(chkGroupByName.Checked ? 1 : 0), (byte)(chkGroupByProject.Checked ? 1 : 0), (byte)(chkGroupByDepartment.Checked ? 1 : 0));
            // On failure the grid keeps its earlier results.
            if (result.Result != RestClient.CommunicationResultEnum.OK)
            {
                SharedCode.HandleError(formMain, result.Result, result.ErrorMessage);
                return;
            }
            formMain.HandleCommunicationResult(result.Result);
            // Seconds become hours rounded to two places: 5400 s shows 1.5, and 3700 s shows 1.03.
            // The anonymous property names become the column headers; Data is taken as non-null
            // once the result is OK.
            dgStats.DataSource = result.Data!.Select(x => new
            {
                User = x.Name, Project = x.ProjectName, Department = x.DepartmentName, Hours = Math.Round(x.Duration / 3600.0, 2)
            }).ToList();
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }
}
