/*
 * Lists one user's skill plans, filtered by the development and transfer checkboxes, and adds,
 * edits and deletes them through RestClient. Set userId and pass a FormMain through the second
 * constructor before showing the form, because every call path uses both. Loading the form and
 * changing either checkbox fetch the list again from the server. Add, edit and delete change the
 * bound list in place after a successful call and rebind it instead of fetching again.
 */
using Shared;

namespace AgileTimeTrackingCore;

public partial class FormSkillManagement : Form
{
    /// <summary>
    /// Must be set before the form loads, because it is the only filter sent when fetching plans.
    /// </summary>
    public long userId;
    private FormMain formMain;

    public FormSkillManagement()
    {
        InitializeComponent();
    }

    public FormSkillManagement(FormMain formMain) : this()
    {
        this.formMain = formMain;
    }

    private async void FormSkillManagement_Load(object sender, EventArgs e)
    {
        await SafeGetSkills();
    }

    /// <summary>
    /// Both checkboxes route here, and each change replaces the whole list. The filter maps to
    /// isTransfer like this: both checked sends null, development only sends false, and transfer
    /// only sends true.
    /// </summary>
    private async Task SafeGetSkills()
    {
        // With neither box checked there is nothing to show, so the list is cleared without
        // calling the server.
        if (!chkDev.Checked && !chkTransfer.Checked)
        {
            lstPlans.DataSource = new List<SkillExtended>();
            return;
        }
        try
        {
            RestClient.ApiResult<List<SkillExtended>> apiResult;
            bool? isTransfer = null;
            if (chkDev.Checked && !chkTransfer.Checked)
            {
                isTransfer = false;
            }
            else if (!chkDev.Checked && chkTransfer.Checked)
            {
                isTransfer = true;
            }
            using (new CursorWait(this)) apiResult = await RestClient.GetUserSkillsAsync(userId, isTransfer);
            if (apiResult.Result != RestClient.CommunicationResultEnum.OK)
            {
                SharedCode.HandleError(formMain, apiResult.Result);
                return;
            }
            formMain.HandleCommunicationResult(apiResult.Result);
            lstPlans.DataSource = apiResult.Data!;
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private async void btnAddSkill_Click(object sender, EventArgs e)
    {
        try
        {
            using var form = new FormSkill(formMain);
            form.UserId = userId;
            // A failed save shows the dialog again so the user can retry. Cancel leaves the loop
            // with nothing saved.
            while (true)
            {
                // Cleared on each pass so the dialog opens empty instead of showing the previous
                // attempt.
                form.Skill = null;
                if (form.ShowDialog(ParentForm) == DialogResult.Cancel)
                {
                    break;
                }
                var skill = form.Skill;
                RestClient.ApiResult<LongId> apiResult;
                using (new CursorWait(this))
                    apiResult = await RestClient.AddSkillAsync(skill!);
                if (apiResult.Result != RestClient.CommunicationResultEnum.OK)
                {
                    SharedCode.HandleError(formMain, apiResult.Result);
                    continue;
                }
                formMain.HandleCommunicationResult(apiResult.Result);

                // The list is unbound when its fetch failed.
                var skills = (List<SkillExtended>?)lstPlans.DataSource ?? new List<SkillExtended>();
                // The server assigns the id, and later edits and deletes need it.
                skill!.Id = apiResult.Data!.Id;
                // A saved plan is shown only if it matches the current filter. For example, a
                // transfer plan added while only development is checked is stored but not listed.
                if ((chkTransfer.Checked && skill.IsTransfer)
                    || (chkDev.Checked && !skill.IsTransfer))
                {
                    skills.Add(skill);
                    SharedCode.Rebind(lstPlans, skills);
                }
                break;
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private async void btnEditSkill_Click(object sender, EventArgs e)
    {
        try
        {
            using var form = new FormSkill(formMain);
            // The dialog works on a clone, so the listed item stays unchanged on cancel or
            // failure. The clone is set once, so a retry reopens the dialog with the user's
            // entries.
            form.Skill = Support.FastClone<SkillExtended>((SkillExtended)lstPlans.SelectedItem);
            while (true)
            {
                if (form.ShowDialog(ParentForm) == DialogResult.Cancel)
                {
                    break;
                }
                var skill = form.Skill;
                RestClient.ApiResult<NoData> apiResult;
                using (new CursorWait(this))
                    apiResult = await RestClient.UpdateSkillAsync(skill!);
                if (apiResult.Result != RestClient.CommunicationResultEnum.OK)
                {
                    SharedCode.HandleError(formMain, apiResult.Result);
                    continue;
                }
                formMain.HandleCommunicationResult(apiResult.Result);

                var skills = (List<SkillExtended>)lstPlans.DataSource!;
                // If the edit moved the plan to a type the filter hides, it leaves the list.
                // Otherwise the edited copy replaces the selected entry at its position.
                if ((skill!.IsTransfer && !chkTransfer.Checked) || (!skill.IsTransfer && !chkDev.Checked))
                {
                    skills.Remove((SkillExtended)lstPlans.SelectedItem);
                }
                else
                {
                    skills[lstPlans.SelectedIndex] = skill;
                }
                SharedCode.Rebind(lstPlans, skills);
                break;
            }
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    private async void btnDeleteSkill_Click(object sender, EventArgs e)
    {
        try
        {
            // Nothing reaches the server unless the user confirms.
            if (!SharedCode.ShowConfirmationMessage(Properties.Resources.AreYouSure))
            {
                return;
            }
            RestClient.ApiResult<NoData> apiResult;
            using (new CursorWait(this))
                apiResult = await RestClient.DeleteSkillAsync(((SkillExtended)lstPlans.SelectedItem).Id);
            if (apiResult.Result != RestClient.CommunicationResultEnum.OK)
            {
                SharedCode.HandleError(formMain, apiResult.Result);
                return;
            }
            formMain.HandleCommunicationResult(apiResult.Result);
            var skills = (List<SkillExtended>)lstPlans.DataSource!;
            skills.Remove((SkillExtended)lstPlans.SelectedItem);
            SharedCode.Rebind(lstPlans, skills);
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }

    /// <summary>
    /// Edit and delete both act on the selected item, so they are enabled only while one is
    /// selected.
    /// </summary>
    private void lstPlans_SelectedIndexChanged(object sender, EventArgs e)
    {
        btnEditSkill.Enabled = lstPlans.SelectedItem != null;
        btnDeleteSkill.Enabled = lstPlans.SelectedItem != null;
    }

    private void lstPlans_DoubleClick(object sender, EventArgs e)
    {
        if (lstPlans.SelectedItem != null)
        {
            // Goes through the same handler as the Edit button.
            btnEditSkill.PerformClick();
        }
    }

    private async void chkDev_CheckedChanged(object sender, EventArgs e)
    {
        await SafeGetSkills();
    }
}
