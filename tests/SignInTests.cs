using AgileTimeTrackingCore.Properties;
using Microsoft.Data.Sqlite;
using Shared;

namespace AgileTimeTrackingCore.Tests;

[Collection("server")]
public class SignInTests(ServerFixture fixture)
{
    /// <summary>A wrong password is refused and asked again; the right one signs in and opens the encrypted database.</summary>
    [Fact]
    public void SignInRefusesWrongPasswordThenOpensTheEncryptedDatabase()
    {
        int dialogs = 0;
        bool signedIn = false;
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = new FormMain();
            signedIn = await main.SignInAsync();
        }, form =>
        {
            if (form is not FormCredentials credentials) return;
            dialogs++;
            credentials.txtUserId.Text = "admin";
            credentials.txtServer.Text = fixture.Server.Url;
            // The first dialog gets the wrong password, so the second dialog can only come from
            // the refusal.
            credentials.txtPassword.Text = dialogs == 1 ? "wrong-password" : ServerStandIn.AdminPassword;
            Click(credentials, "btnOK");
        });

        Assert.True(signedIn);
        Assert.Equal(2, dialogs);
        Assert.Contains("Wrong user id or password.", Ui.Messages);
        Assert.Equal("admin", Settings.Default.UserId);
        Assert.Equal("admin", Settings.Default.LastUserId);
        Assert.True(Settings.Default.IsAdmin);
        Assert.NotEqual(0, Settings.Default.Id);
        Assert.NotEqual("", Settings.Default.AuthToken);
        Assert.Equal("Admin", Main.AppUser.Name);
        // This read works only if the local database was opened by the sign-in.
        Assert.Empty(DAL.GetPendingTasks());
    }

    /// <summary>The local database is one encrypted file per user: the same user opens the same file again, a wrong key reads nothing.</summary>
    [Fact]
    public void EachUserHasOwnEncryptedDatabase()
    {
        // The file name comes from the user id through NativeCalls, under the user's app folder.
        string PathOf(string userId) => Path.Combine(SharedCode.GetUserAppPath(),
            Support.GetString(NativeCalls.GetDbName(Support.GetPointer(userId))));

        Settings.Default.UserId = "first-user";
        DAL.Connect();
        DAL.RefreshDepartments([new Department(7, "Sales")]);
        // Closing and reconnecting makes the read below come from the file, not from the open
        // connection.
        DAL.Close();
        DAL.Connect();
        Assert.Equal("Sales", Assert.Single(DAL.GetDepartments()).Name);
        DAL.Close();

        Settings.Default.UserId = "second-user";
        DAL.Connect();
        // Empty for the second user, so each user id has its own file.
        Assert.Empty(DAL.GetDepartments());
        DAL.Close();
        Assert.NotEqual(PathOf("first-user"), PathOf("second-user"));

        // An unencrypted SQLite file starts with the 16 bytes "SQLite format 3\0"; any other
        // header means the file is encrypted.
        var header = new byte[16];
        using (var file = File.OpenRead(PathOf("first-user"))) file.Read(header, 0, 16);
        Assert.NotEqual("SQLite format 3\0", System.Text.Encoding.ASCII.GetString(header));
        // Pooling=False, so no pooled connection is reused and Open really tries the wrong
        // password.
        using var wrongKey = new SqliteConnection($"Data Source={PathOf("first-user")};Password=wrong;Pooling=False");
        Assert.Throws<SqliteException>(() =>
        {
            // The wrong key may fail on Open or only on the first query, so both are inside the
            // Throws.
            wrongKey.Open();
            using var command = new SqliteCommand("SELECT count(*) FROM Department", wrongKey);
            command.ExecuteScalar();
        });
    }

    /// <summary>OK needs a user id, a password and a valid server address; Reset clears the saved ones and offers Setup again.</summary>
    [Fact]
    public void CredentialsRules()
    {
        Ui.Run(async () =>
        {
            // A saved Id hides Setup.
            Settings.Default.Id = 5;
            using var form = new FormCredentials();
            form.Show();
            Assert.False(Control(form, "btnSetup").Visible);
            form.txtUserId.Text = "someone";
            // A password of blanks counts as empty.
            form.txtPassword.Text = "   ";
            form.txtServer.Text = "http://127.0.0.1:1";
            Assert.False(Control(form, "btnOK").Enabled);
            form.txtPassword.Text = "secret";
            Assert.True(Control(form, "btnOK").Enabled);
            form.txtServer.Text = "not a url";
            Assert.False(Control(form, "btnOK").Enabled);

            Click(form, "btnReset");
            Assert.Equal(0, Settings.Default.Id);
            Assert.Equal("", form.txtUserId.Text);
            Assert.True(Control(form, "btnSetup").Visible);
            // Puts the fixture's address back, since the other tests in the collection read
            // ServerURL.
            Settings.Default.ServerURL = fixture.Server.Url;
            await Task.Yield();
        });
    }

    /// <summary>Signs in through the sign-in dialog.</summary>
    internal static void SignIn(FormCredentials credentials, string userId, string password, string serverUrl)
    {
        credentials.txtUserId.Text = userId;
        credentials.txtPassword.Text = password;
        credentials.txtServer.Text = serverUrl;
        Click(credentials, "btnOK");
    }

    /// <summary>
    /// Find searches nested controls too; Single fails the test if the name is missing or repeated.
    /// </summary>
    internal static Control Control(Form form, string name) => form.Controls.Find(name, true).Single();

    /// <summary>
    /// PerformClick does nothing on a hidden or disabled button, just as a user's click would.
    /// </summary>
    internal static void Click(Form form, string name) => ((Button)Control(form, name)).PerformClick();
}
