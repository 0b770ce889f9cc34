namespace AgileTimeTrackingCore
{
    partial class FormReportTime
    {
        private System.Windows.Forms.Button btnSubjectRefresh;
        private System.Windows.Forms.ComboBox cmbSubject;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.Button btnProjectRefresh;
        private System.Windows.Forms.TextBox txtMemo;
        private System.Windows.Forms.ComboBox cmbTask;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbProject;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker dtpStart;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DateTimePicker dtpFinish;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblMemo;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }        

        private void InitializeComponent()
        {
            btnSubjectRefresh = new Button();
            cmbSubject = new ComboBox();
            lblSubject = new Label();
            btnProjectRefresh = new Button();
            txtMemo = new TextBox();         
            cmbTask = new ComboBox();            
            label3 = new Label();
            cmbProject = new ComboBox();
            label1 = new Label();            
            label2 = new Label();            
            dtpStart = new DateTimePicker();
            label4 = new Label();
            dtpFinish = new DateTimePicker();
            btnSubmit = new Button();
            label5 = new Label();
            lblMemo = new Label();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // btnSubjectRefresh
            // 
            btnSubjectRefresh.BackColor = Color.Transparent;
            btnSubjectRefresh.FlatAppearance.BorderSize = 0;
            btnSubjectRefresh.FlatStyle = FlatStyle.Flat;
            btnSubjectRefresh.Image = Properties.Resources.refresh;
            btnSubjectRefresh.Location = new Point(443, 213);
            btnSubjectRefresh.Name = "btnSubjectRefresh";
            btnSubjectRefresh.Size = new Size(25, 26);
            btnSubjectRefresh.TabIndex = 6;
            btnSubjectRefresh.UseVisualStyleBackColor = false;
            btnSubjectRefresh.Visible = false;
            btnSubjectRefresh.Click += btnSubjectRefresh_Click;
            // 
            // cmbSubject
            // 
            cmbSubject.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSubject.FormattingEnabled = true;
            cmbSubject.Location = new Point(133, 210);
            cmbSubject.Name = "cmbSubject";
            cmbSubject.Size = new Size(304, 29);
            cmbSubject.TabIndex = 5;
            cmbSubject.Visible = false;
            cmbSubject.SelectedIndexChanged += cmbSubject_SelectedIndexChanged;
            // 
            // lblSubject
            // 
            lblSubject.AutoSize = true;
            lblSubject.BackColor = SystemColors.Control;
            lblSubject.Location = new Point(32, 209);
            lblSubject.Name = "lblSubject";
            lblSubject.Size = new Size(65, 21);
            lblSubject.TabIndex = 25;
            lblSubject.Text = "Subject";
            lblSubject.Visible = false;
            // 
            // btnProjectRefresh
            // 
            btnProjectRefresh.BackColor = Color.Transparent;
            btnProjectRefresh.FlatAppearance.BorderSize = 0;
            btnProjectRefresh.FlatStyle = FlatStyle.Flat;
            btnProjectRefresh.Image = Properties.Resources.refresh;
            btnProjectRefresh.Location = new Point(444, 20);
            btnProjectRefresh.Name = "btnProjectRefresh";
            btnProjectRefresh.Size = new Size(25, 26);
            btnProjectRefresh.TabIndex = 1;
            btnProjectRefresh.UseVisualStyleBackColor = false;
            btnProjectRefresh.Click += btnRefresh_ClickAsync;
            // 
            // txtMemo
            // 
            txtMemo.Location = new Point(132, 209);
            txtMemo.MaxLength = 255;
            txtMemo.Multiline = true;
            txtMemo.Name = "txtMemo";
            txtMemo.Size = new Size(408, 61);
            txtMemo.TabIndex = 7;
            txtMemo.Visible = false;
            // 
            // cmbTask
            // 
            cmbTask.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTask.FormattingEnabled = true;
            cmbTask.Location = new Point(133, 65);
            cmbTask.Name = "cmbTask";
            cmbTask.Size = new Size(304, 29);
            cmbTask.TabIndex = 2;
            cmbTask.SelectedIndexChanged += cmbTask_SelectedIndexChanged;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = SystemColors.Control;
            label3.Location = new Point(32, 68);
            label3.Name = "label3";
            label3.Size = new Size(45, 21);
            label3.TabIndex = 21;
            label3.Text = "Task";
            // 
            // cmbProject
            // 
            cmbProject.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbProject.FormattingEnabled = true;
            cmbProject.Location = new Point(133, 20);
            cmbProject.Name = "cmbProject";
            cmbProject.Size = new Size(304, 29);
            cmbProject.TabIndex = 0;
            cmbProject.SelectedIndexChanged += OnSelectedIndexChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = SystemColors.Control;
            label1.Location = new Point(32, 23);
            label1.Name = "label1";
            label1.Size = new Size(62, 21);
            label1.TabIndex = 17;
            label1.Text = "Project";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = SystemColors.Control;
            label2.Location = new Point(32, 117);
            label2.Name = "label2";
            label2.Size = new Size(46, 21);
            label2.TabIndex = 26;
            label2.Text = "Start";
            // 
            // dtpStart
            // 
            dtpStart.CustomFormat = "ddddd, MMMM dd, yyyy hh:mm:ss tt";
            dtpStart.Format = DateTimePickerFormat.Custom;
            dtpStart.Location = new Point(134, 115);
            dtpStart.Name = "dtpStart";
            dtpStart.Size = new Size(406, 28);
            dtpStart.TabIndex = 3;
            dtpStart.ValueChanged += dtpStart_ValueChanged;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.BackColor = SystemColors.Control;
            label4.Location = new Point(32, 162);
            label4.Name = "label4";
            label4.Size = new Size(53, 21);
            label4.TabIndex = 28;
            label4.Text = "Finish";
            // 
            // dtpFinish
            // 
            dtpFinish.CustomFormat = "ddddd, MMMM dd, yyyy hh:mm:ss tt";
            dtpFinish.Format = DateTimePickerFormat.Custom;
            dtpFinish.Location = new Point(133, 162);
            dtpFinish.Name = "dtpFinish";
            dtpFinish.Size = new Size(407, 28);
            dtpFinish.TabIndex = 4;
            dtpFinish.ValueChanged += dtpFinish_ValueChanged;
            // 
            // btnSubmit
            // 
            btnSubmit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSubmit.DialogResult = DialogResult.OK;
            btnSubmit.Enabled = false;
            btnSubmit.Location = new Point(376, 289);
            btnSubmit.Name = "btnSubmit";
            btnSubmit.Size = new Size(106, 32);
            btnSubmit.TabIndex = 8;
            btnSubmit.Text = "&OK";
            btnSubmit.UseVisualStyleBackColor = true;
            btnSubmit.Click += btnSubmit_Click;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9F);
            label5.ForeColor = Color.Maroon;
            label5.Location = new Point(40, 331);
            label5.Name = "label5";
            label5.Size = new Size(486, 20);
            label5.TabIndex = 29;
            label5.Text = "(Manually submitted tasks have to be approved by your direct manager)";
            // 
            // lblMemo
            // 
            lblMemo.AutoSize = true;
            lblMemo.BackColor = SystemColors.Control;
            lblMemo.Location = new Point(32, 209);
            lblMemo.Name = "lblMemo";
            lblMemo.Size = new Size(55, 21);
            lblMemo.TabIndex = 30;
            lblMemo.Text = "Memo";
            lblMemo.Visible = false;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(488, 289);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(106, 32);
            btnCancel.TabIndex = 9;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormReportTime
            // 
            AcceptButton = btnSubmit;
            AutoScaleDimensions = new SizeF(9F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(629, 371);
            Controls.Add(btnCancel);
            Controls.Add(lblMemo);
            Controls.Add(label5);
            Controls.Add(btnSubmit);
            Controls.Add(dtpFinish);
            Controls.Add(label4);
            Controls.Add(dtpStart);
            Controls.Add(label2);
            
            Controls.Add(btnSubjectRefresh);
            Controls.Add(cmbSubject);
            Controls.Add(lblSubject);
            Controls.Add(btnProjectRefresh);
            Controls.Add(txtMemo);
            Controls.Add(cmbTask);
            Controls.Add(label3);
            Controls.Add(cmbProject);
            Controls.Add(label1);            
            Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormReportTime";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Report Task";
            Load += FormReportTime_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
