using Shared;
using Settings = AgileTimeTrackingCore.Properties.Settings;

namespace AgileTimeTrackingCore;

/// <summary>Changes the signed-in user's password; the server's new token is kept.</summary>
public class FormChangePassword : FixedDialog
{
    readonly FormMain formMain;

    readonly TextBox txtOldPassword = new() { Name = "txtOldPassword", Location = new Point(170, 12), Size = new Size(300, 28), MaxLength = 20, UseSystemPasswordChar = true };
    readonly TextBox txtNewPassword = new() { Name = "txtNewPassword", Location = new Point(170, 50), Size = new Size(300, 28), MaxLength = 20, UseSystemPasswordChar = true };
    readonly TextBox txtRepeat = new() { Name = "txtRepeat", Location = new Point(170, 88), Size = new Size(300, 28), MaxLength = 20, UseSystemPasswordChar = true };
    readonly Button btnOK = new() { Name = "btnOK", Text = "&OK", Enabled = false, Location = new Point(264, 138), Size = new Size(100, 35) };
    readonly Button btnCancel = new() { Name = "btnCancel", Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(370, 138), Size = new Size(100, 35) };

    public FormChangePassword(FormMain formMain) : base("Change Password", new Size(484, 188))
    {
        this.formMain = formMain;
        AcceptButton = btnOK;
        CancelButton = btnCancel;
        Controls.AddRange([
            new Label { Text = "Old password", Location = new Point(12, 15), AutoSize = true }, txtOldPassword,
            new Label { Text = "New (8+)", Location = new Point(12, 53), AutoSize = true }, txtNewPassword,
            new Label { Text = "Repeat", Location = new Point(12, 91), AutoSize = true }, txtRepeat,
            btnOK, btnCancel]);

        foreach (var box in new[] { txtOldPassword, txtNewPassword, txtRepeat }) box.TextChanged += DataChanged;
        btnOK.Click += btnOK_Click;
    }

    private void DataChanged(object? sender, EventArgs e) =>
        btnOK.Enabled = txtOldPassword.Text.Trim() != "" && txtNewPassword.Text.Trim().Length >= 8 && txtNewPassword.Text == txtRepeat.Text;

    /// <summary>The dialog closes with OK once the server has taken the new password.</summary>
    private async void btnOK_Click(object? sender, EventArgs e)
    {
        try
        {
            RestClient.ApiResult<AuthenticationPacket> result;
            using (new CursorWait(this))
                result = await RestClient.UpdatePasswordAsync(new ChangePasswordToken { OldPassword = txtOldPassword.Text.Trim(), NewPassword = txtNewPassword.Text.Trim() });
            if (result.Result != RestClient.CommunicationResultEnum.OK)
            {
                SharedCode.HandleError(formMain, result.Result, result.ErrorMessage);
                return;
            }
            formMain.HandleCommunicationResult(result.Result);
            Settings.Default.AuthToken = result.Data!.AccessToken;
            Settings.Default.Save();
            DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }
}
