/*
 * Dialog for entering or editing a department name. OK stays disabled until the trimmed text is
 * non-empty and differs from the value last given through DepName.
 */
using Shared;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AgileTimeTrackingCore
{
    public class FormDepartment : Form
    {
        private IContainer components = null;
        private string oldValue = "";
        private Button btnCancel;
        private Button btnSubmit;
        private Label label1;
        public TextBox txtName;

        public FormDepartment()
        {
            InitializeComponent();
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            btnSubmit.Enabled = (txtName.Text.Trim().Length > 0 && txtName.Text.Trim() != oldValue);
        }
        public string DepName
        {
            get { return txtName.Text.Trim(); }
            // oldValue is stored before Text is assigned, so the TextChanged handler that the
            // assignment fires already compares against the new starting value.
            set
            {
                oldValue = value;
                txtName.Text = value;
                btnSubmit.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            btnCancel = new Button();
            btnSubmit = new Button();
            label1 = new Label();
            txtName = new TextBox();
            SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(421, 92);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(94, 35);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSubmit
            // 
            btnSubmit.DialogResult = DialogResult.OK;
            btnSubmit.Enabled = false;
            btnSubmit.Location = new Point(321, 92);
            btnSubmit.Name = "btnSubmit";
            btnSubmit.Size = new Size(94, 35);
            btnSubmit.TabIndex = 1;
            btnSubmit.Text = "&OK";
            btnSubmit.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(19, 35);
            label1.Name = "label1";
            label1.Size = new Size(67, 21);
            label1.TabIndex = 43;
            label1.Text = "Name *";
            // 
            // txtName
            // 
            txtName.Location = new Point(93, 32);
            txtName.MaxLength = 100;
            txtName.Name = "txtName";
            txtName.Size = new Size(421, 28);
            txtName.TabIndex = 0;
            txtName.TextChanged += txtName_TextChanged;
            // 
            // FormDepartment
            // 
            AcceptButton = btnSubmit;
            AutoScaleDimensions = new SizeF(9F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(543, 146);
            Controls.Add(txtName);
            Controls.Add(label1);
            Controls.Add(btnCancel);
            Controls.Add(btnSubmit);
            Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormDepartment";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Department";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
