/*
 * Edits a project's name and enabled flag in a modal dialog. Load copies any preset Project into
 * the controls, each edit re-evaluates whether OK may be pressed, and OK writes the trimmed values
 * back into Project.
 */
using System;
using System.Windows.Forms;
using Shared;

namespace AgileTimeTrackingCore;

public partial class FormProject : Form
{
    private FormMain formMain;

    private bool inDataChanged;

    private bool loaded;

    /// <summary>
    /// Set while Load fills the controls so DataChanged ignores those programmatic changes and OK
    /// stays disabled until the user edits.
    /// </summary>
    private bool loading;

    public ProjectExtended Project { get; set; }

    public FormProject()
    {
        InitializeComponent();
    }

    public FormProject(FormMain form) : this()
    {
        formMain = form;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
        // A null Project means a new project is being added, so a fresh object receives the
        // values.
        if (Project == null) Project = new ProjectExtended();

        Project.Name = txtName.Text.Trim();
        Project.IsEnabled = chkEnabled.Checked;
    }

    private void DataChanged(object sender, EventArgs e)
    {
        if (loading) return;

        if (inDataChanged) return;

        try
        {
            inDataChanged = true;

            btnOK.Enabled = txtName.Text.Trim() != "";
            // When editing, OK also needs a real change: with Project.Name "Alpha", text "Alpha "
            // and the same checkbox state, OK stays disabled.
            if (Project != null) btnOK.Enabled = btnOK.Enabled && (Project.Name != txtName.Text.Trim() || chkEnabled.Checked != Project.IsEnabled);
        }
        finally
        {
            inDataChanged = false;
        }
    }

    private void FormProject_Load(object sender, EventArgs e)
    {
        try
        {
            // If Load is raised again for a reused dialog, the fields keep what the user typed
            // instead of being overwritten.
            if (loaded) return;

            loading = true;

            if (Project != null)
            {
                txtName.Text = Project.Name;
                chkEnabled.Checked = Project.IsEnabled;
            }

            loaded = true;
        }
        finally
        {
            loading = false;
        }
    }
}
