using AgileTimeTrackingCore.Properties;

namespace AgileTimeTrackingCore.Tests;

[Collection("server")]
public class SignOutTests(ServerFixture fixture)
{
    /// <summary>
    /// Signing out drops the token and asks for the sign-in again; a password change refuses a
    /// wrong old password, then keeps the new token, and only the new password signs in.
    /// </summary>
    [Fact]
    public void SignOutThenChangePassword()
    {
        Settings.Default.ServerURL = fixture.Server.Url;
        StatisticsTests.UseToken("admin", ServerStandIn.AdminPassword);
        // The user needs a department; any existing one will do.
        StatisticsTests.AddUser("signout-user", "Signout User", RestClient.GetDepartmentsAsync().Result.Data!.First().Id);

        int signIns = 0;
        string oldToken = "";
        FormChangePassword? change = null;
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = new FormMain();
            await main.SignInAsync();
            // The old token is kept, so the server can be shown to refuse it after the password
            // change.
            oldToken = Settings.Default.AuthToken;
            // Signing out brings the sign-in dialog back, which is why signIns ends at 2.
            await main.SignOutAsync();

            var file = (ToolStripMenuItem)main.MainMenuStrip.Items[0];
            var item = file.DropDownItems.Cast<ToolStripItem>().Single(x => x.Text == "Change &Password...");
            // Posted, since the dialog it opens runs its own message loop.
            SynchronizationContext.Current!.Post(_ => item.PerformClick(), null);
            // Waits for the wrong-old-password message and for the dialog to take input again.
            await Ui.Until(() => Ui.Messages.Count == 1 && change!.Enabled);
            // The second try uses the right old password; the new password fields keep what the
            // first try entered.
            SignInTests.Control(change!, "txtOldPassword").Text = "signout-user-pass";
            SignInTests.Click(change!, "btnOK");
            await Ui.Until(() => !change!.Visible);
        }, form =>
        {
            if (form is FormCredentials credentials)
            {
                signIns++;
                SignInTests.SignIn(credentials, "signout-user", "signout-user-pass", Settings.Default.ServerURL);
            }
            else if (form is FormChangePassword)
            {
                change = (FormChangePassword)form;
                SignInTests.Control(form, "txtOldPassword").Text = "wrong-pass";
                SignInTests.Control(form, "txtNewPassword").Text = SignInTests.Control(form, "txtRepeat").Text = "signout-new-pass";
                SignInTests.Click(form, "btnOK");
            }
        });

        // One sign-in at the start and one after the sign-out.
        Assert.Equal(2, signIns);
        Assert.Equal(["The old password is wrong."], Ui.Messages);
        Assert.Equal(RestClient.CommunicationResultEnum.OK, RestClient.GetLicenseAsync().Result.Result);
        // Restores the token from before the password change; the server must no longer accept it.
        Settings.Default.AuthToken = oldToken;
        Assert.Equal(RestClient.CommunicationResultEnum.InvalidRefreshToken, RestClient.GetLicenseAsync().Result.Result);
        // The old password no longer signs in.
        Assert.Equal(RestClient.CommunicationResultEnum.BadPassword, RestClient.LoginAsync("signout-user", "signout-user-pass").Result.Result);
        Assert.Equal(RestClient.CommunicationResultEnum.OK, RestClient.LoginAsync("signout-user", "signout-new-pass").Result.Result);
    }
}
