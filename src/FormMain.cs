using System.Drawing.Imaging;
using Serilog;
using Shared;
using Settings = AgileTimeTrackingCore.Properties.Settings;

namespace AgileTimeTrackingCore;

/// <summary>
/// The main window: signs the user in, tracks the running task, sends what waits in the local
/// database and opens every other window. Closing it hides it to the tray icon.
/// </summary>
public class FormMain : Form
{
    /// <summary>How often a screenshot is taken while a task runs.</summary>
    public static readonly TimeSpan ScreenshotInterval = TimeSpan.FromMinutes(2);
    /// <summary>No input for longer than this ends the running task at the last input (tests shorten it).</summary>
    internal static TimeSpan IdleLimit = TimeSpan.FromMinutes(5);
    /// <summary>How often waiting tasks and leaves are sent.</summary>
    public static readonly TimeSpan SendInterval = TimeSpan.FromMinutes(5);

    static readonly int[] MemoTaskTypes = [5, 9, 10, 11, 12, 13, 14, 15, 16, 40];
    static readonly int[] SubjectTaskTypes = [6, 7];

    public FormSplash? SplashForm { get; set; }

    bool signedIn;
    bool signingIn;
    bool exiting;
    bool sending;

    long? runningTaskId;
    DateTimeOffset runningStart;
    Skill? runningSkill;
    TaskType? runningType;
    Project? runningProject;
    /// <summary>With time boxing, how long the running task may take in all.</summary>
    TimeSpan? timeBox;

