using Shared;

namespace AgileTimeTrackingCore;

/// <summary>Finds users by name; the one picked is in user after OK.</summary>
public class FormSearchForUser : FixedDialog
{
    readonly FormMain formMain;
    public User user;

    readonly TextBox txtName = new() { Name = "txtName", Location = new Point(12, 12), Size = new Size(300, 28), MaxLength = 100 };
    readonly Button btnSearch = new() { Name = "btnSearch", Text = "&Search", Location = new Point(320, 10), Size = new Size(100, 32) };
    readonly ListBox lstUsers = new() { Name = "lstUsers", Location = new Point(12, 50), Size = new Size(408, 240) };
    readonly Button btnOK = new() { Name = "btnOK", Text = "&OK", DialogResult = DialogResult.OK, Enabled = false, Location = new Point(214, 300), Size = new Size(100, 35) };
    readonly Button btnCancel = new() { Name = "btnCancel", Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(320, 300), Size = new Size(100, 35) };

    public FormSearchForUser(FormMain formMain) : base("Search for User", new Size(434, 347))
    {
        this.formMain = formMain;
        // Enter runs the search; a user is confirmed only with OK or a double-click.
        AcceptButton = btnSearch;
        CancelButton = btnCancel;
        Controls.AddRange([txtName, btnSearch, lstUsers, btnOK, btnCancel]);

        btnSearch.Click += btnSearch_Click;
        lstUsers.SelectedIndexChanged += (_, _) => btnOK.Enabled = lstUsers.SelectedItem != null;
        // Goes through OK so the same handler sets user and the OK DialogResult closes the dialog.
        lstUsers.DoubleClick += (_, _) => { if (lstUsers.SelectedItem != null) btnOK.PerformClick(); };
        // user stays null unless the dialog closes through OK.
        btnOK.Click += (_, _) => user = (User)lstUsers.SelectedItem;
    }

    /// <summary>An empty name lists every user.</summary>
    private async void btnSearch_Click(object? sender, EventArgs e)
    {
        try
        {
            RestClient.ApiResult<List<User>> result;
            using (new CursorWait(this))
                result = await RestClient.GetUsersByNameAsync(Uri.EscapeDataString(txtName.Text.Trim()));
            // On failure the list keeps its earlier results.
            if (result.Result != RestClient.CommunicationResultEnum.OK)
            {
                SharedCode.HandleError(formMain, result.Result, result.ErrorMessage);
                return;
            }
            formMain.HandleCommunicationResult(result.Result);
            lstUsers.DataSource = result.Data;
            // Binding selects the first item; clearing the selection keeps OK disabled until the
            // user picks one.
            lstUsers.SelectedIndex = -1;
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }
}
