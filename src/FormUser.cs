/*
 * Creates or edits a user in a modal dialog. FormUser_Load fills the department list and, when
 * User is set, copies its fields into the controls. DataChanged runs on every control edit and
 * enables OK only when the required fields are filled, the password rule holds and, in edit mode,
 * something differs from User. btnOK_Click copies the control values back into User, creating one
 * if it is null. The manager is held in Id_Manager, which btnSelect_Click sets from a search
 * dialog and btnRemove_Click clears. The loading flag silences DataChanged while Load fills
 * controls, and loaded makes Load run its body once per instance.
 */
using System.ComponentModel;
using Shared;

namespace AgileTimeTrackingCore
{
    /// <summary>
    /// Represents the user edit dialog.
    /// </summary>
    public partial class FormUser : Form
    {                      
        /// <summary>
        /// Null means new-user mode. A caller sets User before showing the dialog to edit an
        /// existing user.
        /// </summary>
        UserExtended user;        // The selected user.
        /// <summary>
        /// Set in the finally block of FormUser_Load, so it becomes true even if loading throws.
        /// </summary>
        bool loaded = false;      // The form is loaded.
        /// <summary>
        /// True while FormUser_Load fills controls, so the change events raised by that filling do
        /// not run DataChanged.
        /// </summary>
        bool loading = false;     // The form content is loading.
        /// <summary>
        /// Guards against re-entry, because DataChanged sets chkEnabled.Checked, which raises
        /// CheckedChanged and would call DataChanged again.
        /// </summary>
        bool inDataChanged;       // Indicates we are processing a change.
        FormMain formMain;        // The main menu form.

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        public UserExtended User
        {
            get
            {
                return user;
            }
            set
            {
                user = value;
            }
        }



        /// <summary>
        /// Gets or sets whether a manager has been selected, and if so, the manager's database id.
        /// </summary>
        public long? Id_Manager
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the database id of the department to select.
        /// </summary>
        public long Id_Department
        {
            // When greater than zero, Load preselects this department ahead of the app user's own
            // department. In edit mode the edited user's department then overrides both.
            get;
            set;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="FormUser"/> class.
        /// </summary>
        public FormUser()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="FormUser"/> class.
        /// </summary>
        /// <param name="form">The main menu form.</param>
        public FormUser(FormMain form) : this()
        {
            // Passed on to FormSearchForUser when a manager is picked.
            this.formMain = form;
        }



        /// <summary>
        /// User clicked OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // In new-user mode the object is created here, so User is non-null once OK has been
            // clicked.
            if (user == null)
            {
                user = new UserExtended();
            }

            user.UserId = txtUserId.Text.Trim();
            user.StartDate = Support.GetMinDate(dtpStartDate.Value);

            // An unchecked picker means the user has no termination date, so null is stored.
            user.TerminationDate = dtpTerminationDate.Checked ? Support.GetMaxDate(dtpTerminationDate.Value) : null;

            user.Name = txtName.Text.Trim();
            // The cast relies on DataChanged keeping OK disabled while SelectedIndex is -1.
            user.IdDepartment = ((Department)cmbDepartment.SelectedItem).Id;
            user.IdManager = Id_Manager;
            user.ManagerName = txtManager.Text;
            user.IsEnabled = chkEnabled.Checked;
            user.IsSysAdmin = chkAdmin.Checked;
            // Can be empty in edit mode, because DataChanged accepts a blank password for an
            // existing user.
            user.Password = txtPassword.Text.Trim();

            if (Id_Manager == null)
            {
                return;
            }

            User.IdManager = Id_Manager.Value;
        }


        /// <summary>
        /// Data changed
        /// </summary>
        private void DataChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            if (inDataChanged)
            {
                return;
            }

