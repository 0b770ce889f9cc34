/*
 * Dialog for entering a manual time record. The user picks a project, a task from a list chosen by
 * that project, and start and finish times, plus a memo or a subject for some tasks; the OK
 * handler passes all of it to DAL.AddManualTask. Every control change ends in UpdateUI, which
 * decides whether OK is enabled.
 */
namespace AgileTimeTrackingCore
{
    public partial class FormReportTime : Form
    {
        /// <summary>
        /// Set only while OnSelectedIndexChanged rebinds the task list; the try/finally there
        /// clears it even if binding throws.
        /// </summary>
        bool mRebindCmbTask = false;                                                                // Variable to avoid Checking for visibility in cmbTask_SelectedIndexChanged while binding.

        public FormReportTime() { InitializeComponent(); }

        private void btnSubmit_Click(object sender, EventArgs e)                                    // Submit manual task
        {
            try
            {
                var task = (Shared.TaskType)cmbTask.SelectedItem;

                Shared.Skill? skill = cmbSubject.Visible ? (Shared.Skill)cmbSubject.SelectedItem : null;

                // Duration is in whole seconds, rounded: 10:00:00 to 10:01:30 gives 90, and
                // UpdateUI keeps it at 60 or more. A blank memo is sent as null.
                DAL.AddManualTask(
                    (Shared.Project)cmbProject.SelectedItem,
                    task,
                    dtpStart.Value,
                    (long)Math.Round((dtpFinish.Value - dtpStart.Value).TotalSeconds),
                    txtMemo.Text.Trim() == "" ? null : txtMemo.Text.Trim(),
                    skill
                );

            }
            catch (Exception ex)
            {
                SharedCode.ShowError(ex.Message);
            }
        }

        void OnSelectedIndexChanged(object sender, EventArgs e)                                     // Project
        {
            // Runs before the rebind, so it sees the old task selection; the rebind's own task
            // events call UpdateUI again.
            UpdateUI();

            mRebindCmbTask = true;                                                                  // Rebind combo = don't change visibility
            try
            {
                // At -1, as after a project refresh, the task list stays bound as it was, but its
                // selection is still cleared below.
                if (cmbProject.SelectedIndex == 0)
                {
                    cmbTask.DataSource = Shared.Constants.ListOfExtendedInternalTasks;
                }
                else if (cmbProject.SelectedIndex > 0)
                {
                    cmbTask.DataSource = Shared.Constants.ListOfTasks;
                }

                cmbTask.SelectedIndex = -1;                                                         // After re-binding the list of tasks the selected task is reset
            }
            finally
            {
                mRebindCmbTask = false;
            }
        }

        private void UpdateUI()
        {
            // OK needs a task, one full minute, and a subject while that combo shows: 9:00:00 to
            // 9:00:59 is 0.98 minutes, so OK stays disabled.
            btnSubmit.Enabled = (cmbTask.SelectedIndex > -1 && (dtpFinish.Value - dtpStart.Value).TotalMinutes >= 1) && (!cmbSubject.Visible || cmbSubject.SelectedIndex > -1);
        }

        private void cmbTask_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();

            if (mRebindCmbTask)                                                                     // Rebind combo = don't change visibility
            {
                // Despite the flag's comment, a rebind hides the memo and subject fields, since no
                // task is chosen yet.
                lblMemo.Visible = false;
                lblSubject.Visible = false;
                txtMemo.Visible = false;
                cmbSubject.Visible = false;
                btnSubjectRefresh.Visible = false;
                return;
            }
            
            var task = (Shared.TaskType)cmbTask.SelectedItem;
            if (task != null)
            {
                // The two id lists share no value, so a task shows at most one of memo and
                // subject.
                lblMemo.Visible = new int[] { 5, 9, 10, 11, 12, 13, 14, 15, 16, 40 }.Contains(task.Id);
                lblSubject.Visible = new int[] { 7, 6 }.Contains(task.Id);
            }
            else
            {
                lblMemo.Visible = false;
                lblSubject.Visible = false;
            }
            txtMemo.Visible = lblMemo.Visible;
            
            if(txtMemo.Visible )
            {
                txtMemo.Focus();
            }
            cmbSubject.Visible = lblSubject.Visible;

            if (cmbSubject.Visible)
            {
                cmbSubject.Focus();
            }
            
            btnSubjectRefresh.Visible = lblSubject.Visible;
            if (cmbSubject.Visible)
            {
                // Reloaded each time the subject combo appears, with the flag set by whether the
                // id is 7; starting with no selection keeps OK off.
                cmbSubject.DataSource = DAL.GetSkills(task.Id == 7, null);
                cmbSubject.SelectedIndex = -1;
            }
            // Submit is worked out again now that the subject combo is shown or hidden.
            UpdateUI();
        }

        private async void btnRefresh_ClickAsync(object sender, EventArgs e)                        // Project Refresh
        {
            await SafeRefreshProjects();
        }

        private async void btnSubjectRefresh_Click(object sender, EventArgs e)                        // Subject Refresh
        {
            await SafeRefreshSkills();
        }

        private async Task SafeRefreshProjects()
        {
            try
            {
                // Binding raises the project handler, and the -1 below clears the task selection
                // there. Any exception is swallowed, and the old list stays.
                var projects = await SyncCode.GetProjects();

                cmbProject.DataSource = projects;
                cmbProject.SelectedIndex = -1;
            }
            catch { }
        }

        private async Task SafeRefreshSkills()
        {
            try
            {
                var skills = await SyncCode.GetSkills(((Shared.TaskType)cmbTask.SelectedItem).Id == 7);

                cmbSubject.DataSource = skills;
                cmbSubject.SelectedIndex = -1;
            }
            catch { }
        }

        private void dtpStart_ValueChanged(object sender, EventArgs e)
        {
            // Start moved to 10:05 with finish 10:03 sets finish to 10:06, which also raises the
            // finish handler.
            dtpFinish.Value = dtpStart.Value.AddMinutes(1) > dtpFinish.Value ? dtpStart.Value.AddMinutes(1) : dtpFinish.Value;
            UpdateUI();
        }

        private void dtpFinish_ValueChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void cmbSubject_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void FormReportTime_Load(object sender, EventArgs e)
        {
            try
            {
                SyncCode.PopulateListControlProject(cmbProject, false);
            }
            catch { }
        }
    }
}
