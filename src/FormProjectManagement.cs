/*
 * Lists projects from the REST service, optionally only enabled ones, and adds, edits or deletes
 * them through FormProject dialogs. Each operation calls RestClient, reports a failed result
 * through SharedCode.HandleError and otherwise passes it to formMain. After success it updates the
 * list bound to lstProject locally and rebinds, rather than reloading from the server. Toggling
 * the enabled-only box reloads the whole list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using AgileTimeTrackingCore.Properties;
using Shared;

namespace AgileTimeTrackingCore;

public partial class FormProjectManagement : Form
{
    private readonly FormMain formMain;

    public FormProjectManagement()
    {
        InitializeComponent();
    }

    public FormProjectManagement(FormMain frmMain) : this()
    {
        formMain = frmMain;
    }

    private async void FormProjectManagement_Load(object sender, EventArgs e)
    {
        await SafeGetProjectsAsync();
    }

    /// <summary>
    /// Replaces the list's data source with the server's project list, filtered by the checkbox; on
    /// a failed result the current list is left unchanged.
    /// </summary>
    private async Task SafeGetProjectsAsync()
    {
        try
        {
            RestClient.ApiResult<List<ProjectExtended>> result;
            using (new CursorWait(this))
            {
                result = await RestClient.GetProjectExtendedListAsync(chkEnabled.Checked);
            }

            if (result.Result != RestClient.CommunicationResultEnum.OK)
            {
                SharedCode.HandleError(formMain, result.Result);
                return;
            }

            formMain.HandleCommunicationResult(result.Result);
            lstProject.DataSource = result.Data;
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private async void btnAddProject_Click(object sender, EventArgs e)
    {
        try
        {
            using (var form = new FormProject(formMain))
            {
                while (true)
                {
                    // Clearing Project before each showing makes OK create a new object, so a
                    // retry after a failed add never reuses an earlier one.
                    form.Project = null;
                    if (form.ShowDialog(ParentForm) == DialogResult.Cancel) break;

                    RestClient.ApiResult<LongId> result;
                    using (new CursorWait(this))
                    {
                        result = await RestClient.AddProjectAsync(form.Project);
                    }

                    if (result.Result != RestClient.CommunicationResultEnum.OK)
                    {
                        SharedCode.HandleError(formMain, result.Result);
                        // Reopens the dialog so the user can retry; only Cancel leaves the loop.
                        continue;
                    }

                    formMain.HandleCommunicationResult(result.Result);
                    var projects = (List<ProjectExtended>)lstProject.DataSource;
                    // The server assigns the id, which the local copy needs for later edits and
                    // deletes.
                    form.Project.Id = result.Data.Id;
                    // A disabled project is not added while only enabled projects are shown,
                    // matching what a reload would display.
                    if (!form.Project.IsEnabled && chkEnabled.Checked) break;

                    projects.Add(form.Project);
                    SharedCode.Rebind(lstProject, projects);
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private async void btnEditProject_Click(object sender, EventArgs e)
    {
        try
        {
            using (var form = new FormProject(formMain))
            {
                // The dialog edits a clone, so the listed item stays unchanged unless the update
                // succeeds.
                form.Project = Support.FastClone<ProjectExtended>((ProjectExtended)lstProject.SelectedItem);

                while (true)
                {
                    if (form.ShowDialog(ParentForm) == DialogResult.Cancel) break;

                    RestClient.ApiResult<NoData> result;
                    using (new CursorWait(this))
                    {
                        result = await RestClient.UpdateProjectAsync(form.Project);
                    }

                    if (result.Result != RestClient.CommunicationResultEnum.OK)
                    {
                        SharedCode.HandleError(formMain, result.Result);
                        continue;
                    }

                    formMain.HandleCommunicationResult(result.Result);
                    var projects = (List<ProjectExtended>)lstProject.DataSource;
                    // An edit that disables the project drops it from an enabled-only list;
                    // otherwise the updated copy replaces the item at the selected position.
                    if (!form.Project.IsEnabled && chkEnabled.Checked)
                        projects.Remove((ProjectExtended)lstProject.SelectedItem);
                    else
                        projects[lstProject.SelectedIndex] = form.Project;

                    SharedCode.Rebind(lstProject, projects);
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private async void btnDeleteProject_Click(object sender, EventArgs e)
    {
        try
        {
            // Nothing is sent to the server unless the user confirms.
            if (!SharedCode.ShowConfirmationMessage(Resources.AreYouSure)) return;

            RestClient.ApiResult<NoData> result;
            using (new CursorWait(this))
            {
                result = await RestClient.DeleteProjectAsync(((ProjectExtended)lstProject.SelectedItem).Id);
            }

            if (result.Result != RestClient.CommunicationResultEnum.OK)
            {
                SharedCode.HandleError(formMain, result.Result);
                return;
            }

            formMain.HandleCommunicationResult(result.Result);
            var projects = (List<ProjectExtended>)lstProject.DataSource;
            // The selected item is still the one whose id was sent, since the list only changes
            // after this line.
            projects.Remove((ProjectExtended)lstProject.SelectedItem);
            SharedCode.Rebind(lstProject, projects);
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private void lstProject_DoubleClick(object sender, EventArgs e)
    {
        // Edit is only meaningful with a selection, and PerformClick does nothing while that
        // button is disabled.
        if (lstProject.SelectedItem != null) btnEditProject.PerformClick();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
    }

    private void lstProject_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Edit and delete both act on SelectedItem, so both stay disabled whenever nothing is
        // selected.
        btnEditProject.Enabled = lstProject.SelectedItem != null;
        btnDeleteProject.Enabled = lstProject.SelectedItem != null;
    }

    private async void chkEnabled_CheckedChanged(object sender, EventArgs e)
    {
        await SafeGetProjectsAsync();
    }

    private void FormProjectManagement_FormClosed(object sender, FormClosedEventArgs e)
    {
    }
}
