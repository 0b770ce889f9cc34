/*
 * A modal dialog that either collects a new public holiday's start, finish and name, or shows an
 * existing one read-only. Setting Holiday to a non-null value before showing switches it to
 * viewing: OK is hidden and the inputs are disabled. Otherwise DataChanged enables OK only for a
 * valid entry that starts in Year. On OK, btnSubmit_Click fills a PublicHoliday that the caller
 * reads back from Holiday.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Shared;

namespace AgileTimeTrackingCore
{
    // --------------------------------------------------------------------------

    public class FormHoliday : Form
    {
        private PublicHoliday holiday;
        private FormMain formMain;
        /// <summary>
        /// Keeps DataChanged from running again while a run is still in progress.
        /// </summary>
        private bool inDataChanged;
        /// <summary>
        /// Set while FormHoliday_Load fills the fields so that DataChanged ignores the change
        /// events this raises.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Set after the first Load so that a form shown more than once keeps its current fields
        /// instead of refilling them.
        /// </summary>
        private bool loaded;

        private IContainer components;
        private Button btnCancel;
        private Label lblMemo;
        private Button btnSubmit;
        private DateTimePicker dtpFinish;
        private Label label4;
        private DateTimePicker dtpStart;
        private Label label2;
        private TextBox txtMemo;

        /// <summary>
        /// The only year a new holiday may start in. It stays 0 until the caller sets it, and while
        /// it is 0, OK stays disabled.
        /// </summary>
        public int Year { get; set; }

        public PublicHoliday Holiday
        {
            get => holiday;
            set
            {
                holiday = value;
                // A null value changes no control, so controls disabled by an earlier non-null
                // value stay disabled.
                if (holiday != null)
                {
                    btnSubmit.Visible = false;
                    dtpFinish.Enabled = false;
                    dtpStart.Enabled = false;
                    txtMemo.Enabled = false;
                }
            }
        }

        // --------------------------------------------------------------------------

        public FormHoliday()
        {
            InitializeComponent();
        }

        public FormHoliday(FormMain form) : this()
        {
            formMain = form;

            // The pickers start at the current time, and zeroing the time keeps saved values at
            // midnight. Setting dtpStart also runs dtpStart_ValueChanged, which overwrites
            // dtpFinish before the next line zeroes that too.
            dtpStart.Value = new DateTime(dtpStart.Value.Year, dtpStart.Value.Month, dtpStart.Value.Day, 0, 0, 0);
            dtpFinish.Value = new DateTime(dtpFinish.Value.Year, dtpFinish.Value.Month, dtpFinish.Value.Day, 0, 0, 0);
        }

        // --------------------------------------------------------------------------

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // With no Holiday set, a new object is created here, and the caller reads it back
            // through Holiday once ShowDialog returns OK.
            if (holiday == null)
            {
                holiday = new PublicHoliday();
            }

            holiday.Start = dtpStart.Value;
            holiday.Finish = dtpFinish.Value;
            holiday.Memo = txtMemo.Text.Trim();
        }

        private void DataChanged(object sender, EventArgs e)
        {
            // An existing holiday is view-only, so OK is never enabled for it.
            if (holiday != null)
                return;
            if (loading)
                return;
            if (inDataChanged)
                return;

            try
            {
                inDataChanged = true;

                // Example: with Year 2025, start and finish both on 1 May 2025 and the name
                // "Labour Day", OK is enabled. A finish before the start, a blank or all-space
                // name, or a start in 2026 disables it.
                btnSubmit.Enabled = dtpFinish.Value >= dtpStart.Value
                    && txtMemo.Text.Trim() != ""
                    && dtpStart.Value.Year == Year;

                if (Holiday != null)
                {
                    btnSubmit.Enabled = btnSubmit.Enabled
                        && (Holiday.Start != dtpStart.Value
                        || Holiday.Finish != dtpFinish.Value
                        || Holiday.Memo != txtMemo.Text.Trim());
                }
            }
            finally
            {
                inDataChanged = false;
            }
        }

        // --------------------------------------------------------------------------

        private void FormHoliday_Load(object sender, EventArgs e)
        {
            try
            {
                if (loaded)
                    return;

                loading = true;

                if (holiday != null)
                {
                    // Start goes first, since its change copies it into Finish.
                    dtpStart.Value = holiday.Start.DateTime;
                    dtpFinish.Value = holiday.Finish.DateTime;
                    txtMemo.Text = holiday.Memo;
                }

                loaded = true;
            }
            finally
            {
                loading = false;
            }
        }

        // --------------------------------------------------------------------------

        private void dtpStart_ValueChanged(object sender, EventArgs e)
        {
            // Each change of the start date resets the finish to the same day, so a range is made
            // by picking the start first and then moving the finish. DataChanged ignores its
            // arguments, so nulls are passed.
            dtpFinish.Value = dtpStart.Value;
            DataChanged(null, null);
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
            btnCancel = new Button();
            lblMemo = new Label();
            btnSubmit = new Button();
            dtpFinish = new DateTimePicker();
            label4 = new Label();
            dtpStart = new DateTimePicker();
            label2 = new Label();
            txtMemo = new TextBox();
            SuspendLayout();

            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(441, 209);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(106, 35);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;

            lblMemo.AutoSize = true;
            lblMemo.BackColor = SystemColors.Control;
            lblMemo.Location = new Point(34, 141);
            lblMemo.Name = "lblMemo";
            lblMemo.Size = new Size(68, 23);
            lblMemo.TabIndex = 55;
            lblMemo.Text = "Name *";

            btnSubmit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSubmit.DialogResult = DialogResult.OK;
            btnSubmit.Enabled = false;
            btnSubmit.Location = new Point(329, 209);
            btnSubmit.Name = "btnSubmit";
            btnSubmit.Size = new Size(106, 35);
            btnSubmit.TabIndex = 3;
            btnSubmit.Text = "&OK";
            btnSubmit.UseVisualStyleBackColor = true;
            btnSubmit.Click += new EventHandler(btnSubmit_Click);

            dtpFinish.CustomFormat = "ddddd, MMMM dd, yyyy";
            dtpFinish.Format = DateTimePickerFormat.Custom;
            dtpFinish.Location = new Point(142, 89);
            dtpFinish.Name = "dtpFinish";
            dtpFinish.Size = new Size(407, 30);
            dtpFinish.TabIndex = 1;
            dtpFinish.ValueChanged += new EventHandler(DataChanged);

            label4.AutoSize = true;
            label4.BackColor = SystemColors.Control;
            label4.Location = new Point(34, 89);
            label4.Name = "label4";
            label4.Size = new Size(65, 23);
            label4.TabIndex = 54;
            label4.Text = "Finish *";

            dtpStart.CustomFormat = "ddddd, MMMM dd, yyyy";
            dtpStart.Format = DateTimePickerFormat.Custom;
            dtpStart.Location = new Point(143, 38);
            dtpStart.Name = "dtpStart";
            dtpStart.Size = new Size(406, 30);
            dtpStart.TabIndex = 0;
            dtpStart.ValueChanged += new EventHandler(dtpStart_ValueChanged);

            label2.AutoSize = true;
            label2.BackColor = SystemColors.Control;
            label2.Location = new Point(34, 39);
            label2.Name = "label2";
            label2.Size = new Size(57, 23);
            label2.TabIndex = 53;
            label2.Text = "Start *";

            txtMemo.Location = new Point(140, 141);
            txtMemo.MaxLength = 255;
            txtMemo.Name = "txtMemo";
            txtMemo.Size = new Size(408, 30);
            txtMemo.TabIndex = 2;
            txtMemo.TextChanged += new EventHandler(DataChanged);

            AcceptButton = btnSubmit;
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(607, 279);
            Controls.Add(btnCancel);
            Controls.Add(lblMemo);
            Controls.Add(btnSubmit);
            Controls.Add(dtpFinish);
            Controls.Add(label4);
            Controls.Add(dtpStart);
            Controls.Add(label2);
            Controls.Add(txtMemo);
            Font = new Font("Segoe UI", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormHoliday";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Holiday";
            Load += new EventHandler(FormHoliday_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
