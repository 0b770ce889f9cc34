/*
 * Modal dialog for choosing a year to copy holidays to. OK and Cancel close it through their
 * DialogResult values, and the caller then reads nudTargetYear.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AgileTimeTrackingCore
{
    public class FormCopyToYear : Form
    {
        private IContainer components = null;
        private Label label1;
        private Button btnCancel;
        private Button btnOK;
        /// <summary>
        /// Public so the caller can read the chosen year, which stays within the Minimum and
        /// Maximum set below.
        /// </summary>
        public NumericUpDown nudTargetYear;

        public FormCopyToYear()
        {
            InitializeComponent();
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
            label1 = new Label();
            nudTargetYear = new NumericUpDown();
            btnCancel = new Button();
            btnOK = new Button();
            ((ISupportInitialize)nudTargetYear).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(21, 30);
            label1.Name = "label1";
            label1.Size = new Size(172, 21);
            label1.TabIndex = 0;
            label1.Text = "Copy Holidays to Year";
            // 
            // nudTargetYear
            // 
            nudTargetYear.Location = new Point(216, 28);
            nudTargetYear.Maximum = new decimal(new int[] { 2100, 0, 0, 0 });
            nudTargetYear.Minimum = new decimal(new int[] { 2025, 0, 0, 0 });
            nudTargetYear.Name = "nudTargetYear";
            nudTargetYear.Size = new Size(121, 28);
            nudTargetYear.TabIndex = 0;
            nudTargetYear.Value = new decimal(new int[] { 2025, 0, 0, 0 });
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(245, 80);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(94, 35);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(145, 80);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(94, 35);
            btnOK.TabIndex = 1;
            btnOK.Text = "&OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // FormCopyToYear
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(9F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(378, 131);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(nudTargetYear);
            Controls.Add(label1);
            Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormCopyToYear";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Copy";
            ((ISupportInitialize)nudTargetYear).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
