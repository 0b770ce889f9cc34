namespace AgileTimeTrackingCore
{
    partial class FormScreenViewer
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.ListBox lstScreens;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// View starts disabled until a screenshot is selected; Exit is the CancelButton, so Escape
        /// closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            lstScreens = new ListBox();
            btnCancel = new Button();
            btnOK = new Button();
            SuspendLayout();
            // 
            // lstScreens
            // 
            lstScreens.FormattingEnabled = true;
            lstScreens.ItemHeight = 21;
            lstScreens.Location = new System.Drawing.Point(13, 13);
            lstScreens.Margin = new Padding(4);
            lstScreens.Name = "lstScreens";
            lstScreens.Size = new System.Drawing.Size(269, 235);
            lstScreens.TabIndex = 0;
            lstScreens.SelectedIndexChanged += lstScreens_SelectedIndexChanged;
            lstScreens.MouseDoubleClick += lstScreens_MouseDoubleClick;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(151, 277);
            btnCancel.Margin = new Padding(4);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(131, 35);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "&Exit";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.Enabled = false;
            btnOK.Location = new System.Drawing.Point(12, 277);
            btnOK.Margin = new Padding(4);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(131, 35);
            btnOK.TabIndex = 1;
            btnOK.Text = "&View";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // FormScreenViewer
            // 
            AutoScaleDimensions = new SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(296, 328);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(lstScreens);
            Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormScreenViewer";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Viewer";
            Load += FormScreenViewer_Load;
            ResumeLayout(false);
        }
    }
}
