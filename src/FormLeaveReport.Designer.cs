namespace AgileTimeTrackingCore
{
    partial class FormLeaveReport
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgReport = new System.Windows.Forms.DataGridView();
            this.colRowID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTask = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStart = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFinish = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMemo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colApprovedBy = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnApproveAll = new System.Windows.Forms.ToolStripButton();
            this.btnRejectAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgReport)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgReport
            // 
            this.dgReport.AllowUserToAddRows = false;
            this.dgReport.AllowUserToDeleteRows = false;
            this.dgReport.AllowUserToOrderColumns = true;
            this.dgReport.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.dgReport.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgReport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgReport.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgReport.BackgroundColor = System.Drawing.Color.White;
            this.dgReport.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgReport.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colRowID,
            this.colName,
            this.colTask,
            this.colStart,
            this.colFinish,
            this.colMemo,
            this.colStatus,
            this.colApprovedBy});
            this.dgReport.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgReport.Location = new System.Drawing.Point(0, 34);
            this.dgReport.MultiSelect = false;
            this.dgReport.Name = "dgReport";
            this.dgReport.ReadOnly = true;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 10.2F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgReport.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgReport.RowHeadersWidth = 51;
            this.dgReport.RowTemplate.Height = 26;
            this.dgReport.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgReport.Size = new System.Drawing.Size(1346, 588);
            this.dgReport.TabIndex = 2;
            this.dgReport.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgReport_CellContentClick);
            this.dgReport.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgReport_CellFormatting);
            // 
            // colRowID
            // 
            this.colRowID.DataPropertyName = "Id";
            this.colRowID.HeaderText = "Row Id";
            this.colRowID.MinimumWidth = 6;
            this.colRowID.Name = "colRowID";
            this.colRowID.ReadOnly = true;
            // 
            // colName
            // 
            this.colName.DataPropertyName = "Name";
            this.colName.FillWeight = 200F;
            this.colName.HeaderText = "Name";
            this.colName.MinimumWidth = 6;
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Visible = false;
            // 
            // colTask
            // 
            this.colTask.DataPropertyName = "TaskType";
            this.colTask.FillWeight = 200F;
            this.colTask.HeaderText = "Task";
            this.colTask.MinimumWidth = 6;
            this.colTask.Name = "colTask";
            this.colTask.ReadOnly = true;
            // 
            // colStart
            // 
            this.colStart.DataPropertyName = "Start";
            this.colStart.FillWeight = 200F;
            this.colStart.HeaderText = "Start";
            this.colStart.MinimumWidth = 6;
            this.colStart.Name = "colStart";
            this.colStart.ReadOnly = true;
            // 
            // colFinish
            // 
            this.colFinish.DataPropertyName = "Finish";
            this.colFinish.FillWeight = 200F;
            this.colFinish.HeaderText = "Finish";
            this.colFinish.MinimumWidth = 6;
            this.colFinish.Name = "colFinish";
            this.colFinish.ReadOnly = true;
            // 
            // colMemo
            // 
            this.colMemo.DataPropertyName = "Memo";
            this.colMemo.FillWeight = 300F;
            this.colMemo.HeaderText = "Memo";
            this.colMemo.MinimumWidth = 6;
            this.colMemo.Name = "colMemo";
            this.colMemo.ReadOnly = true;
            // 
            // colStatus
            // 
            this.colStatus.DataPropertyName = "Status";
            this.colStatus.FillWeight = 150F;
            this.colStatus.HeaderText = "Status";
            this.colStatus.MinimumWidth = 6;
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            // 
            // colApprovedBy
            // 
            this.colApprovedBy.DataPropertyName = "ApprovedBy";
            this.colApprovedBy.FillWeight = 200F;
            this.colApprovedBy.HeaderText = "Approved By";
            this.colApprovedBy.MinimumWidth = 6;
            this.colApprovedBy.Name = "colApprovedBy";
            this.colApprovedBy.ReadOnly = true;
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnApproveAll,
            this.btnRejectAll,
            this.toolStripSeparator1,
            this.tsbPrint});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1346, 31);
            this.toolStrip1.TabIndex = 3;
            // 
            // btnApproveAll
            // 
            this.btnApproveAll.Enabled = false;
            this.btnApproveAll.Image = global::AgileTimeTrackingCore.Properties.Resources.acc;
            this.btnApproveAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnApproveAll.Name = "btnApproveAll";
            this.btnApproveAll.Size = new System.Drawing.Size(116, 28);
            this.btnApproveAll.Text = "Approve All";
            this.btnApproveAll.Click += new System.EventHandler(this.btnApproveAll_Click);
            // 
            // btnRejectAll
            // 
            this.btnRejectAll.Enabled = false;
            this.btnRejectAll.Image = global::AgileTimeTrackingCore.Properties.Resources.rej;
            this.btnRejectAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRejectAll.Name = "btnRejectAll";
            this.btnRejectAll.Size = new System.Drawing.Size(100, 28);
            this.btnRejectAll.Text = "Reject All";
            this.btnRejectAll.Click += new System.EventHandler(this.btnRejectAll_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // tsbPrint
            // 
            this.tsbPrint.Image = global::AgileTimeTrackingCore.Properties.Resources.print;
            this.tsbPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPrint.Name = "tsbPrint";
            this.tsbPrint.Size = new System.Drawing.Size(67, 28);
            this.tsbPrint.Text = "Print";
            this.tsbPrint.Click += new System.EventHandler(this.tsbPrint_Click);
            // 
            // FormLeaveReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1346, 615);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.dgReport);
            this.Font = new System.Drawing.Font("Tahoma", 10.2F);
            this.Name = "FormLeaveReport";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Leave Requests Report";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.FormLeaveReport_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgReport)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView dgReport;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnApproveAll;
        private System.Windows.Forms.ToolStripButton btnRejectAll;
        private System.Windows.Forms.ToolStripButton tsbPrint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRowID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTask;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStart;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFinish;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMemo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn colApprovedBy;
    }
}
