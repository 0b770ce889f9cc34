using Shared;

namespace AgileTimeTrackingCore;

/// <summary>Adds or edits a skill development or transfer plan of one user; the plan is in Skill after OK.</summary>
public class FormSkill : FixedDialog
{
    readonly FormMain formMain;
    // Load runs again when the dialog is shown again after a failed save; it then keeps what was entered.
    bool loaded;

    /// <summary>
    /// Only used when Skill is null, as the owner of the new plan.
    /// </summary>
    public long UserId { get; set; }

    /// <summary>
    /// Null to add a plan; set it before showing to edit, and OK then changes that same object.
    /// </summary>
    public SkillExtended? Skill { get; set; }

    readonly ComboBox cmbProject = new() { Name = "cmbProject", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(150, 12), Size = new Size(300, 28) };
    readonly TextBox txtSubject = new() { Name = "txtSubject", Location = new Point(150, 50), Size = new Size(300, 28), MaxLength = 255 };
    readonly RadioButton rbDevelopment = new() { Name = "rbDevelopment", Text = "Development", Checked = true, Location = new Point(150, 88), AutoSize = true };
    readonly RadioButton rbTransfer = new() { Name = "rbTransfer", Text = "Transfer", Location = new Point(300, 88), AutoSize = true };
    readonly NumericUpDown nudHours = new() { Name = "nudHours", Location = new Point(150, 122), Size = new Size(100, 28), Minimum = 1, Maximum = 10000, Value = 8 };
    readonly Button btnOK = new() { Name = "btnOK", Text = "&OK", DialogResult = DialogResult.OK, Enabled = false, Location = new Point(244, 170), Size = new Size(100, 35) };
    readonly Button btnCancel = new() { Name = "btnCancel", Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(350, 170), Size = new Size(100, 35) };

    public FormSkill(FormMain formMain) : base("Skill Plan", new Size(464, 220))
    {
        this.formMain = formMain;
        AcceptButton = btnOK;
        CancelButton = btnCancel;
        Controls.AddRange([
            new Label { Text = "Project *", Location = new Point(12, 15), AutoSize = true }, cmbProject,
            new Label { Text = "Subject *", Location = new Point(12, 53), AutoSize = true }, txtSubject,
            new Label { Text = "Plan", Location = new Point(12, 90), AutoSize = true }, rbDevelopment, rbTransfer,
            new Label { Text = "Hours *", Location = new Point(12, 125), AutoSize = true }, nudHours,
            btnOK, btnCancel]);

        cmbProject.SelectedIndexChanged += DataChanged;
        txtSubject.TextChanged += DataChanged;
        btnOK.Click += btnOK_Click;
        Load += FormSkill_Load;
    }

    private async void FormSkill_Load(object? sender, EventArgs e)
    {
        try
        {
            if (loaded) return;
            cmbProject.DataSource = await SyncCode.GetProjects();
            // No project is chosen at first, so OK stays disabled for a new plan.
            cmbProject.SelectedIndex = -1;
            if (Skill != null)
            {
                // FindIndex gives -1 if the plan's project is no longer listed, leaving none
                // selected.
                cmbProject.SelectedIndex = ((List<Project>)cmbProject.DataSource).FindIndex(x => x.Id == Skill.idProject);
                txtSubject.Text = Skill.Subject;
                rbTransfer.Checked = Skill.IsTransfer;
                // Whole hours, truncated, and at least 1 to stay within the control's minimum:
                // 5400 s shows 1, and 1800 s shows 1 rather than 0.
                nudHours.Value = Math.Max(1, Skill.Duration / 3600);
            }
            loaded = true;
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    /// <summary>
    /// Hours need no check here; the control's range keeps them between 1 and 10000.
    /// </summary>
    private void DataChanged(object? sender, EventArgs e) =>
        btnOK.Enabled = cmbProject.SelectedIndex > -1 && txtSubject.Text.Trim() != "";

    private void btnOK_Click(object? sender, EventArgs e)
    {
        Skill ??= new SkillExtended { UserId = UserId };
        var project = (Project)cmbProject.SelectedItem;
        Skill.idProject = project.Id;
        Skill.ProjectName = project.Name;
        Skill.Subject = txtSubject.Text.Trim();
        Skill.IsTransfer = rbTransfer.Checked;
        // 8 hours is stored as 28800 seconds.
        Skill.Duration = (long)nudHours.Value * 3600;
    }
}