            try
            {
                inDataChanged = true;

                if (sender == dtpTerminationDate)
                {
                    // Links the two controls: checking a termination date unchecks Enabled, and
                    // unchecking it rechecks Enabled.
                    chkEnabled.Checked = !dtpTerminationDate.Checked;
                }

                // User Id, Name and Department are the required fields. Blank or whitespace-only
                // text counts as missing.
                btnOK.Enabled = (txtUserId.Text.Trim() != "") &&
                                (txtName.Text.Trim() != "") &&
                                (cmbDepartment.SelectedIndex > -1);

                // In edit mode OK also needs at least one difference from User. For example,
                // reopening a user and changing nothing leaves OK disabled, but typing any
                // password enables it.
                if (User != null)
                {
                    // Edit mode.  
                    // Has anything actually changed?

                    btnOK.Enabled = btnOK.Enabled && (
                        (User.UserId != txtUserId.Text.Trim()) ||
                        (User.Name != txtName.Text.Trim()) ||
                        (User.IdManager != Id_Manager) ||
                        (User.IdDepartment != ((Department)cmbDepartment.SelectedItem).Id) ||
                        (chkAdmin.Checked != User.IsSysAdmin) ||
                        (chkEnabled.Checked != User.IsEnabled) ||
                        (dtpStartDate.Value != User.StartDate) ||
                        (dtpTerminationDate.Checked && (user.TerminationDate == null || (dtpTerminationDate.Value != user.TerminationDate.Value))) ||
                        (!dtpTerminationDate.Checked && (user.TerminationDate != null)) ||
                        (txtPassword.Text != "")
                        );
                }

                // Trimmed length is checked: a new user needs 8 or more characters, while an
                // existing user may leave the box blank or give 8 or more. For example, "abc"
                // disables OK in both modes.
                btnOK.Enabled = btnOK.Enabled && (
                                (User != null && (txtPassword.Text.Trim().Length == 0 || txtPassword.Text.Trim().Length >= 8)) ||
                                (User == null && txtPassword.Text.Trim().Length >= 8)
                                );
            }
            finally
            {
                inDataChanged = false;
            }
        }


        /// <summary>
        /// User clicked refresh department
        /// </summary>
        private async void btnDepartmentRefresh_Click(object sender, EventArgs e)
        {
            await SyncCode.SafeRefreshDepartments(cmbDepartment, true, false);
        }

