using AgileTimeTrackingCore.Properties;

namespace AgileTimeTrackingCore.Tests;

[Collection("server")]
public class LicenseTests(ServerFixture fixture)
{
    /// <summary>The licence window shows the state; the stand-in refuses a key and a deactivation, and the window shows each refusal.</summary>
    [Fact]
    public void LicenceWindowShowsStateAndRefusals()
    {
        Settings.Default.ServerURL = fixture.Server.Url;
        // UseToken stores an admin access token in Settings.Default.AuthToken before the window
        // opens and makes its own calls to the server.
        StatisticsTests.UseToken("admin", ServerStandIn.AdminPassword);
        string state = "";
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = new FormMain();
            using var form = new FormLicense(main);
            form.Show();
            var lblState = SignInTests.Control(form, "lblState");
            // The label is empty until the first answer arrives, so reading it earlier would miss
            // the state.
            await Ui.Until(() => lblState.Text != "");
            SignInTests.Control(form, "txtKey").Text = "AAAA-BBBB-CCCC-DDDD";
            SignInTests.Click(form, "btnActivate");
            // Each refusal adds one message, so waiting on the count keeps the deactivation from
            // starting before the activation is answered.
            await Ui.Until(() => Ui.Messages.Count == 1);
            SignInTests.Click(form, "btnDeactivate");
            await Ui.Until(() => Ui.Messages.Count == 2);
            state = lblState.Text;
        });

        Assert.Equal("Not active. No licence is active.", state);
        Assert.Equal(["Licence activation is not available on this server.", "Licence activation is not available on this server."], Ui.Messages);
    }
}
