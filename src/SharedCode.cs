using System.Data.Common;
using Serilog;
using Shared;

namespace AgileTimeTrackingCore;

/// <summary>Helpers the windows share: paths, messages, list binding, printing and screenshots.</summary>
public static class SharedCode
{
    public enum ActionDialogButtons
    {
        Approve,
        Reject,
        Withdraw,
        Revoke,
        Cancel
    }

    /// <summary>The program's folder in the user's local application data, or a folder in it; made when missing.</summary>
    public static string GetUserAppPath(string? folder = null)
    {
        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AgileTimeTracking");
        if (folder != null) path = Path.Combine(path, folder);
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>Where items the server refused (409, 422) are kept for FormConflicts.</summary>
    public static string GetUnprocessablePath() => GetUserAppPath("unprocessable");

    public static byte[] GetBytes(DbDataReader reader, int ordinal) => (byte[])reader.GetValue(ordinal);

    public static void HandleError(FormMain formMain, RestClient.CommunicationResultEnum result) => HandleError(formMain, result, null);

    /// <summary>Tells the main window how the server answered, then shows the message, or what the result means.</summary>
    public static void HandleError(FormMain formMain, RestClient.CommunicationResultEnum result, string? message)
    {
        formMain.HandleCommunicationResult(result);
        Log.Warning("Server call failed: {Result} {Message}", result, message);
        ShowError(message ?? result switch
        {
            RestClient.CommunicationResultEnum.FailedToConnect => "The server can't be reached.",
            RestClient.CommunicationResultEnum.BadPassword or RestClient.CommunicationResultEnum.InvalidRefreshToken => "Please sign in again.",
            RestClient.CommunicationResultEnum.Conflict => "The item conflicts with one the server already has.",
            RestClient.CommunicationResultEnum.NotFound => "The item was not found on the server.",
            RestClient.CommunicationResultEnum.Forbbiden => "You are not allowed to do this.",
            RestClient.CommunicationResultEnum.InvalidOldPassword => "The old password is wrong.",
            RestClient.CommunicationResultEnum.PaymentRequired => "The server has no active licence.",
            _ => "The server refused the request (" + result + ")."
        });
    }

    public static bool ShowConfirmationMessage(string message) =>
        MessageBox.Show(message, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

    public static void ShowMessage(string message) =>
        MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);

    public static void ShowError(string message) =>
        MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

    /// <summary>Binds the list again so that the control shows its changed items.</summary>
    public static void Rebind(ListControl control, object list)
    {
        control.DataSource = null;
        // A new context starts the list's position afresh: Mono keeps the old one, which is past the
        // end once the last item is removed, and throws.
        control.BindingContext = new BindingContext();
        control.DataSource = list;
    }

    public static DGVPrinter.DGVPrinter GetPrinter(Action<DGVPrinter.DGVPrinter> setup)
    {
        var printer = new DGVPrinter.DGVPrinter();
        setup(printer);
        return printer;
    }

    /// <summary>Fetches screenshot number serial (from 1) of the task and shows it in a window.</summary>
    public static void ShowScreen(int serial, Shared.Task task, long? userId)
    {
        // Run off the window's thread, so waiting for it here does not block the call's own continuations.
        var result = System.Threading.Tasks.Task.Run(() => RestClient.GetAsync<byte[]>($"Tasks/GetTaskImage?taskGuid={task.TaskGuid}&serial={serial}&userId={userId}")).GetAwaiter().GetResult();
        if (result.Result != RestClient.CommunicationResultEnum.OK)
            throw new InvalidOperationException("The screenshot could not be fetched: " + result.Result);

        using var image = Image.FromStream(new MemoryStream(result.Data!));
        using var form = new Form { Text = "Screenshot " + serial, ClientSize = new Size(1024, 640), StartPosition = FormStartPosition.CenterScreen };
        form.Controls.Add(new PictureBox { Dock = DockStyle.Fill, Image = image, SizeMode = PictureBoxSizeMode.Zoom });
        form.ShowDialog();
    }
}