    readonly MenuStrip menu = new();
    readonly ToolStripMenuItem mnuAdmin = new("&Admin");
    readonly ToolStripMenuItem mnuConflicts = new("Sync &Conflicts...") { Name = "mnuConflicts", Enabled = false };
    readonly StatusStrip status = new();
    readonly ToolStripStatusLabel lblServer = new("Not signed in");
    internal readonly ComboBox cmbProject = new() { Name = "cmbProject", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 40), Size = new Size(360, 28) };
    internal readonly ComboBox cmbTask = new() { Name = "cmbTask", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 78), Size = new Size(360, 28) };
    internal readonly ComboBox cmbSubject = new() { Name = "cmbSubject", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 116), Size = new Size(360, 28), Visible = false };
    internal readonly TextBox txtMemo = new() { Name = "txtMemo", Location = new Point(100, 116), Size = new Size(360, 28), MaxLength = 255, Visible = false };
    readonly Label lblSubject = new() { Name = "lblSubject", Text = "Subject", Location = new Point(12, 119), AutoSize = true, Visible = false };
    readonly Label lblMemo = new() { Name = "lblMemo", Text = "Memo", Location = new Point(12, 119), AutoSize = true, Visible = false };
    internal readonly Button btnStartStop = new() { Name = "btnStartStop", Text = "&Start", Enabled = false, Location = new Point(100, 160), Size = new Size(120, 40) };
    internal readonly Label lblElapsed = new() { Name = "lblElapsed", Text = "00:00:00", Location = new Point(240, 168), AutoSize = true, Font = new Font("Tahoma", 14F) };
    readonly System.Windows.Forms.Timer tmrTracking = new() { Interval = 1000 };
    readonly System.Windows.Forms.Timer tmrScreenshot = new() { Interval = (int)ScreenshotInterval.TotalMilliseconds };
    readonly System.Windows.Forms.Timer tmrSend = new() { Interval = (int)SendInterval.TotalMilliseconds };

    public FormMain()
    {
        Text = "Agile Worklog";
        Font = new Font("Tahoma", 10.2F);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(480, 240);

        var mnuFile = new ToolStripMenuItem("&File");
        AddMenu(mnuFile, "&Send Now", async () => await SendPendingAsync());
        mnuFile.DropDownItems.Add(mnuConflicts);
        mnuConflicts.Click += (_, _) => ShowConflicts();
        mnuFile.DropDownItems.Add(new ToolStripSeparator());
        AddMenu(mnuFile, "Change &Password...", () => ShowWindow(new FormChangePassword(this)));
        AddMenu(mnuFile, "Sign &Out", async () => await SignOutAsync());
        AddMenu(mnuFile, "E&xit", ExitProgram);

        var mnuTime = new ToolStripMenuItem("&Time");
        AddMenu(mnuTime, "&Report Time...", () => ShowWindow(new FormReportTime()));
        AddMenu(mnuTime, "Request &Leave...", async () => { ShowWindow(new FormRequestLeave()); await SendPendingAsync(); });
        AddMenu(mnuTime, "&My Leave Requests...", async () => await ShowLeaveReportAsync(false));
        AddMenu(mnuTime, "Leave &Approvals...", async () => await ShowLeaveReportAsync(true));
        AddMenu(mnuTime, "My &Tasks...", async () => await FormTaskReport.ShowAsync(this, false));
        AddMenu(mnuTime, "Task A&pprovals...", async () => await FormTaskReport.ShowAsync(this, true));
        AddMenu(mnuTime, "&Statistics...", () => ShowWindow(new FormStatistics(this)));

        AddMenu(mnuAdmin, "&Users...", () => ShowWindow(new FormUserManagement(this)));
        AddMenu(mnuAdmin, "&Projects...", () => ShowWindow(new FormProjectManagement(this)));
        AddMenu(mnuAdmin, "&Holidays...", () => ShowWindow(new FormHolidayManagement(this)));
        AddMenu(mnuAdmin, "&Settings...", () => ShowWindow(new FormSettings(this)));
        AddMenu(mnuAdmin, "&Licence...", () => ShowWindow(new FormLicense(this)));
        mnuAdmin.Visible = false;

        menu.Items.AddRange([mnuFile, mnuTime, mnuAdmin]);
        status.Items.Add(lblServer);
        MainMenuStrip = menu;
        Controls.AddRange([
            new Label { Text = "Project", Location = new Point(12, 43), AutoSize = true }, cmbProject,
            new Label { Text = "Task", Location = new Point(12, 81), AutoSize = true }, cmbTask,
            lblSubject, cmbSubject, lblMemo, txtMemo, btnStartStop, lblElapsed, menu, status]);

        cmbProject.SelectedIndexChanged += cmbProject_SelectedIndexChanged;
        cmbTask.SelectedIndexChanged += cmbTask_SelectedIndexChanged;
        cmbSubject.SelectedIndexChanged += (_, _) => UpdateStartButton();
        btnStartStop.Click += btnStartStop_Click;
        tmrTracking.Tick += tmrTracking_Tick;
        tmrScreenshot.Tick += (_, _) => SafeTakeScreenshot();
        tmrSend.Tick += async (_, _) => await SendPendingAsync();
        Shown += FormMain_Shown;
        FormClosing += FormMain_FormClosing;
    }

    static void AddMenu(ToolStripMenuItem parent, string text, Action onClick) =>
        parent.DropDownItems.Add(text, null, (_, _) => onClick());

    void ShowWindow(Form form)
    {
        using (form) form.ShowDialog(this);
    }

    private async void FormMain_Shown(object? sender, EventArgs e)
    {
        // Lets the splash hide first.
        await Task.Yield();
        if (!await SignInAsync())
        {
            ExitProgram();
            return;
        }
        // What a crash left running is dropped once, at start.
        DAL.DeleteUncompletedTasks();
        // Time boxing and the short leave's length are the server's work settings.
        await SyncCode.RefreshWorkingEnvironment(this, this);
        await SendPendingAsync();
        tmrSend.Start();
    }

    /// <summary>Asks for the credentials until the server takes them; false when the user cancels.</summary>
    internal async Task<bool> SignInAsync()
    {
        signingIn = true;
        try
        {
            while (true)
            {
                using var form = new FormCredentials();
                if (form.ShowDialog(this) != DialogResult.OK) return false;

                string userId = form.txtUserId.Text.Trim();
                RestClient.ApiResult<AuthenticationPacket> result;
                using (new CursorWait(this))
                    result = await RestClient.LoginAsync(userId, form.txtPassword.Text.Trim());
                if (result.Result == RestClient.CommunicationResultEnum.OK)
                {
                    SignedIn(userId, result.Data!);
                    return true;
                }
                SharedCode.HandleError(this, result.Result,
                    result.Result == RestClient.CommunicationResultEnum.BadPassword ? "Wrong user id or password." : result.ErrorMessage);
            }
        }
        finally
        {
            signingIn = false;
        }
    }

    /// <summary>Stops the running task and lets what waits go first, ends the session, then asks for the sign-in again; Cancel ends the program.</summary>
    internal async Task SignOutAsync()
    {
        if (runningTaskId != null) StopTask(DateTimeOffset.Now);
        while (sending) await Task.Delay(100);
        await RestClient.LogoutAsync();
        signedIn = false;
        lblServer.Text = "Not signed in";
        Settings.Default.AuthToken = "";
        Settings.Default.Save();
        if (!await SignInAsync()) ExitProgram();
    }

    /// <summary>Keeps the new token and opens the user's local database.</summary>
    internal void SignedIn(string userId, AuthenticationPacket packet)
    {
        var settings = Settings.Default;
        settings.AuthToken = packet.AccessToken;
        settings.IsAdmin = packet.IsAdmin;
        settings.Id = packet.Id;
        settings.UserId = userId;
        settings.Save();
        Main.AppUser = packet.User ?? new User { Id = packet.Id, Name = userId };

        DAL.Close();
        DAL.Connect();
        signedIn = true;
        mnuAdmin.Visible = packet.IsAdmin;
        lblServer.Text = "Signed in as " + Main.AppUser.Name;
        SyncCode.PopulateListControlProject(cmbProject, false);
        _ = RefreshProjectsAsync();
    }

    internal async Task RefreshProjectsAsync()
    {
        try
        {
            if (runningTaskId != null) return;
            cmbProject.DataSource = await SyncCode.GetProjects();
            cmbProject.SelectedIndex = -1;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Projects could not be refreshed");
        }
    }

    /// <summary>Shows whether the server answered; a refused token asks for the sign-in again.</summary>
    public async void HandleCommunicationResult(RestClient.CommunicationResultEnum result)
    {
        lblServer.Text = result switch
        {
            RestClient.CommunicationResultEnum.OK => "Connected as " + Main.AppUser.Name,
            RestClient.CommunicationResultEnum.FailedToConnect => "Offline: the server can't be reached",
            _ => "Server answered: " + result
        };

        if ((result == RestClient.CommunicationResultEnum.BadPassword || result == RestClient.CommunicationResultEnum.InvalidRefreshToken)
            && signedIn && !signingIn)
        {
            signedIn = false;
            if (!await SignInAsync()) ExitProgram();
        }
    }

    public void ShowError(string message)
    {
        Log.Error(message);
        SharedCode.ShowError(message);
    }

    public void ShowError(Exception ex)
    {
        Log.Error(ex, ex.Message);
        SharedCode.ShowError(ex.Message);
    }

    /// <summary>Brings the hidden window back, as a click on the tray icon does.</summary>
    public void Reactivate()
    {
        Show();
        WindowState = FormWindowState.Normal;
        Activate();
    }

    private void FormMain_FormClosing(object? sender, FormClosingEventArgs e)
    {
        if (exiting || e.CloseReason != CloseReason.UserClosing) return;
        e.Cancel = true;
        Hide();
        SplashForm?.ShowHint("Agile Worklog keeps running here; click the icon to open it.", ToolTipIcon.Info, true);
    }

    /// <summary>Ends the running task, closes the database and ends the program.</summary>
    internal void ExitProgram()
    {
        exiting = true;
        if (runningTaskId != null) StopTask(DateTimeOffset.Now);
        DAL.Close();
        if (SplashForm != null) SplashForm.niMain.Visible = false;
        Log.CloseAndFlush();
        Application.Exit();
    }

    // ---------------------------------------------------------------------------------------------
    // Live tracking

    private void cmbProject_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // As in the report dialog, the first project takes the internal tasks too.
        cmbTask.DataSource = cmbProject.SelectedIndex switch
        {
            0 => Constants.ListOfExtendedInternalTasks,
            > 0 => Constants.ListOfTasks,
            _ => null
        };
        cmbTask.SelectedIndex = -1;
        UpdateStartButton();
    }

    private async void cmbTask_SelectedIndexChanged(object? sender, EventArgs e)
    {
        var type = cmbTask.SelectedItem as TaskType;
        lblMemo.Visible = txtMemo.Visible = type != null && MemoTaskTypes.Contains(type.Id);
        lblSubject.Visible = cmbSubject.Visible = type != null && SubjectTaskTypes.Contains(type.Id);
        if (cmbSubject.Visible)
        {
            try
            {
                long projectId = ((Project)cmbProject.SelectedItem).Id;
                cmbSubject.DataSource = (await SyncCode.GetSkills(type!.Id == 7)).Where(x => x.idProject == projectId).ToList();
                cmbSubject.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Skill plans could not be loaded");
            }
        }
        UpdateStartButton();
    }

    void UpdateStartButton()
    {
        btnStartStop.Enabled = runningTaskId != null
            || (cmbProject.SelectedIndex > -1 && cmbTask.SelectedIndex > -1 && (!cmbSubject.Visible || cmbSubject.SelectedIndex > -1));
    }

    private async void btnStartStop_Click(object? sender, EventArgs e)
    {
        try
        {
            if (runningTaskId == null)
                await StartTaskAsync();
            else
                StopTask(DateTimeOffset.Now);
        }
        catch (Exception ex)
        {
            ShowError(ex);
        }
    }

    /// <summary>
    /// Starts the chosen task. A task on a skill plan with time boxing on may take only the plan's
    /// time left; with none left it does not start.
    /// </summary>
    internal async Task<bool> StartTaskAsync()
    {
        var project = (Project)cmbProject.SelectedItem;
        var type = (TaskType)cmbTask.SelectedItem;
        Skill? skill = cmbSubject.Visible ? (Skill)cmbSubject.SelectedItem : null;
        string? memo = txtMemo.Visible && txtMemo.Text.Trim() != "" ? txtMemo.Text.Trim() : null;

        TimeSpan? limit = null;
        if (skill != null && Settings.Default.IsTimeBoxingEnabled)
        {
            limit = await GetTimeLeftAsync(type, project, skill);
            if (limit <= TimeSpan.Zero)
            {
                ShowError("No time is left on this plan.");
                return false;
            }
        }

        runningTaskId = DAL.BeginTask(project, type, memo, skill);
        runningStart = DateTimeOffset.Now;
        (runningProject, runningType, runningSkill, timeBox) = (project, type, skill, limit);
        SetTrackingControls(true);
        return true;
    }

    /// <summary>The plan's time left on the server; null when the server can't tell.</summary>
    async Task<TimeSpan?> GetTimeLeftAsync(TaskType type, Project project, Skill skill)
    {
        var left = await RestClient.GetDurationLeftAsync(type.Id, project.Id, skill.Id);
        HandleCommunicationResult(left.Result);
        return left.Result == RestClient.CommunicationResultEnum.OK ? TimeSpan.FromSeconds(left.Data) : null;
    }

    /// <summary>Ends the running task at the given moment and sends it.</summary>
    internal void StopTask(DateTimeOffset end)
    {
        long seconds = Math.Max(0, (long)Math.Round((end - runningStart).TotalSeconds));
        DAL.EndTask(runningTaskId!.Value, seconds);
        runningTaskId = null;
        (runningProject, runningType, runningSkill, timeBox) = (null, null, null, null);
        SetTrackingControls(false);
        if (!exiting) _ = SendPendingAsync();
    }

    void SetTrackingControls(bool running)
    {
        cmbProject.Enabled = cmbTask.Enabled = cmbSubject.Enabled = txtMemo.Enabled = !running;
        btnStartStop.Text = running ? "&Stop" : "&Start";
        lblElapsed.Text = "00:00:00";
        tmrTracking.Enabled = tmrScreenshot.Enabled = running;
        UpdateStartButton();
    }

    private void tmrTracking_Tick(object? sender, EventArgs e)
    {
        if (runningTaskId == null) return;
        var elapsed = DateTimeOffset.Now - runningStart;
        lblElapsed.Text = elapsed.ToString(@"hh\:mm\:ss");

        if (timeBox != null && elapsed >= timeBox)
        {
            StopTask(runningStart + timeBox.Value);
            SplashForm?.ShowHint("The task stopped: its planned time is used up.");
            return;
        }

        try
        {
            if (IdleMonitor.GetInputIdleTime() > IdleLimit)
            {
                var lastInput = IdleMonitor.GetLastInputTime();
                StopTask(lastInput);
                SplashForm?.ShowHint("The task stopped at your last input, " + lastInput.ToLocalTime().ToString("t") + ".");
            }
        }
        catch (System.ComponentModel.Win32Exception ex)
        {
            Log.Warning("Idle time unknown: {Message}", ex.Message);
        }
    }

    /// <summary>Stores a JPEG of the screen with the running task.</summary>
    internal void SafeTakeScreenshot()
    {
        try
        {
            if (runningTaskId == null) return;
            var bounds = Screen.PrimaryScreen.Bounds;
            using var bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (var g = Graphics.FromImage(bitmap))
                g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            using var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Jpeg);
            DAL.AddImage(runningTaskId.Value, stream.ToArray());
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Screenshot failed");
        }
    }

    /// <summary>Applies a changed time boxing setting to the running task.</summary>
    public async void NotifyTimeBoxingHasChanged()
    {
        try
        {
            if (runningTaskId == null || runningSkill == null) return;
            if (!Settings.Default.IsTimeBoxingEnabled)
            {
                timeBox = null;
                return;
            }
            // The server does not count the running task yet, so its time so far is added.
            var left = await GetTimeLeftAsync(runningType!, runningProject!, runningSkill);
            if (left != null && runningTaskId != null) timeBox = DateTimeOffset.Now - runningStart + left;
        }
        catch (Exception ex)
        {
            ShowError(ex);
        }
    }

    // ---------------------------------------------------------------------------------------------
    // Sending what waits

    /// <summary>
    /// Sends every waiting task with its screenshots, then every waiting leave, deleting each
    /// once the server has it. An item the server refuses (409, 422) is kept as a file for
    /// FormConflicts; an unreachable server leaves everything for the next try.
    /// </summary>
    internal async Task SendPendingAsync()
    {
        if (sending || !signedIn) return;
        sending = true;
        bool newConflicts = false;
        try
        {
            foreach (var task in DAL.GetPendingTasks())
            {
                var result = await RestClient.PostTask(task);
                if (IsRefused(result.Result))
                {
                    KeepConflict(task.TaskGuid, task);
                    newConflicts = true;
                }
                else if (result.Result != RestClient.CommunicationResultEnum.OK)
                {
                    HandleCommunicationResult(result.Result);
                    return;
                }
                else if (!await SendImagesAsync(task)) return;
                // The schema deletes the images of a refused task with it.
                DAL.DeleteTask(task);
            }

            foreach (var leave in DAL.GetPendingLeaves())
            {
                var result = await RestClient.PostLeave(leave);
                if (IsRefused(result.Result))
                {
                    KeepConflict(leave.TaskGuid, leave);
                    newConflicts = true;
                }
                else if (result.Result != RestClient.CommunicationResultEnum.OK)
                {
                    HandleCommunicationResult(result.Result);
                    return;
                }
                DAL.DeleteLeave(leave);
            }
            HandleCommunicationResult(RestClient.CommunicationResultEnum.OK);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Sending failed");
        }
        finally
        {
            sending = false;
            mnuConflicts.Enabled = GetConflicts().Count > 0;
            if (newConflicts) ShowConflicts();
        }
    }

    /// <summary>Sends the task's screenshots, numbered from 1; false when one could not be sent.</summary>
    async Task<bool> SendImagesAsync(TaskEx task)
    {
        int serial = 0;
        foreach (var image in DAL.GetTaskImages(task.Id))
        {
            image.TaskGuid = task.TaskGuid;
            image.Serial = ++serial;
            var result = await RestClient.PostTaskImageAsync(image);
            if (result != RestClient.CommunicationResultEnum.OK && !IsRefused(result))
            {
                HandleCommunicationResult(result);
                return false;
            }
            DAL.DeleteImageTask(image);
        }
        return true;
    }

    static bool IsRefused(RestClient.CommunicationResultEnum result) =>
        result == RestClient.CommunicationResultEnum.Conflict || result == RestClient.CommunicationResultEnum.UnprocessableEntity;

    static void KeepConflict(Guid guid, object item) =>
        File.WriteAllText(Path.Combine(SharedCode.GetUnprocessablePath(), guid + ".json"), Support.Serialize(item));

    /// <summary>The refused items; a leave is read as a task, since the list shows only what both have.</summary>
    internal static List<Shared.Task> GetConflicts() =>
        Directory.GetFiles(SharedCode.GetUnprocessablePath(), "*.json")
            .Select(file => Support.Deserialize<Shared.Task>(File.ReadAllText(file))).ToList();

    void ShowConflicts()
    {
        using (var form = new FormConflicts(this) { Data = GetConflicts() })
            form.ShowDialog(this);
        mnuConflicts.Enabled = GetConflicts().Count > 0;
    }

    // ---------------------------------------------------------------------------------------------
    // Reports

    /// <summary>The user's own leave requests, or with approvals those the user may approve.</summary>
    internal async Task ShowLeaveReportAsync(bool approvals)
    {
        try
        {
            long? userId = approvals ? null : Settings.Default.Id;
            RestClient.ApiResult<List<Leave>> result;
            using (new CursorWait(this))
                result = await RestClient.GetLeavesAsync(userId, null, null, null, null, null, null, approvals ? (byte)0 : null);
            if (result.Result != RestClient.CommunicationResultEnum.OK)
            {
                SharedCode.HandleError(this, result.Result, result.ErrorMessage);
                return;
            }
            HandleCommunicationResult(result.Result);
            ShowWindow(new FormLeaveReport(this)
            {
                Records = new SortableBindingList<Leave>(result.Data!),
                Id = userId,
                CanApprove = approvals,
                subTitle = approvals ? "Requests to approve" : Main.AppUser.Name
            });
        }
        catch (Exception ex)
        {
            ShowError(ex);
        }
    }
}
