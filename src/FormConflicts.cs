/*
 * A dialog that lists sync items that could not be processed in a read-only grid and offers to
 * delete them. The caller builds it with the main form, assigns Data, and shows it. CellFormatting
 * turns raw TaskType and Start values into readable text. Clear deletes every file in the
 * unprocessable folder and closes the dialog, sending any error to the main form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static Shared.Constants;
using static Shared.Support;

namespace AgileTimeTrackingCore
{
    public class FormConflicts : Form
    {
        /// <summary>
        /// Only the FormMain constructor sets this, and Clear's error path needs it.
        /// </summary>
        private FormMain? formMain;

        private IContainer? components = null;
        private Label label1;
        private DataGridView dgConflicts;
        private Button btnClear;
        private Button btnClose;
        private DataGridViewTextBoxColumn Id;
        private DataGridViewTextBoxColumn colTaskType;
        private DataGridViewTextBoxColumn colStart;
        private DataGridViewTextBoxColumn colMemo;

        public FormConflicts()
        {
            InitializeComponent();
        }

        public FormConflicts(FormMain formMain) : this()
        {
            this.formMain = formMain;

            // Without this the grid would add a column for every bound property. Only the four
            // designer columns appear, each filled through its DataPropertyName.
            dgConflicts.AutoGenerateColumns = false;
        }

        public object Data
        {
            get
            {
                return dgConflicts.DataSource;
            }
            set
            {
                dgConflicts.DataSource = value;
            }
        }

        private void FormConflicts_Load(object sender, EventArgs e)
        {
            dgConflicts.DataSource = Data;
        }

        private void dgConflicts_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                // If the delete throws, Close is skipped, so the dialog stays open and the error
                // is shown.
                Shared.Support.DeleteFiles(SharedCode.GetUnprocessablePath(), "*.*");
                this.Close();
            }
            catch (Exception ex)
            {
                formMain!.ShowError(ex.Message);
            }
        }

        private void dgConflicts_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
        {
            // The header row arrives with a RowIndex of -1 and has no bound item.
            if (e.RowIndex < 0)
            {
                return;
            }

            var row = dgConflicts.Rows[e.RowIndex];
            // Members are resolved at runtime, so each bound item must expose TaskType and Start,
            // and Start must offer ToLocalTime with DateTime and Date.
            dynamic task = row.DataBoundItem;

            var columnName = dgConflicts.Columns[e.ColumnIndex].Name;

            switch(columnName)
            {
                case "colTaskType":
                    // A type id with no match in ListOfAllTasks shows as empty text.
                    e.Value = ListOfAllTasks.FirstOrDefault(x => x.Id == task.TaskType)?.ToString() ?? "";
                    break;
                case "colStart":
                    // Leave types show the date only, except type 50, which keeps the full date
                    // and time like other tasks.
                    if (Shared.Support.IsLeave(task.TaskType))
                    {
                        if (task.TaskType == 50)
                        {
                            e.Value = task.Start.ToLocalTime().DateTime.ToString();
                        }
                        else
                        {
                            e.Value = task.Start.ToLocalTime().Date.ToShortDateString();
                        }
                    }
                    else
                    {
                        e.Value = task.Start.ToLocalTime().DateTime.ToString();
                    }
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnClose has no Click handler; it works only as the form's CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            dgConflicts = new DataGridView();
            label1 = new Label();
            btnClear = new Button();
            btnClose = new Button();
            Id = new DataGridViewTextBoxColumn();
            colTaskType = new DataGridViewTextBoxColumn();
            colStart = new DataGridViewTextBoxColumn();
            colMemo = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)dgConflicts).BeginInit();
            SuspendLayout();
            // 
            // dgConflicts
            // 
            dgConflicts.AllowUserToAddRows = false;
            dgConflicts.AllowUserToDeleteRows = false;
            dgConflicts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgConflicts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgConflicts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgConflicts.Columns.AddRange(new DataGridViewColumn[] { Id, colTaskType, colStart, colMemo });
            dgConflicts.Location = new Point(12, 51);
            dgConflicts.Name = "dgConflicts";
            dgConflicts.ReadOnly = true;
            dgConflicts.RowHeadersWidth = 51;
            dgConflicts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgConflicts.Size = new Size(1052, 346);
            dgConflicts.TabIndex = 1;
            dgConflicts.CellContentClick += dgConflicts_CellContentClick;
            dgConflicts.CellFormatting += dgConflicts_CellFormatting;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 12);
            label1.Name = "label1";
            label1.Size = new Size(610, 21);
            label1.TabIndex = 0;
            label1.Text = "The followng items coudn't be synced, please consult your system administrator:";
            // 
            // btnClear
            // 
            btnClear.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClear.Location = new Point(828, 415);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(115, 35);
            btnClear.TabIndex = 2;
            btnClear.Text = "Cl&ear";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += btnClear_Click;
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.Location = new Point(949, 415);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(115, 35);
            btnClose.TabIndex = 3;
            btnClose.Text = "&Close";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // Id
            // 
            Id.DataPropertyName = "TaskGuid";
            Id.FillWeight = 125F;
            Id.HeaderText = "Id";
            Id.MinimumWidth = 6;
            Id.Name = "Id";
            Id.ReadOnly = true;
            // 
            // colTaskType
            // 
            colTaskType.DataPropertyName = "TaskType";
            colTaskType.FillWeight = 75F;
            colTaskType.HeaderText = "Type";
            colTaskType.MinimumWidth = 6;
            colTaskType.Name = "colTaskType";
            colTaskType.ReadOnly = true;
            // 
            // colStart
            // 
            colStart.DataPropertyName = "Start";
            colStart.HeaderText = "Start";
            colStart.MinimumWidth = 6;
            colStart.Name = "colStart";
            colStart.ReadOnly = true;
            // 
            // colMemo
            // 
            colMemo.DataPropertyName = "Memo";
            colMemo.FillWeight = 200F;
            colMemo.HeaderText = "Memo";
            colMemo.MinimumWidth = 6;
            colMemo.Name = "colMemo";
            colMemo.ReadOnly = true;
            // 
            // FormConflicts
            // 
            AutoScaleDimensions = new SizeF(9F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnClose;
            ClientSize = new Size(1076, 472);
            Controls.Add(btnClose);
            Controls.Add(btnClear);
            Controls.Add(dgConflicts);
            Controls.Add(label1);
            Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "FormConflicts";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Sync Conflicts";
            Load += FormConflicts_Load;
            ((ISupportInitialize)dgConflicts).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