        /// <summary>
        /// Load the department ComboBox with the values from the departments cache.
        /// </summary>
        private async void FormUser_Load(object sender, EventArgs e)
        {
            try
            {
                bool ok;

                // Shown again after a refused save, the dialog keeps what was entered.
                if (loaded)
                {
                    return;
                }

                loading = true;
                // The list must be filled first, because every selection below searches
                // cmbDepartment.Items. Its SelectedIndexChanged events are ignored while loading
                // is true.
                await SyncCode.SafeRefreshDepartments(cmbDepartment, false, false);

                if (Id_Department > 0)
                {
                    // Select specified department.

                    ok = false;

                    // The loop does not break, so if ids repeat, the last match wins. If nothing
                    // matches, the last item is chosen, and on an empty list Count - 1 is -1,
                    // which leaves nothing selected.
                    foreach (Department department in cmbDepartment.Items)
                    {
                        if (department.Id == this.Id_Department)
                        {
                            cmbDepartment.SelectedItem = department;
                            ok = true;
                        }
                    }

                    if (!ok)
                    {
                        cmbDepartment.SelectedIndex = cmbDepartment.Items.Count - 1;
                    }
                }
                else if (Main.AppUser.Department != null)
                {
                    // Select users department. If we're in edit mode, that's the department of the incoming user.

                    ok = false;

                    // Falls back to the department of the signed-in application user.
                    foreach (Department department in cmbDepartment.Items)
                    {
                        if (department.Id == Main.AppUser.Department.Id)
                        {
                            cmbDepartment.SelectedItem = department;
                            ok = true;
                        }
                    }

                    if (!ok)
                    {
                        cmbDepartment.SelectedIndex = cmbDepartment.Items.Count - 1;
                    }
                }

                // Nothing more is loaded for a new user. OK stays disabled until DataChanged sees
                // valid input.
                if (User == null)
                {
                    // Nothing more to do for new user
                    btnOK.Enabled = false;

                    dtpStartDate.Value = Main.AppTime.Now;
                    dtpTerminationDate.Checked = false;

                    return;
                }

                // Editing mode.  Set fields from displayed user.

                txtUserId.Text = User.UserId;
                txtName.Text = User.Name;

                // Copied from User so that DataChanged's Id_Manager comparison starts out equal.
                Id_Manager = User.IdManager;
                txtManager.Text = User.ManagerName;

                // Select and Remove sit in the same spot, so only one of them is visible at a
                // time.
                if (Id_Manager != null)
                {
                    // Manager specified
                    btnSelect.Visible = false;
                    btnRemove.Visible = true;
                }

                // Select user's department.

                ok = false;

                // The edited user's own department overrides any preselection made above.
                foreach (Department department in cmbDepartment.Items)
                {
                    if (department.Id == User.IdDepartment)
                    {
                        cmbDepartment.SelectedItem = department;
                        ok = true;
                    }
                }

                if (ok == false)
                {
                    // Department chosen not found.
                    cmbDepartment.SelectedIndex = cmbDepartment.Items.Count - 1;
                }

                chkAdmin.Checked = User.IsSysAdmin;
                chkEnabled.Checked = User.IsEnabled;

                dtpStartDate.Value = User.StartDate;
                dtpTerminationDate.Checked = (User.TerminationDate != null);

                if (dtpTerminationDate.Checked)
                {
                    // The value is only set when a date exists. Otherwise the picker stays
                    // unchecked and keeps its default value.
                    dtpTerminationDate.Value = User.TerminationDate.Value;
                }
            }
            finally
            {
                // Runs even on an exception, so DataChanged is never left silenced.
                loading = false;
                loaded = true;
            }
        }

