namespace AgileTimeTrackingCore;

partial class FormSkillManagement
{
    private System.ComponentModel.IContainer components;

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
        components = new System.ComponentModel.Container();
        btnDeleteSkill = new Button();
        btnEditSkill = new Button();
        btnAddSkill = new Button();
        btnCancel = new Button();
        lstPlans = new ListBox();
        toolTip1 = new ToolTip(components);
        chkDev = new CheckBox();
        chkTransfer = new CheckBox();
        SuspendLayout();
        // 
        // btnDeleteSkill
        // 
        btnDeleteSkill.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnDeleteSkill.Enabled = false;
        btnDeleteSkill.Image = Properties.Resources.delete;
        btnDeleteSkill.Location = new Point(649, 12);
        btnDeleteSkill.Name = "btnDeleteSkill";
        btnDeleteSkill.Size = new Size(51, 38);
        btnDeleteSkill.TabIndex = 15;
        toolTip1.SetToolTip(btnDeleteSkill, "Delete");
        btnDeleteSkill.UseVisualStyleBackColor = true;
        btnDeleteSkill.Click += btnDeleteSkill_Click;
        // 
        // btnEditSkill
        // 
        btnEditSkill.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnEditSkill.Enabled = false;
        btnEditSkill.Image = Properties.Resources.edit;
        btnEditSkill.Location = new Point(593, 12);
        btnEditSkill.Name = "btnEditSkill";
        btnEditSkill.Size = new Size(51, 38);
        btnEditSkill.TabIndex = 14;
        toolTip1.SetToolTip(btnEditSkill, "Edit");
        btnEditSkill.UseVisualStyleBackColor = true;
        btnEditSkill.Click += btnEditSkill_Click;
        // 
        // btnAddSkill
        // 
        btnAddSkill.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnAddSkill.Image = Properties.Resources.add;
        btnAddSkill.Location = new Point(539, 12);
        btnAddSkill.Name = "btnAddSkill";
        btnAddSkill.Size = new Size(51, 38);
        btnAddSkill.TabIndex = 13;
        toolTip1.SetToolTip(btnAddSkill, "Add");
        btnAddSkill.UseVisualStyleBackColor = true;
        btnAddSkill.Click += btnAddSkill_Click;
        // 
        // btnCancel
        // 
        btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnCancel.DialogResult = DialogResult.Cancel;
        btnCancel.Location = new Point(574, 357);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new Size(129, 37);
        btnCancel.TabIndex = 17;
        btnCancel.Text = "&Close";
        btnCancel.UseVisualStyleBackColor = true;
        // 
        // lstPlans
        // 
        lstPlans.FormattingEnabled = true;
        lstPlans.ItemHeight = 21;
        lstPlans.Location = new Point(14, 62);
        lstPlans.Name = "lstPlans";
        lstPlans.Size = new Size(686, 277);
        lstPlans.TabIndex = 16;
        lstPlans.SelectedIndexChanged += lstPlans_SelectedIndexChanged;
        lstPlans.DoubleClick += lstPlans_DoubleClick;
        // 
        // chkDev
        // 
        chkDev.AutoSize = true;
        chkDev.Checked = true;
        chkDev.CheckState = CheckState.Checked;
        chkDev.Location = new Point(14, 20);
        chkDev.Name = "chkDev";
        chkDev.Size = new Size(208, 25);
        chkDev.TabIndex = 19;
        chkDev.Text = "Skill Development Plans";
        chkDev.UseVisualStyleBackColor = true;
        chkDev.CheckedChanged += chkDev_CheckedChanged;
        // 
        // chkTransfer
        // 
        chkTransfer.AutoSize = true;
        chkTransfer.Checked = true;
        chkTransfer.CheckState = CheckState.Checked;
        chkTransfer.Location = new Point(246, 20);
        chkTransfer.Name = "chkTransfer";
        chkTransfer.Size = new Size(172, 25);
        chkTransfer.TabIndex = 20;
        chkTransfer.Text = "Skill Transfer Plans";
        chkTransfer.UseVisualStyleBackColor = true;
        chkTransfer.CheckedChanged += chkDev_CheckedChanged;
        // 
        // FormSkillManagement
        // 
        AutoScaleDimensions = new SizeF(9F, 21F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = btnCancel;
        ClientSize = new Size(719, 412);
        Controls.Add(chkTransfer);
        Controls.Add(chkDev);
        Controls.Add(btnDeleteSkill);
        Controls.Add(btnEditSkill);
        Controls.Add(btnAddSkill);
        Controls.Add(btnCancel);
        Controls.Add(lstPlans);
        Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "FormSkillManagement";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Text = "Skill Management";
        Load += FormSkillManagement_Load;
        ResumeLayout(false);
        PerformLayout();
    }

    private Button btnDeleteSkill;
    private ToolTip toolTip1;
    private Button btnEditSkill;
    private Button btnAddSkill;
    private Button btnCancel;
    private ListBox lstPlans;
    private CheckBox chkDev;
    private CheckBox chkTransfer;
}
