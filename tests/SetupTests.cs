using AgileTimeTrackingCore.Properties;
using Shared;

namespace AgileTimeTrackingCore.Tests;

[Collection("server")]
public class SetupTests
{
    /// <summary>A new server is set up from the sign-in dialog, after which the sign-in is preset to admin; a second setup is refused.</summary>
    [Fact]
    public void SetupFromSignInDialogCreatesAdmin()
    {
        // A fresh ServerStandIn rather than the fixture's server, so setup runs on a server that
        // has no admin yet.
        using var server = new ServerStandIn();
        // Refused before setup, so the OK login below can only come from the setup.
        Assert.Equal(RestClient.CommunicationResultEnum.BadPassword, RestClient.LoginAsync("admin", "new-admin-pass").Result.Result);
        // With Id 0 the dialog offers Setup; with a saved Id the button is hidden.
        Settings.Default.Id = 0;
        string presetUser = "";
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var form = new FormCredentials();
            form.Show();
            SignInTests.Click(form, "btnSetup");
            presetUser = form.txtUserId.Text;
            await Task.Yield();
        }, form =>
        {
            if (form is not FormInitSystem setup) return;
            setup.txtServerUrl.Text = server.Url;
            // Every box with hidden characters gets the same text, so the password and its repeat
            // always match.
            var boxes = setup.Controls.OfType<TextBox>().Where(x => x.UseSystemPasswordChar).ToList();
            boxes.ForEach(x => x.Text = "new-admin-pass");
            SignInTests.Click(setup, "btnOK");
        });

        Assert.Equal("admin", presetUser);
        Assert.Empty(Ui.Messages);
        var login = RestClient.LoginAsync("admin", "new-admin-pass").Result;
        Assert.Equal(RestClient.CommunicationResultEnum.OK, login.Result);
        Assert.True(login.Data!.IsAdmin);
        // Only one setup per server; a second one answers Conflict.
        Assert.Equal(RestClient.CommunicationResultEnum.Conflict,
            RestClient.InitSystemAsync(new SetupData { AdminName = "Other", AdminPassword = "other-pass" }, server.Url).Result.Result);
    }
}
