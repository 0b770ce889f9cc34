/*
 * A settings dialog for check-in time, weekend days, short-leave length, daily working time and
 * timeboxing. On load it shows the locally saved settings, awaits a refresh through SyncCode, then
 * shows them again. Each group has its own Save button, which starts disabled and is enabled by
 * that group's change handler. A save sends only that group's value to the server and, on an OK
 * result, stores it locally and disables the button again. The loading flag keeps these handlers
 * from enabling buttons while UpdateValues writes values into the controls.
 */
using Shared;
using System.Linq;

namespace AgileTimeTrackingCore
{
    public partial class FormSettings : Form
    {
        /// <summary>
        /// Set only by the one-argument constructor; every error, communication result and
        /// timeboxing notice goes to this main form.
        /// </summary>
        private FormMain? formMain;
        /// <summary>
        /// Read from the setting on every use, so the boxes show what RefreshWorkingEnvironment
        /// stored. Enum.Parse throws on a name that is not a DayOfWeek. An empty setting gives no
        /// weekend days.
        /// </summary>
        private IEnumerable<DayOfWeek> mWeekEndDays => Properties.Settings.Default.WeekEndDays
            .Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(x => (DayOfWeek)Enum.Parse(typeof(DayOfWeek), x));
        /// <summary>
        /// True while Load is writing values into the controls, so their change events do not look
        /// like user edits.
        /// </summary>
        private bool loading = false;

        public FormSettings() => InitializeComponent();

        public FormSettings(FormMain formMain) : this() => this.formMain = formMain;

        /// <summary>
        /// Values are shown twice: first from the cached settings, so the form is filled at once,
        /// then after the refresh has had a chance to update them. A refresh failure is reported
        /// and the cached values stay on screen; the finally block clears loading even when an
        /// exception escapes.
        /// </summary>
        private async void FormSettings_Load(object sender, EventArgs e)
        {
            loading = true;

            try
            {
                UpdateValues();

                try
                {
                    await SyncCode.RefreshWorkingEnvironment(formMain, this);
                    UpdateValues();
                }
                catch (Exception ex)
                {
                    formMain.ShowError(ex);
                }
            }
            finally
            {
                loading = false;
            }
        }

        private void UpdateValues()
        {
            // Only hour and minute matter, since the picker shows HH:mm and the save reads the
            // time back through TimeOnly.FromDateTime; the date part is ignored.
            dtpCheckInTime.Value = new DateTime(2025, 1, 1, Properties.Settings.Default.CheckInTimeHour, Properties.Settings.Default.CheckInTimeMinute, 0);
            chkSat.Checked = mWeekEndDays.Contains(DayOfWeek.Saturday);
            chkSun.Checked = mWeekEndDays.Contains(DayOfWeek.Sunday);
            chkMon.Checked = mWeekEndDays.Contains(DayOfWeek.Monday);
            chkTue.Checked = mWeekEndDays.Contains(DayOfWeek.Tuesday);
            chkWed.Checked = mWeekEndDays.Contains(DayOfWeek.Wednesday);
            chkThr.Checked = mWeekEndDays.Contains(DayOfWeek.Thursday);
            chkFri.Checked = mWeekEndDays.Contains(DayOfWeek.Friday);
            // Integer division drops leftover seconds, e.g. 930 seconds shows as 15 minutes. A
            // stored value under 60 gives 0, which is below the control's Minimum of 1, and the
            // setter then throws.
            nudShortLeaveDuration.Value = Properties.Settings.Default.MaxShortLeaveSeconds / 60;
            // ts.Hours excludes whole days, so 30600 seconds shows as 8 and 30, while 90000
            // seconds (25 h) shows as 1 hour and 0 minutes.
            TimeSpan ts = TimeSpan.FromSeconds(Properties.Settings.Default.WorkingSecondsPerDay);
            nudHours.Value = ts.Hours;
            nudMinutes.Value = ts.Minutes;
            // Both radio buttons are set so the display matches the setting whatever state they
            // were in before.
            rbTimeBoxingEnabled.Checked = Properties.Settings.Default.IsTimeBoxingEnabled;
            rbTimeBoxingDisabled.Checked = !Properties.Settings.Default.IsTimeBoxingEnabled;
        }

