using Shared;

namespace AgileTimeTrackingCore;

/// <summary>
/// Requests a leave: OK stores it in the local database, from where it is sent. A short leave
/// (type 50) is given by date and time and may last at most the MaxShortLeaveSeconds setting;
/// the other types by dates.
/// </summary>
public class FormRequestLeave : FixedDialog
{
    const string DateFormat = "ddd, MMMM dd, yyyy";

    readonly ComboBox cmbType = new() { Name = "cmbType", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 12), Size = new Size(300, 28) };
    readonly DateTimePicker dtpStart = new() { Name = "dtpStart", Format = DateTimePickerFormat.Custom, CustomFormat = DateFormat, Location = new Point(100, 50), Size = new Size(300, 28) };
    readonly DateTimePicker dtpFinish = new() { Name = "dtpFinish", Format = DateTimePickerFormat.Custom, CustomFormat = DateFormat, Location = new Point(100, 88), Size = new Size(300, 28) };
    readonly TextBox txtMemo = new() { Name = "txtMemo", Location = new Point(100, 126), Size = new Size(300, 28), MaxLength = 255 };
    readonly Button btnOK = new() { Name = "btnOK", Text = "&OK", Enabled = false, Location = new Point(194, 170), Size = new Size(100, 35) };
    readonly Button btnCancel = new() { Name = "btnCancel", Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(300, 170), Size = new Size(100, 35) };

    public FormRequestLeave() : base("Request Leave", new Size(414, 220))
    {
        AcceptButton = btnOK;
        CancelButton = btnCancel;
        Controls.AddRange([
            new Label { Text = "Leave *", Location = new Point(12, 15), AutoSize = true }, cmbType,
            new Label { Text = "Start", Location = new Point(12, 53), AutoSize = true }, dtpStart,
            new Label { Text = "Finish", Location = new Point(12, 91), AutoSize = true }, dtpFinish,
            new Label { Text = "Memo", Location = new Point(12, 129), AutoSize = true }, txtMemo,
            btnOK, btnCancel]);

        cmbType.DataSource = Constants.ListOfLeaveTasks;
        cmbType.SelectedIndex = -1;
        cmbType.SelectedIndexChanged += cmbType_SelectedIndexChanged;
        dtpStart.ValueChanged += DataChanged;
        dtpFinish.ValueChanged += DataChanged;
        btnOK.Click += btnOK_Click;
    }

    bool IsShortLeave => (cmbType.SelectedItem as TaskType)?.Id == 50;

    /// <summary>The picker's date, or for a short leave its date and time to the minute.</summary>
    DateTime Picked(DateTimePicker picker) =>
        IsShortLeave ? picker.Value.AddTicks(-(picker.Value.Ticks % TimeSpan.TicksPerMinute)) : picker.Value.Date;

    private void cmbType_SelectedIndexChanged(object? sender, EventArgs e)
    {
        dtpStart.CustomFormat = dtpFinish.CustomFormat = IsShortLeave ? DateFormat + " HH:mm" : DateFormat;
        DataChanged(sender, e);
    }

    private void DataChanged(object? sender, EventArgs e) =>
        btnOK.Enabled = cmbType.SelectedIndex > -1 && (IsShortLeave ? Picked(dtpFinish) > Picked(dtpStart) : Picked(dtpFinish) >= Picked(dtpStart));

    private void btnOK_Click(object? sender, EventArgs e)
    {
        try
        {
            int maxSeconds = Properties.Settings.Default.MaxShortLeaveSeconds;
            if (IsShortLeave && (Picked(dtpFinish) - Picked(dtpStart)).TotalSeconds > maxSeconds)
            {
                SharedCode.ShowError($"A short leave may last at most {maxSeconds / 60} minutes.");
                return;
            }
            DAL.AddLeave((TaskType)cmbType.SelectedItem, Picked(dtpStart), Picked(dtpFinish), txtMemo.Text.Trim() == "" ? null : txtMemo.Text.Trim());
            // Set here, not on the button: Mono applies a button's DialogResult after its Click
            // handlers, so a refused short leave would close the dialog all the same.
            DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            SharedCode.ShowError(ex.Message);
        }
    }
}
