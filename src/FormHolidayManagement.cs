/*
 * Lists the public holidays of the year chosen in nudYear and lets the user add, view, revoke and
 * copy them through RestClient. RefreshList fetches the year's list and binds it to lstHolidays.
 * Add and revoke then edit that bound list locally and rebind it rather than fetching again. Each
 * server call runs under CursorWait; a result other than OK goes to SharedCode.HandleError, and
 * exceptions go to formMain.ShowError. The loaded flag keeps year changes made before Load ends
 * from starting a fetch.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using Shared;

namespace AgileTimeTrackingCore
{
    // --------------------------------------------------------------------------

    public class FormHolidayManagement : Form
    {
        private FormMain formMain;
        /// <summary>
        /// Stays false until Load ends, so nudYear_ValueChanged does not fetch while the form is
        /// being set up.
        /// </summary>
        private bool loaded;

        private IContainer components;
        private Button btnInfo;
        private Button btnAdd;
        private Button btnCancel;
        private Label label2;
        private ListBox lstHolidays;
        private NumericUpDown nudYear;
        private Button btnCopyAll;
        private Button btnRevoke;
        private ToolTip toolTip1;
        private Button btnCopy;

        // --------------------------------------------------------------------------

        public FormHolidayManagement()
        {
            InitializeComponent();
        }

        public FormHolidayManagement(FormMain formMain) : this()
        {
            this.formMain = formMain;

            // Setting the year here raises nudYear_ValueChanged, which does nothing yet because
            // loaded is still false.
            nudYear.Value = DateTime.Now.Year;
        }

        // --------------------------------------------------------------------------

        private async void FormHolidayManagement_Load(object sender, EventArgs e)
        {
            // The year set in the constructor started no fetch, so while it still matches the
            // current year the list is fetched here directly.
            if (nudYear.Value == DateTime.Now.Year)
            {
                await RefreshList();
            }
            else
            {
                nudYear.Value = DateTime.Now.Year;
            }
            loaded = true;
        }

        public async Task RefreshList()
        {
            // Unbinding first leaves the list empty during the fetch and after a failed one. Copy
            // All, Details and Revoke are therefore disabled until new data arrives.
            lstHolidays.DataSource = null;

            UpdateCopyButton();
            btnInfo.Enabled = lstHolidays.SelectedItem != null;
            btnRevoke.Enabled = lstHolidays.SelectedItem != null;

            try
            {
                int year = (int)nudYear.Value;
                RestClient.ApiResult<System.Collections.Generic.List<PublicHoliday>> res;
                using (new CursorWait(this))
                {
                    res = await RestClient.GetHolidaysAsync(year);
                }

                // A late answer for a year no longer chosen is dropped; that year's own fetch
                // fills the list.
                if (year != nudYear.Value)
                    return;

                // Only an OK result binds data; any other result leaves the list unbound and
                // empty.
                if (res.Result == RestClient.CommunicationResultEnum.OK)
                {
                    formMain.HandleCommunicationResult(res.Result);

                    lstHolidays.DataSource = res.Data;

                    UpdateCopyButton();

                    return;
                }

                SharedCode.HandleError(formMain, res.Result);
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        public void UpdateCopyButton()
        {
            // Copy All needs at least one holiday in the shown year, although the copy itself is
            // done on the server by year, not from these items.
            btnCopyAll.Enabled = lstHolidays.Items.Count > 0;
        }

        private async void nudYear_ValueChanged(object sender, EventArgs e)
        {
            if (loaded)
            {
                await RefreshList();
            }
        }

        private async void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                using (FormHoliday form = new FormHoliday(formMain))
                {
                    // The same dialog is reused across attempts. After a failed add it is shown
                    // again with the user's entries kept, until the add succeeds or the user
                    // cancels.
                    while (true)
                    {
                        // Resetting Holiday to null makes btnSubmit_Click build a fresh
                        // PublicHoliday on each attempt. Year limits the start date to the shown
                        // year.
                        form.Holiday = null;
                        form.Year = (int)nudYear.Value;

                        if (form.ShowDialog(ParentForm) == DialogResult.Cancel)
                            return;

                        PublicHoliday holiday = form.Holiday;

                        RestClient.ApiResult<LongId> rest;
                        using (new CursorWait(this))
                        {
                            rest = await RestClient.AddHolidayAsync(form.Holiday);
                        }

                        if (rest.Result == RestClient.CommunicationResultEnum.OK)
                        {
                            formMain.HandleCommunicationResult(rest.Result);

                            // The new entry is appended to the bound list with the id the server
                            // returned, instead of fetching the whole year again. The list is
                            // unbound when the year's fetch failed.
                            var ret = (System.Collections.Generic.List<PublicHoliday>) lstHolidays.DataSource ?? new System.Collections.Generic.List<PublicHoliday>();

                            // The id from the server is stored on the object so that a later
                            // revoke can address this entry without a refetch.
                            holiday.Id = rest.Data.Id;
                            ret.Add(holiday);
                            SharedCode.Rebind(lstHolidays, ret);
                            UpdateCopyButton();

                            return;
                        }

                        SharedCode.HandleError(formMain, rest.Result);
                    }                   
                }
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        private async void btnRevoke_Click(object sender, EventArgs e)
        {
            try
            {
                if (!SharedCode.ShowConfirmationMessage(Properties.Resources.AreYouSure))
                    return;

                RestClient.ApiResult<NoData> rest;
                using (new CursorWait(this))
                {
                    // Only SelectedItem is sent, which is a single item even when several are
                    // selected. The button is enabled only while something is selected.
                    rest = await RestClient.RevokeLeaveAsync(((PublicHoliday)lstHolidays.SelectedItem).Id);
                }

                if (rest.Result == RestClient.CommunicationResultEnum.OK)
                {
                    formMain.HandleCommunicationResult(rest.Result);

                    // The list is bound here, since an item can be selected only from bound data.
                    // The revoked item is removed locally instead of fetching the year again.
                    var ret = (System.Collections.Generic.List<PublicHoliday>)lstHolidays.DataSource;
                    ret.Remove((PublicHoliday)lstHolidays.SelectedItem);
                    SharedCode.Rebind(lstHolidays, ret);
                    UpdateCopyButton();

                    return;
                }

                SharedCode.HandleError(formMain, rest.Result);
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            try
            {
                using (FormHoliday form = new FormHoliday(formMain))
                {
                    // A non-null Holiday puts the dialog in view-only mode with OK hidden, so
                    // nothing is read back after it closes.
                    form.Holiday = Support.FastClone<PublicHoliday>((PublicHoliday)lstHolidays.SelectedItem);
                    form.ShowDialog(ParentForm);
                }
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        // --------------------------------------------------------------------------

        private void lstHolidays_DoubleClick(object sender, EventArgs e)
        {
            // A double-click that leaves nothing selected would give Details no item, so it is
            // ignored.
            if (lstHolidays.SelectedItem != null)
                btnInfo.PerformClick();
        }

        private void lstHolidays_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Details and Revoke act on SelectedItem, and Copy acts on all SelectedItems. Each
            // needs at least one selection.
            btnInfo.Enabled = lstHolidays.SelectedItem != null;
            btnRevoke.Enabled = lstHolidays.SelectedItem != null;
            btnCopy.Enabled = lstHolidays.SelectedItem != null;
        }

        // --------------------------------------------------------------------------

        private async void btnCopyAll_Click(object sender, EventArgs e)
        {
            try
            {
                using (FormCopyToYear form = new FormCopyToYear())
                {
                    // The target year defaults to the next one: with 2025 shown, 2026 is proposed.
                    form.nudTargetYear.Value = nudYear.Value + 1;

                    if (form.ShowDialog(ParentForm) == DialogResult.Cancel)
                        return;

                    RestClient.ApiResult<NoData> rest;
                    using (new CursorWait(this))
                    {
                        // The server copies the holidays of the shown year. The list is not
                        // refreshed, since it shows the source year, which this copy does not
                        // change.
                        rest = await RestClient.CopyHolidayAsync((int)nudYear.Value, (int)form.nudTargetYear.Value);
                    }

                    if (rest.Result == RestClient.CommunicationResultEnum.OK)
                    {
                        formMain.HandleCommunicationResult(rest.Result);

                        SharedCode.ShowMessage(Properties.Resources.OperationCompleted);

                        return;
                    }

                    SharedCode.HandleError(formMain, rest.Result);
                }
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        private async void btnCopy_Click(object sender, EventArgs e)
        {
            try
            {
                using (FormCopyToYear form = new FormCopyToYear())
                {
                    form.nudTargetYear.Value = nudYear.Value + 1;

                    if (form.ShowDialog(ParentForm) == DialogResult.Cancel)
                        return;

                    RestClient.ApiResult<NoData> rest;
                    using (new CursorWait(this))
                    {
                        // Unlike Revoke, every selected holiday is sent, along with the target
                        // year chosen in the dialog.
                        rest = await RestClient.CopySelectedHolidayAsync((int)form.nudTargetYear.Value, lstHolidays.SelectedItems.Cast<PublicHoliday>().ToList());
                    }

                    if (rest.Result == RestClient.CommunicationResultEnum.OK)
                    {
                        formMain.HandleCommunicationResult(rest.Result);

                        SharedCode.ShowMessage(Properties.Resources.OperationCompleted);

                        return;
                    }

                    SharedCode.HandleError(formMain, rest.Result);
                }
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        // --------------------------------------------------------------------------

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormHolidayManagement));
            btnInfo = new Button();
            btnAdd = new Button();
            btnCancel = new Button();
            label2 = new Label();
            lstHolidays = new ListBox();
            nudYear = new NumericUpDown();
            btnCopyAll = new Button();
            btnRevoke = new Button();
            toolTip1 = new ToolTip(components);
            btnCopy = new Button();
            ((ISupportInitialize)nudYear).BeginInit();
            SuspendLayout();

            btnInfo.Enabled = false;
            btnInfo.Image = (Image)resources.GetObject("btnInfo.Image");
            btnInfo.Location = new Point(415, 6);
            btnInfo.Name = "btnInfo";
            btnInfo.Size = new Size(45, 32);
            btnInfo.TabIndex = 2;
            toolTip1.SetToolTip(btnInfo, "Details");
            btnInfo.UseVisualStyleBackColor = true;
            btnInfo.Click += new EventHandler(btnInfo_Click);

            btnAdd.Image = Properties.Resources.add;
            btnAdd.Location = new Point(316, 6);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(45, 32);
            btnAdd.TabIndex = 0;
            toolTip1.SetToolTip(btnAdd, "Add");
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += new EventHandler(btnAdd_Click);

            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(345, 404);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(115, 35);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "&Close";
            btnCancel.UseVisualStyleBackColor = true;

            label2.AutoSize = true;
            label2.Location = new Point(14, 13);
            label2.Name = "label2";
            label2.Size = new Size(72, 21);
            label2.TabIndex = 18;
            label2.Text = "Holidays";

            lstHolidays.FormattingEnabled = true;
            lstHolidays.Location = new Point(14, 98);
            lstHolidays.Name = "lstHolidays";
            lstHolidays.SelectionMode = SelectionMode.MultiExtended;
            lstHolidays.Size = new Size(446, 256);
            lstHolidays.TabIndex = 4;
            lstHolidays.SelectedIndexChanged += new EventHandler(lstHolidays_SelectedIndexChanged);
            lstHolidays.DoubleClick += new EventHandler(lstHolidays_DoubleClick);

            nudYear.Location = new Point(14, 55);
            nudYear.Maximum = new decimal(new int[] { 2100, 0, 0, 0 });
            nudYear.Minimum = new decimal(new int[] { 2024, 0, 0, 0 });
            nudYear.Name = "nudYear";
            nudYear.Size = new Size(115, 28);
            nudYear.TabIndex = 3;
            nudYear.Value = new decimal(new int[] { 2024, 0, 0, 0 });
            nudYear.ValueChanged += new EventHandler(nudYear_ValueChanged);

            btnCopyAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCopyAll.Enabled = false;
            btnCopyAll.Location = new Point(135, 404);
            btnCopyAll.Name = "btnCopyAll";
            btnCopyAll.Size = new Size(115, 35);
            btnCopyAll.TabIndex = 6;
            btnCopyAll.Text = "C&opy All";
            btnCopyAll.UseVisualStyleBackColor = true;
            btnCopyAll.Click += new EventHandler(btnCopyAll_Click);

            btnRevoke.Enabled = false;
            btnRevoke.Image = (Image)resources.GetObject("btnRevoke.Image");
            btnRevoke.Location = new Point(364, 6);
            btnRevoke.Name = "btnRevoke";
            btnRevoke.Size = new Size(45, 32);
            btnRevoke.TabIndex = 1;
            toolTip1.SetToolTip(btnRevoke, "Revoke");
            btnRevoke.UseVisualStyleBackColor = true;
            btnRevoke.Click += new EventHandler(btnRevoke_Click);

            btnCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCopy.Enabled = false;
            btnCopy.Location = new Point(14, 404);
            btnCopy.Name = "btnCopy";
            btnCopy.Size = new Size(115, 35);
            btnCopy.TabIndex = 5;
            btnCopy.Text = "Co&py";
            btnCopy.UseVisualStyleBackColor = true;
            btnCopy.Click += new EventHandler(btnCopy_Click);

            AutoScaleDimensions = new SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = btnCancel;
            ClientSize = new Size(476, 457);
            Controls.Add(btnCopy);
            Controls.Add(btnRevoke);
            Controls.Add(btnCopyAll);
            Controls.Add(nudYear);
            Controls.Add(btnInfo);
            Controls.Add(btnAdd);
            Controls.Add(btnCancel);
            Controls.Add(label2);
            Controls.Add(lstHolidays);
            Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormHolidayManagement";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Holidays";
            Load += new EventHandler(FormHolidayManagement_Load);
            ((ISupportInitialize)nudYear).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
