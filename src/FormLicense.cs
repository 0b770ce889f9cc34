using Shared;

namespace AgileTimeTrackingCore;

/// <summary>Shows the server's licence and asks the server to activate a key or to deactivate it.</summary>
public class FormLicense : FixedDialog
{
    readonly FormMain formMain;

    readonly Label lblState = new() { Name = "lblState", Location = new Point(12, 12), Size = new Size(458, 50) };
    readonly TextBox txtKey = new() { Name = "txtKey", Location = new Point(110, 70), Size = new Size(360, 28), MaxLength = 255 };
    readonly Button btnActivate = new() { Name = "btnActivate", Text = "&Activate", Enabled = false, Location = new Point(158, 116), Size = new Size(100, 35) };
    readonly Button btnDeactivate = new() { Name = "btnDeactivate", Text = "&Deactivate", Location = new Point(264, 116), Size = new Size(100, 35) };
    readonly Button btnClose = new() { Name = "btnClose", Text = "&Close", DialogResult = DialogResult.Cancel, Location = new Point(370, 116), Size = new Size(100, 35) };

    public FormLicense(FormMain formMain) : base("Licence", new Size(484, 164))
    {
        this.formMain = formMain;
        CancelButton = btnClose;
        Controls.AddRange([lblState, new Label { Text = "Key", Location = new Point(12, 73), AutoSize = true }, txtKey, btnActivate, btnDeactivate, btnClose]);

        txtKey.TextChanged += (_, _) => btnActivate.Enabled = txtKey.Text.Trim() != "";
        btnActivate.Click += async (_, _) => await CallAsync(RestClient.ActivateAsync(txtKey.Text.Trim()));
        btnDeactivate.Click += async (_, _) => await CallAsync(RestClient.DeactivateAsync());
        Load += async (_, _) => await CallAsync(RestClient.GetLicenseAsync());
    }

    /// <summary>Shows the server's refusal, or the licence state, read again after a call the server did.</summary>
    async Task CallAsync<T>(Task<RestClient.ApiResult<T>> call)
    {
        try
        {
            RestClient.ApiResult<T> result;
            using (new CursorWait(this))
                result = await call;
            if (result.Result != RestClient.CommunicationResultEnum.OK)
                SharedCode.HandleError(formMain, result.Result, result.ErrorMessage);
            else if (result.Data is GetLicenseResult license)
                lblState.Text = (license.IsActive ? "Active. " : "Not active. ") + license.Message;
            else
                await CallAsync(RestClient.GetLicenseAsync());
        }
        catch (Exception ex)
        {
            formMain.ShowError(ex);
        }
    }
}