        /// <summary>
        /// Remove the selected manager
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Id_Manager is cleared before the text. The TextChanged raised by clearing the text
            // then runs DataChanged, which already sees the manager as removed and counts that as
            // a change.
            Id_Manager = null;
            txtManager.Text = "";
            btnSelect.Visible = true;
            btnRemove.Visible = false;
        }

        /// <summary>
        /// Search for a manager and select it
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            // The search dialog is disposed when the using block ends, after its user has been
            // read.
            using (FormSearchForUser form = new FormSearchForUser(formMain))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The id is set before txtManager.Text, so the TextChanged that follows lets
                    // DataChanged compare the new manager id.
                    Id_Manager = form.user.Id;
                    txtManager.Text = form.user.Name;
                    btnSelect.Visible = false;
                    btnRemove.Visible = true;
                }
            }
        }
        #region Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            txtName = new TextBox();
            label2 = new Label();
            txtManager = new TextBox();
            btnSelect = new Button();
            label3 = new Label();
            cmbDepartment = new ComboBox();
            label4 = new Label();
            txtPassword = new TextBox();
            chkAdmin = new CheckBox();
            chkEnabled = new CheckBox();
            btnOK = new Button();
            btnCancel = new Button();
            btnRemove = new Button();
            btnDepartmentRefresh = new Button();
            txtUserId = new TextBox();
            label5 = new Label();
            label6 = new Label();
            dtpStartDate = new DateTimePicker();
            dtpTerminationDate = new DateTimePicker();
            label7 = new Label();
            label8 = new Label();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(22, 79);
            label1.Name = "label1";
            label1.Size = new Size(67, 21);
            label1.TabIndex = 0;
            label1.Text = "Name *";
            // 
            // txtName
            // 
            txtName.Location = new Point(191, 72);
            txtName.MaxLength = 100;
            txtName.Name = "txtName";
            txtName.Size = new Size(310, 28);
            txtName.TabIndex = 1;
            txtName.TextChanged += DataChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(22, 167);
            label2.Name = "label2";
            label2.Size = new Size(74, 21);
            label2.TabIndex = 2;
            label2.Text = "Manager";
            // 
            // txtManager
            // 
            txtManager.Location = new Point(192, 160);
            txtManager.Name = "txtManager";
            txtManager.ReadOnly = true;
            txtManager.Size = new Size(309, 28);
            txtManager.TabIndex = 4;
            txtManager.TextChanged += DataChanged;
            // 
            // btnSelect
            // 
            btnSelect.Location = new Point(519, 160);
            btnSelect.Name = "btnSelect";
            btnSelect.Size = new Size(94, 31);
            btnSelect.TabIndex = 5;
            btnSelect.Text = "Select";
            btnSelect.UseVisualStyleBackColor = true;
            btnSelect.Click += btnSelect_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(22, 120);
            label3.Name = "label3";
            label3.Size = new Size(113, 21);
            label3.TabIndex = 5;
            label3.Text = "Department *";
            // 
            // cmbDepartment
            // 
            cmbDepartment.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbDepartment.FormattingEnabled = true;
            cmbDepartment.Location = new Point(191, 117);
            cmbDepartment.Name = "cmbDepartment";
            cmbDepartment.Size = new Size(310, 29);
            cmbDepartment.TabIndex = 2;
            cmbDepartment.SelectedIndexChanged += DataChanged;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(22, 301);
            label4.Name = "label4";
            label4.Size = new Size(95, 21);
            label4.TabIndex = 7;
            label4.Text = "Password *";
            // 
            // txtPassword
            // 
            txtPassword.Location = new Point(192, 298);
            txtPassword.MaxLength = 20;
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(309, 28);
            txtPassword.TabIndex = 8;
            txtPassword.TextChanged += DataChanged;
            // 
            // chkAdmin
            // 
            chkAdmin.AutoSize = true;
            chkAdmin.Location = new Point(191, 343);
            chkAdmin.Name = "chkAdmin";
            chkAdmin.Size = new Size(79, 25);
            chkAdmin.TabIndex = 9;
            chkAdmin.Text = "Admin";
            chkAdmin.UseVisualStyleBackColor = true;
            chkAdmin.CheckedChanged += DataChanged;
            // 
            // chkEnabled
            // 
            chkEnabled.AutoSize = true;
            chkEnabled.Checked = true;
            chkEnabled.CheckState = CheckState.Checked;
            chkEnabled.Location = new Point(297, 343);
            chkEnabled.Name = "chkEnabled";
            chkEnabled.Size = new Size(91, 25);
            chkEnabled.TabIndex = 10;
            chkEnabled.Text = "Enabled";
            chkEnabled.UseVisualStyleBackColor = true;
            chkEnabled.CheckedChanged += DataChanged;
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Enabled = false;
            btnOK.Location = new Point(418, 395);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(94, 35);
            btnOK.TabIndex = 11;
            btnOK.Text = "&OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(518, 395);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(94, 35);
            btnCancel.TabIndex = 12;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnRemove
            // 
            btnRemove.Location = new Point(519, 159);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(94, 31);
            btnRemove.TabIndex = 5;
            btnRemove.Text = "&Remove";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Visible = false;
            btnRemove.Click += btnRemove_Click;
            // 
            // btnDepartmentRefresh
            // 
            btnDepartmentRefresh.BackColor = Color.Transparent;
            btnDepartmentRefresh.FlatAppearance.BorderSize = 0;
            btnDepartmentRefresh.FlatStyle = FlatStyle.Flat;
            btnDepartmentRefresh.Image = Properties.Resources.refresh;
            btnDepartmentRefresh.Location = new Point(519, 118);
            btnDepartmentRefresh.Name = "btnDepartmentRefresh";
            btnDepartmentRefresh.Size = new Size(22, 24);
            btnDepartmentRefresh.TabIndex = 3;
            btnDepartmentRefresh.UseVisualStyleBackColor = false;
            btnDepartmentRefresh.Click += btnDepartmentRefresh_Click;
            // 
            // txtUserId
            // 
            txtUserId.Location = new Point(192, 29);
            txtUserId.MaxLength = 100;
            txtUserId.Name = "txtUserId";
            txtUserId.Size = new Size(310, 28);
            txtUserId.TabIndex = 0;
            txtUserId.TextChanged += DataChanged;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(23, 36);
            label5.Name = "label5";
            label5.Size = new Size(78, 21);
            label5.TabIndex = 11;
            label5.Text = "User Id *";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(23, 212);
            label6.Name = "label6";
            label6.Size = new Size(101, 21);
            label6.TabIndex = 12;
            label6.Text = "Start Date *";
            // 
            // dtpStartDate
            // 
            dtpStartDate.Location = new Point(192, 209);
            dtpStartDate.Name = "dtpStartDate";
            dtpStartDate.Size = new Size(310, 28);
            dtpStartDate.TabIndex = 6;
            dtpStartDate.ValueChanged += DataChanged;
            // 
            // dtpTerminationDate
            // 
            dtpTerminationDate.Checked = false;
            dtpTerminationDate.Location = new Point(192, 252);
            dtpTerminationDate.Name = "dtpTerminationDate";
            dtpTerminationDate.ShowCheckBox = true;
            dtpTerminationDate.Size = new Size(310, 28);
            dtpTerminationDate.TabIndex = 7;
            dtpTerminationDate.ValueChanged += DataChanged;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(23, 255);
            label7.Name = "label7";
            label7.Size = new Size(140, 21);
            label7.TabIndex = 14;
            label7.Text = "Termination Date";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label8.Location = new Point(508, 302);
            label8.Name = "label8";
            label8.Size = new Size(128, 21);
            label8.TabIndex = 15;
            label8.Text = "(8+ characters)";
            // 
            // FormUser
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(9F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(648, 447);
            Controls.Add(label8);
            Controls.Add(dtpTerminationDate);
            Controls.Add(label7);
            Controls.Add(dtpStartDate);
            Controls.Add(label6);
            Controls.Add(txtUserId);
            Controls.Add(label5);
            Controls.Add(btnDepartmentRefresh);
            Controls.Add(btnRemove);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(chkEnabled);
            Controls.Add(chkAdmin);
            Controls.Add(txtPassword);
            Controls.Add(label4);
            Controls.Add(cmbDepartment);
            Controls.Add(label3);
            Controls.Add(btnSelect);
            Controls.Add(txtManager);
            Controls.Add(label2);
            Controls.Add(txtName);
            Controls.Add(label1);
            Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormUser";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "User";
            Load += FormUser_Load;
            ResumeLayout(false);
            PerformLayout();
        }


        #endregion

        private IContainer components;
        private Label label1;
        private TextBox txtName;
        private Label label2;
        private TextBox txtManager;
        private Button btnSelect;
        private Label label3;
        private ComboBox cmbDepartment;
        private Label label4;
        private TextBox txtPassword;
        private CheckBox chkAdmin;
        private CheckBox chkEnabled;
        /// <summary>
        /// Starts disabled and carries DialogResult.OK, so a click runs btnOK_Click and then closes
        /// the dialog with OK. It is also the AcceptButton, so pressing Enter triggers it.
        /// </summary>
        private Button btnOK;
        private Button btnCancel;
        private Button btnRemove;
        private Button btnDepartmentRefresh;
        private TextBox txtUserId;
        private Label label5;
        private Label label6;
        private DateTimePicker dtpStartDate;
        /// <summary>
        /// ShowCheckBox is on, and the Checked state of this picker is what separates a real
        /// termination date from none.
        /// </summary>
        private DateTimePicker dtpTerminationDate;
        private Label label7;
        private Label label8;


        #endregion
    }
}