        /// <summary>
        /// Same pattern as the other Save handlers: the wait cursor covers only the server call. A
        /// failed result leaves the button enabled, so the user can retry.
        /// </summary>
        private async void btnSaveCheckInTime_Click(object sender, EventArgs e)
        {
            try
            {
                // Keeps only the time of day, so the save uses the hour and minute shown in the
                // picker.
                TimeOnly checkIn = TimeOnly.FromDateTime(dtpCheckInTime.Value);
                RestClient.ApiResult<NoData> res;
                using (new CursorWait(this))
                {
                    res = await RestClient.SetCheckInTime(checkIn);
                }
                if (res.Result == RestClient.CommunicationResultEnum.OK)
                {
                    formMain.HandleCommunicationResult(res.Result);

                    Properties.Settings.Default.CheckInTimeHour = checkIn.Hour;
                    Properties.Settings.Default.CheckInTimeMinute = checkIn.Minute;
                    Properties.Settings.Default.Save();

                    btnSaveCheckInTime.Enabled = false;
                }
                else
                {
                    SharedCode.HandleError(formMain, res.Result, null);
                }
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        private async void btnSaveWeekendDays_Click(object sender, EventArgs e)
        {
            try
            {
                // The list order (Friday first) affects only the order of names in the saved
                // string, not which days are weekend days.
                List<DayOfWeek> weekEndDays = new List<DayOfWeek>();
                if (chkFri.Checked) weekEndDays.Add(DayOfWeek.Friday);
                if (chkSat.Checked) weekEndDays.Add(DayOfWeek.Saturday);
                if (chkSun.Checked) weekEndDays.Add(DayOfWeek.Sunday);
                if (chkMon.Checked) weekEndDays.Add(DayOfWeek.Monday);
                if (chkTue.Checked) weekEndDays.Add(DayOfWeek.Tuesday);
                if (chkWed.Checked) weekEndDays.Add(DayOfWeek.Wednesday);
                if (chkThr.Checked) weekEndDays.Add(DayOfWeek.Thursday);

                RestClient.ApiResult<NoData> res;
                using (new CursorWait(this))
                {
                    res = await RestClient.SetWeekEndDays(weekEndDays);
                }
                if (res.Result == RestClient.CommunicationResultEnum.OK)
                {
                    formMain.HandleCommunicationResult(res.Result);

                    // DayOfWeek values join by name, e.g. Friday and Saturday give
                    // "Friday,Saturday", which mWeekEndDays parses back. With no boxes checked the
                    // string is empty and no weekend days are read.
                    Properties.Settings.Default.WeekEndDays =
                        string.Join(",", weekEndDays.ToArray());
                    Properties.Settings.Default.Save();

                    btnSaveWeekendDays.Enabled = false;
                }
                else
                {
                    SharedCode.HandleError(formMain, res.Result, null);
                }
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        private async void btnSaveShortLeaveDuration_Click(object sender, EventArgs e)
        {
            try
            {
                RestClient.ApiResult<NoData> res;
                using (new CursorWait(this))
                {
                    // The control holds whole minutes, so 15 is sent as 900 seconds; the same
                    // product is saved locally below.
                    res = await RestClient.SetMaxShortLeaveSeconds((int)nudShortLeaveDuration.Value * 60);
                }
                if (res.Result == RestClient.CommunicationResultEnum.OK)
                {
                    formMain.HandleCommunicationResult(res.Result);

                    Properties.Settings.Default.MaxShortLeaveSeconds = (int)nudShortLeaveDuration.Value * 60;
                    Properties.Settings.Default.Save();

                    btnSaveShortLeaveDuration.Enabled = false;
                }
                else
                {
                    SharedCode.HandleError(formMain, res.Result, null);
                }
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        private async void btnSaveWorkingHours_Click(object sender, EventArgs e)
        {
            try
            {
                // 8 h 30 min gives 8*3600 + 30*60 = 30600 seconds.
                decimal seconds = nudHours.Value * 60 * 60 + nudMinutes.Value * 60;

                RestClient.ApiResult<NoData> res;
                using (new CursorWait(this))
                {
                    // The control values are whole numbers, so the cast to int loses nothing.
                    res = await RestClient.SetWorkingSecondsPerDay((int)seconds);
                }
                if (res.Result == RestClient.CommunicationResultEnum.OK)
                {
                    formMain.HandleCommunicationResult(res.Result);

                    Properties.Settings.Default.WorkingSecondsPerDay = (int)seconds;
                    Properties.Settings.Default.Save();

                    btnSaveWorkingHours.Enabled = false;
                }
                else
                {
                    SharedCode.HandleError(formMain, res.Result, null);
                }
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        private async void btnSaveTimeBoxing_Click(object sender, EventArgs e)
        {
            try
            {
                bool isEnabled = rbTimeBoxingEnabled.Checked;

                RestClient.ApiResult<NoData> res;
                using (new CursorWait(this))
                {
                    res = await RestClient.SetIsTimeBoxingEnabled(isEnabled);
                }
                if (res.Result == RestClient.CommunicationResultEnum.OK)
                {
                    formMain.HandleCommunicationResult(res.Result);

                    Properties.Settings.Default.IsTimeBoxingEnabled = isEnabled;
                    Properties.Settings.Default.Save();

                    btnSaveTimeBoxing.Enabled = false;
                    // Runs only after the new value has been stored locally.
                    formMain.NotifyTimeBoxingHasChanged();
                }
                else
                {
                    SharedCode.HandleError(formMain, res.Result, null);
                }
            }
            catch (Exception ex)
            {
                formMain.ShowError(ex);
            }
        }

        private void dtpCheckInTime_ValueChanged(object sender, EventArgs e)
        {
            if (loading) return;
            btnSaveCheckInTime.Enabled = true;
        }

        /// <summary>
        /// Wired to all seven day check boxes, so any of them enables the single weekend Save
        /// button.
        /// </summary>
        private void chkSat_CheckedChanged(object sender, EventArgs e)
        {
            if (loading) return;
            btnSaveWeekendDays.Enabled = true;
        }

        private void nudShortLeaveDuration_ValueChanged(object sender, EventArgs e)
        {
            if (loading) return;
            btnSaveShortLeaveDuration.Enabled = true;
        }

        /// <summary>
        /// Shared by the hours and minutes controls, since both are saved together as one seconds
        /// value.
        /// </summary>
        private void WorkingHoursChanged(object sender, EventArgs e)
        {
            if (loading) return;
            btnSaveWorkingHours.Enabled = true;
        }

        /// <summary>
        /// Both radio buttons fire this handler when the choice switches; each call only enables
        /// the button.
        /// </summary>
        private void TimeBoxingValueChanged(object sender, EventArgs e)
        {
            if (loading) return;
            btnSaveTimeBoxing.Enabled = true;
        }
    }
}
