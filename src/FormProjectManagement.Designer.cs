using System.Drawing;
using System.Windows.Forms;

namespace AgileTimeTrackingCore
{
    partial class FormProjectManagement
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            components = new System.ComponentModel.Container();
            chkEnabled = new CheckBox();
            btnDeleteProject = new Button();
            btnEditProject = new Button();
            btnAddProject = new Button();
            btnCancel = new Button();
            label2 = new Label();
            lstProject = new ListBox();
            toolTip1 = new ToolTip(components);
            SuspendLayout();
            // 
            // chkEnabled
            // 
            chkEnabled.AutoSize = true;
            chkEnabled.Checked = true;
            chkEnabled.CheckState = CheckState.Checked;
            chkEnabled.Location = new Point(168, 17);
            chkEnabled.Name = "chkEnabled";
            chkEnabled.Size = new Size(133, 27);
            chkEnabled.TabIndex = 0;
            chkEnabled.Text = "Enabled Only";
            chkEnabled.UseVisualStyleBackColor = true;
            chkEnabled.CheckedChanged += chkEnabled_CheckedChanged;
            // 
            // btnDeleteProject
            // 
            btnDeleteProject.Enabled = false;
            btnDeleteProject.Image = Properties.Resources.delete;
            btnDeleteProject.Location = new Point(418, 14);
            btnDeleteProject.Name = "btnDeleteProject";
            btnDeleteProject.Size = new Size(45, 36);
            btnDeleteProject.TabIndex = 3;
            toolTip1.SetToolTip(btnDeleteProject, "Delete");
            btnDeleteProject.UseVisualStyleBackColor = true;
            btnDeleteProject.Click += btnDeleteProject_Click;
            // 
            // btnEditProject
            // 
            btnEditProject.Enabled = false;
            btnEditProject.Image = Properties.Resources.edit;
            btnEditProject.Location = new Point(368, 14);
            btnEditProject.Name = "btnEditProject";
            btnEditProject.Size = new Size(45, 36);
            btnEditProject.TabIndex = 2;
            toolTip1.SetToolTip(btnEditProject, "Edit");
            btnEditProject.UseVisualStyleBackColor = true;
            btnEditProject.Click += btnEditProject_Click;
            // 
            // btnAddProject
            // 
            btnAddProject.Image = Properties.Resources.add;
            btnAddProject.Location = new Point(320, 14);
            btnAddProject.Name = "btnAddProject";
            btnAddProject.Size = new Size(45, 36);
            btnAddProject.TabIndex = 1;
            toolTip1.SetToolTip(btnAddProject, "Add");
            btnAddProject.UseVisualStyleBackColor = true;
            btnAddProject.Click += btnAddProject_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(345, 380);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(115, 35);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "&Close";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(14, 18);
            label2.Name = "label2";
            label2.Size = new Size(70, 23);
            label2.TabIndex = 11;
            label2.Text = "Projects";
            // 
            // lstProject
            // 
            lstProject.FormattingEnabled = true;
            lstProject.ItemHeight = 23;
            lstProject.Location = new Point(14, 58);
            lstProject.Name = "lstProject";
            lstProject.Size = new Size(446, 280);
            lstProject.TabIndex = 4;
            lstProject.SelectedIndexChanged += lstProject_SelectedIndexChanged;
            lstProject.DoubleClick += lstProject_DoubleClick;
            // 
            // FormProjectManagement
            // 
            AutoScaleDimensions = new SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = btnCancel;
            ClientSize = new Size(482, 437);
            Controls.Add(chkEnabled);
            Controls.Add(btnDeleteProject);
            Controls.Add(btnEditProject);
            Controls.Add(btnAddProject);
            Controls.Add(btnCancel);
            Controls.Add(label2);
            Controls.Add(lstProject);
            Font = new Font("Segoe UI", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormProjectManagement";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Projects";
            FormClosed += FormProjectManagement_FormClosed;
            Load += FormProjectManagement_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.CheckBox chkEnabled;
        private System.Windows.Forms.Button btnDeleteProject;
        private System.Windows.Forms.Button btnEditProject;
        private System.Windows.Forms.Button btnAddProject;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox lstProject;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
