namespace AgileTimeTrackingCore
{
    partial class FormSettings
    {
        private System.ComponentModel.IContainer components = null;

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
            nudShortLeaveDuration = new NumericUpDown();
            btnSaveCheckInTime = new Button();
            btnCancel = new Button();
            groupBox1 = new GroupBox();
            dtpCheckInTime = new DateTimePicker();
            groupBox2 = new GroupBox();
            chkFri = new CheckBox();
            chkThr = new CheckBox();
            chkWed = new CheckBox();
            chkTue = new CheckBox();
            chkMon = new CheckBox();
            chkSun = new CheckBox();
            chkSat = new CheckBox();
            btnSaveWeekendDays = new Button();
            groupBox3 = new GroupBox();
            label1 = new Label();
            btnSaveShortLeaveDuration = new Button();
            groupBox4 = new GroupBox();
            label6 = new Label();
            nudMinutes = new NumericUpDown();
            label4 = new Label();
            nudHours = new NumericUpDown();
            btnSaveWorkingHours = new Button();
            groupBox5 = new GroupBox();
            rbTimeBoxingDisabled = new RadioButton();
            rbTimeBoxingEnabled = new RadioButton();
            btnSaveTimeBoxing = new Button();
            ((System.ComponentModel.ISupportInitialize)nudShortLeaveDuration).BeginInit();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudMinutes).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudHours).BeginInit();
            groupBox5.SuspendLayout();
            SuspendLayout();
            // 
            // nudShortLeaveDuration
            // 
            nudShortLeaveDuration.Location = new Point(22, 42);
            nudShortLeaveDuration.Maximum = new decimal(new int[] { 86400, 0, 0, 0 });
            nudShortLeaveDuration.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudShortLeaveDuration.Name = "nudShortLeaveDuration";
            nudShortLeaveDuration.Size = new Size(130, 30);
            nudShortLeaveDuration.TabIndex = 10;
            nudShortLeaveDuration.Value = new decimal(new int[] { 1, 0, 0, 0 });
            nudShortLeaveDuration.ValueChanged += nudShortLeaveDuration_ValueChanged;
            // 
            // btnSaveCheckInTime
            // 
            btnSaveCheckInTime.Enabled = false;
            btnSaveCheckInTime.Location = new Point(611, 39);
            btnSaveCheckInTime.Name = "btnSaveCheckInTime";
            btnSaveCheckInTime.Size = new Size(94, 33);
            btnSaveCheckInTime.TabIndex = 1;
            btnSaveCheckInTime.Text = "Save";
            btnSaveCheckInTime.UseVisualStyleBackColor = true;
            btnSaveCheckInTime.Click += btnSaveCheckInTime_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Font = new Font("Tahoma", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnCancel.Location = new Point(637, 609);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(106, 35);
            btnCancel.TabIndex = 18;
            btnCancel.Text = "&Close";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(dtpCheckInTime);
            groupBox1.Controls.Add(btnSaveCheckInTime);
            groupBox1.Location = new Point(12, 13);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(728, 100);
            groupBox1.TabIndex = 23;
            groupBox1.TabStop = false;
            groupBox1.Text = "Check-in Time";
            // 
            // dtpCheckInTime
            // 
            dtpCheckInTime.CustomFormat = "HH:mm";
            dtpCheckInTime.Format = DateTimePickerFormat.Custom;
            dtpCheckInTime.Location = new Point(22, 42);
            dtpCheckInTime.Name = "dtpCheckInTime";
            dtpCheckInTime.ShowUpDown = true;
            dtpCheckInTime.Size = new Size(130, 30);
            dtpCheckInTime.TabIndex = 0;
            dtpCheckInTime.Value = new DateTime(2024, 11, 24, 9, 0, 0, 0);
            dtpCheckInTime.ValueChanged += dtpCheckInTime_ValueChanged;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(chkFri);
            groupBox2.Controls.Add(chkThr);
            groupBox2.Controls.Add(chkWed);
            groupBox2.Controls.Add(chkTue);
            groupBox2.Controls.Add(chkMon);
            groupBox2.Controls.Add(chkSun);
            groupBox2.Controls.Add(chkSat);
            groupBox2.Controls.Add(btnSaveWeekendDays);
            groupBox2.Location = new Point(12, 128);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(728, 100);
            groupBox2.TabIndex = 24;
            groupBox2.TabStop = false;
            groupBox2.Text = "Weekend Days";
            // 
            // chkFri
            // 
            chkFri.AutoSize = true;
            chkFri.Location = new Point(427, 42);
            chkFri.Name = "chkFri";
            chkFri.Size = new Size(50, 27);
            chkFri.TabIndex = 8;
            chkFri.Text = "Fri";
            chkFri.UseVisualStyleBackColor = true;
            chkFri.CheckedChanged += chkSat_CheckedChanged;
            // 
            // chkThr
            // 
            chkThr.AutoSize = true;
            chkThr.Location = new Point(364, 42);
            chkThr.Name = "chkThr";
            chkThr.Size = new Size(57, 27);
            chkThr.TabIndex = 7;
            chkThr.Text = "Thr";
            chkThr.UseVisualStyleBackColor = true;
            chkThr.CheckedChanged += chkSat_CheckedChanged;
            // 
            // chkWed
            // 
            chkWed.AutoSize = true;
            chkWed.Location = new Point(292, 42);
            chkWed.Name = "chkWed";
            chkWed.Size = new Size(66, 27);
            chkWed.TabIndex = 6;
            chkWed.Text = "Wed";
            chkWed.UseVisualStyleBackColor = true;
            chkWed.CheckedChanged += chkSat_CheckedChanged;
            // 
            // chkTue
            // 
            chkTue.AutoSize = true;
            chkTue.Location = new Point(226, 42);
            chkTue.Name = "chkTue";
            chkTue.Size = new Size(60, 27);
            chkTue.TabIndex = 5;
            chkTue.Text = "Tue";
            chkTue.UseVisualStyleBackColor = true;
            chkTue.CheckedChanged += chkSat_CheckedChanged;
            // 
            // chkMon
            // 
            chkMon.AutoSize = true;
            chkMon.Location = new Point(153, 42);
            chkMon.Name = "chkMon";
            chkMon.Size = new Size(67, 27);
            chkMon.TabIndex = 4;
            chkMon.Text = "Mon";
            chkMon.UseVisualStyleBackColor = true;
            chkMon.CheckedChanged += chkSat_CheckedChanged;
            // 
            // chkSun
            // 
            chkSun.AutoSize = true;
            chkSun.Location = new Point(90, 42);
            chkSun.Name = "chkSun";
            chkSun.Size = new Size(61, 27);
            chkSun.TabIndex = 3;
            chkSun.Text = "Sun";
            chkSun.UseVisualStyleBackColor = true;
            chkSun.CheckedChanged += chkSat_CheckedChanged;
            // 
            // chkSat
            // 
            chkSat.AutoSize = true;
            chkSat.Location = new Point(28, 42);
            chkSat.Name = "chkSat";
            chkSat.Size = new Size(56, 27);
            chkSat.TabIndex = 2;
            chkSat.Text = "Sat";
            chkSat.UseVisualStyleBackColor = true;
            chkSat.CheckedChanged += chkSat_CheckedChanged;
            // 
            // btnSaveWeekendDays
            // 
            btnSaveWeekendDays.Enabled = false;
            btnSaveWeekendDays.Location = new Point(611, 39);
            btnSaveWeekendDays.Name = "btnSaveWeekendDays";
            btnSaveWeekendDays.Size = new Size(94, 33);
            btnSaveWeekendDays.TabIndex = 9;
            btnSaveWeekendDays.Text = "Save";
            btnSaveWeekendDays.UseVisualStyleBackColor = true;
            btnSaveWeekendDays.Click += btnSaveWeekendDays_Click;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(label1);
            groupBox3.Controls.Add(btnSaveShortLeaveDuration);
            groupBox3.Controls.Add(nudShortLeaveDuration);
            groupBox3.Location = new Point(12, 245);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(728, 100);
            groupBox3.TabIndex = 25;
            groupBox3.TabStop = false;
            groupBox3.Text = "Duration of short leaves";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(158, 44);
            label1.Name = "label1";
            label1.Size = new Size(71, 23);
            label1.TabIndex = 23;
            label1.Text = "minutes";
            // 
            // btnSaveShortLeaveDuration
            // 
            btnSaveShortLeaveDuration.Enabled = false;
            btnSaveShortLeaveDuration.Location = new Point(611, 39);
            btnSaveShortLeaveDuration.Name = "btnSaveShortLeaveDuration";
            btnSaveShortLeaveDuration.Size = new Size(94, 33);
            btnSaveShortLeaveDuration.TabIndex = 11;
            btnSaveShortLeaveDuration.Text = "Save";
            btnSaveShortLeaveDuration.UseVisualStyleBackColor = true;
            btnSaveShortLeaveDuration.Click += btnSaveShortLeaveDuration_Click;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(label6);
            groupBox4.Controls.Add(nudMinutes);
            groupBox4.Controls.Add(label4);
            groupBox4.Controls.Add(nudHours);
            groupBox4.Controls.Add(btnSaveWorkingHours);
            groupBox4.Location = new Point(12, 361);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new Size(728, 100);
            groupBox4.TabIndex = 26;
            groupBox4.TabStop = false;
            groupBox4.Text = "Working Hours per day excluding breaks";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(245, 44);
            label6.Name = "label6";
            label6.Size = new Size(75, 23);
            label6.TabIndex = 22;
            label6.Text = "Minutes:";
            // 
            // nudMinutes
            // 
            nudMinutes.Location = new Point(328, 40);
            nudMinutes.Name = "nudMinutes";
            nudMinutes.Size = new Size(116, 30);
            nudMinutes.TabIndex = 13;
            nudMinutes.ValueChanged += WorkingHoursChanged;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(28, 44);
            label4.Name = "label4";
            label4.Size = new Size(59, 23);
            label4.TabIndex = 20;
            label4.Text = "Hours:";
            // 
            // nudHours
            // 
            nudHours.Location = new Point(104, 42);
            nudHours.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudHours.Name = "nudHours";
            nudHours.Size = new Size(116, 30);
            nudHours.TabIndex = 12;
            nudHours.Value = new decimal(new int[] { 1, 0, 0, 0 });
            nudHours.ValueChanged += WorkingHoursChanged;
            // 
            // btnSaveWorkingHours
            // 
            btnSaveWorkingHours.Enabled = false;
            btnSaveWorkingHours.Location = new Point(611, 39);
            btnSaveWorkingHours.Name = "btnSaveWorkingHours";
            btnSaveWorkingHours.Size = new Size(94, 33);
            btnSaveWorkingHours.TabIndex = 14;
            btnSaveWorkingHours.Text = "Save";
            btnSaveWorkingHours.UseVisualStyleBackColor = true;
            btnSaveWorkingHours.Click += btnSaveWorkingHours_Click;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(rbTimeBoxingDisabled);
            groupBox5.Controls.Add(rbTimeBoxingEnabled);
            groupBox5.Controls.Add(btnSaveTimeBoxing);
            groupBox5.Location = new Point(15, 479);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new Size(728, 100);
            groupBox5.TabIndex = 27;
            groupBox5.TabStop = false;
            groupBox5.Text = "Timeboxing";
            // 
            // rbTimeBoxingDisabled
            // 
            rbTimeBoxingDisabled.AutoSize = true;
            rbTimeBoxingDisabled.Location = new Point(134, 41);
            rbTimeBoxingDisabled.Name = "rbTimeBoxingDisabled";
            rbTimeBoxingDisabled.Size = new Size(96, 27);
            rbTimeBoxingDisabled.TabIndex = 16;
            rbTimeBoxingDisabled.Text = "Disabled";
            rbTimeBoxingDisabled.UseVisualStyleBackColor = true;
            rbTimeBoxingDisabled.CheckedChanged += TimeBoxingValueChanged;
            // 
            // rbTimeBoxingEnabled
            // 
            rbTimeBoxingEnabled.AutoSize = true;
            rbTimeBoxingEnabled.Checked = true;
            rbTimeBoxingEnabled.Location = new Point(25, 41);
            rbTimeBoxingEnabled.Name = "rbTimeBoxingEnabled";
            rbTimeBoxingEnabled.Size = new Size(92, 27);
            rbTimeBoxingEnabled.TabIndex = 15;
            rbTimeBoxingEnabled.TabStop = true;
            rbTimeBoxingEnabled.Text = "Enabled";
            rbTimeBoxingEnabled.UseVisualStyleBackColor = true;
            rbTimeBoxingEnabled.CheckedChanged += TimeBoxingValueChanged;
            // 
            // btnSaveTimeBoxing
            // 
            btnSaveTimeBoxing.Enabled = false;
            btnSaveTimeBoxing.Location = new Point(611, 39);
            btnSaveTimeBoxing.Name = "btnSaveTimeBoxing";
            btnSaveTimeBoxing.Size = new Size(94, 33);
            btnSaveTimeBoxing.TabIndex = 17;
            btnSaveTimeBoxing.Text = "Save";
            btnSaveTimeBoxing.UseVisualStyleBackColor = true;
            btnSaveTimeBoxing.Click += btnSaveTimeBoxing_Click;
            // 
            // FormSettings
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(759, 665);
            Controls.Add(groupBox5);
            Controls.Add(groupBox4);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(btnCancel);
            Font = new Font("Segoe UI", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormSettings";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Settings";
            Load += FormSettings_Load;
            ((System.ComponentModel.ISupportInitialize)nudShortLeaveDuration).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nudMinutes).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudHours).EndInit();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            ResumeLayout(false);
        }

        private NumericUpDown nudShortLeaveDuration;
        private Button btnSaveCheckInTime;
        private Button btnCancel;
        private GroupBox groupBox1;
        private DateTimePicker dtpCheckInTime;
        private GroupBox groupBox2;
        private CheckBox chkFri;
        private CheckBox chkThr;
        private CheckBox chkWed;
        private CheckBox chkTue;
        private CheckBox chkMon;
        private CheckBox chkSun;
        private CheckBox chkSat;
        private Button btnSaveWeekendDays;
        private GroupBox groupBox3;
        private Button btnSaveShortLeaveDuration;
        private GroupBox groupBox4;
        private Label label6;
        private NumericUpDown nudMinutes;
        private Label label4;
        private NumericUpDown nudHours;
        private Button btnSaveWorkingHours;
        private GroupBox groupBox5;
        private Button btnSaveTimeBoxing;
        private RadioButton rbTimeBoxingDisabled;
        private RadioButton rbTimeBoxingEnabled;
        private Label label1;
    }
}
