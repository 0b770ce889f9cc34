using Shared;

namespace AgileTimeTrackingCore;

/// <summary>Sets up a new server: its address and the administrator's name and password.</summary>
public class FormInitSystem : FixedDialog
{
    public TextBox txtServerUrl = new() { Name = "txtServerUrl", Location = new Point(170, 12), Size = new Size(300, 28), MaxLength = 100 };
    readonly TextBox txtName = new() { Name = "txtName", Location = new Point(170, 50), Size = new Size(300, 28), MaxLength = 100, Text = "Administrator" };
    readonly TextBox txtPassword = new() { Name = "txtPassword", Location = new Point(170, 88), Size = new Size(300, 28), MaxLength = 20, UseSystemPasswordChar = true };
    readonly TextBox txtRepeat = new() { Name = "txtRepeat", Location = new Point(170, 126), Size = new Size(300, 28), MaxLength = 20, UseSystemPasswordChar = true };
    readonly Button btnOK = new() { Name = "btnOK", Text = "&OK", Enabled = false, Location = new Point(264, 176), Size = new Size(100, 35) };
    readonly Button btnCancel = new() { Name = "btnCancel", Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(370, 176), Size = new Size(100, 35) };

    public FormInitSystem() : base("Setup", new Size(484, 226))
    {
        AcceptButton = btnOK;
        CancelButton = btnCancel;
        Controls.AddRange([
            new Label { Text = "Server", Location = new Point(12, 15), AutoSize = true }, txtServerUrl,
            new Label { Text = "Admin name", Location = new Point(12, 53), AutoSize = true }, txtName,
            new Label { Text = "Password (8+)", Location = new Point(12, 91), AutoSize = true }, txtPassword,
            new Label { Text = "Repeat", Location = new Point(12, 129), AutoSize = true }, txtRepeat,
            btnOK, btnCancel]);

        txtServerUrl.Text = Properties.Settings.Default.ServerURL;
        foreach (var box in new[] { txtServerUrl, txtName, txtPassword, txtRepeat }) box.TextChanged += DataChanged;
        btnOK.Click += btnOK_Click;
    }

    private void DataChanged(object? sender, EventArgs e) =>
        btnOK.Enabled = Support.IsValidUrl(txtServerUrl.Text.Trim()) && txtName.Text.Trim() != ""
            && txtPassword.Text.Trim().Length >= 8 && txtPassword.Text == txtRepeat.Text;

    /// <summary>The server is asked first whether it can be set up; the dialog closes with OK once it is.</summary>
    private async void btnOK_Click(object? sender, EventArgs e)
    {
        try
        {
            string serverUrl = txtServerUrl.Text.Trim();
            RestClient.ApiResult<NoData> init;
            using (new CursorWait(this))
            {
                var probe = await RestClient.IsRunningInContainerAsync(serverUrl);
                if (probe.Result != RestClient.CommunicationResultEnum.OK)
                {
                    SharedCode.ShowError(probe.ErrorMessage ?? "The server can't be set up (" + probe.Result + ").");
                    return;
                }
                Serilog.Log.Information("Setting up {Server}; running in a container: {InContainer}", serverUrl, probe.Data);
                init = await RestClient.InitSystemAsync(new SetupData { AdminName = txtName.Text.Trim(), AdminPassword = txtPassword.Text.Trim() }, serverUrl);
            }

            if (init.Result != RestClient.CommunicationResultEnum.OK)
            {
                SharedCode.ShowError(init.ErrorMessage ?? "The server could not be set up (" + init.Result + ").");
                return;
            }
            DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            SharedCode.ShowError(ex.Message);
        }
    }
}
