using AgileTimeTrackingCore.Properties;
using Shared;
using static AgileTimeTrackingCore.Tests.Ui;

namespace AgileTimeTrackingCore.Tests;

/// <summary>The windows the main window opens from its menus, driven as a user would, against the server stand-in.</summary>
[Collection("server")]
public class AdminWindowsTests(ServerFixture fixture)
{
    /// <summary>
    /// Tick count at class load, so the names made here differ from those left by earlier runs
    /// against the same server; Select matches by containment, so the stamp keeps those from
    /// matching.
    /// </summary>
    static readonly string Stamp = DateTime.Now.Ticks.ToString();
    /// <summary>
    /// For reading a non-public field and calling a non-public method through reflection.
    /// </summary>
    const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

    /// <summary>Time on a skill transfer plan is reported with projects and plans refreshed from the server, stored, then sent.</summary>
    [Fact]
    public void ReportedTimeIsStoredThenSent()
    {
        string project = "Reported " + Stamp;
        // Messages are collected across tests, so each test clears them before NoErrorShown judges
        // what this run showed.
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = await SignInAsync();
            Menu(main, "&Report Time...");
            var form = await Shown<FormReportTime>();
            // Made after the window has loaded its lists from the local copy, so only the refresh buttons can show them.
            long projectId = (await Server(RestClient.AddProjectAsync(new ProjectExtended { Name = project, IsEnabled = true }))).Id;
            // One development plan and one transfer plan on the same project, so the subject list
            // can be checked to offer the transfer one.
            foreach (bool transfer in new[] { false, true })
                await Server(RestClient.AddSkillAsync(new SkillExtended
                    { UserId = Settings.Default.Id, idProject = projectId, Subject = (transfer ? "Transfer " : "Development ") + Stamp, IsTransfer = transfer, Duration = 7200 }));
            await Press(form, "btnProjectRefresh");
            await Until(() => Select(Get<ComboBox>(form, "cmbProject"), project));
            // The pickers span 90 minutes: 90 × 60 = 5400 seconds, the duration asserted below,
            // not the plan's 7200.
            var start = DateTime.Now.AddHours(-3);
            Get<DateTimePicker>(form, "dtpStart").Value = start;
            Get<DateTimePicker>(form, "dtpFinish").Value = start.AddMinutes(90);
            // A subject is needed only while its combo shows, whichever task was chosen before.
            foreach (var (taskType, submit) in new[] { ("Skill Transfer", false), ("Other", true), ("Skill Transfer", false) })
            {
                Select(Get<ComboBox>(form, "cmbTask"), taskType);
                Assert.Equal(submit, Get<Button>(form, "btnSubmit").Enabled);
            }
            // Refreshed only after a task type is chosen, so the subjects come from the server.
            await Press(form, "btnSubjectRefresh");
            await Until(() => Select(Get<ComboBox>(form, "cmbSubject"), "Transfer " + Stamp));
            await Press(form, "btnSubmit");
            await Until(() => !form.Visible);

            // The pending task is filtered by project id, so tasks left by other tests don't
            // count.
            var task = Assert.Single(DAL.GetPendingTasks(), x => x.Id_Project == projectId);
            Assert.Equal(((short)7, 5400L, true), (task.TaskType, task.Duration, task.IsManual));
            // Sending moves the task out of the local pending list and onto the server.
            await main.SendPendingAsync();
            Assert.DoesNotContain(DAL.GetPendingTasks(), x => x.Id_Project == projectId);
            var sent = Assert.Single(await Server(RestClient.GetTasksAsync(Settings.Default.Id, 7, null, null, projectId, null, null, null)));
            // The server copy keeps the local guid and skill id and starts as pending.
            Assert.Equal((task.TaskGuid, task.Id_Skill, (byte)ApprovalStatus.Pending), (sent.TaskGuid, sent.Id_Skill, sent.Status));
        });
        // Checked after Run, once the window thread has ended.
        NoErrorShown();
    }

    /// <summary>
    /// A department is added and renamed; a user with a manager found by search is added to it (after a refused user
    /// id, with the start date entered), disabled (then listed only without "Enabled Only") and deleted; then the
    /// department is deleted, on the server and locally.
    /// </summary>
    [Fact]
    public void DepartmentsAndUsersAreKept()
    {
        string department = "Department " + Stamp, renamed = "Renamed " + Stamp, user = "User " + Stamp;
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = await SignInAsync();
            Menu(main, "&Users...");
            var form = await Shown<FormUserManagement>();
            ListBox departments = Get<ListBox>(form, "lstDepartment"), users = Get<ListBox>(form, "lstUser");
            // Waits for the first load, so the added department is not lost to a later fill of the
            // list.
            await Until(() => departments.Items.Count > 0);
            await Press(form, "btnAddDepartment");
            var dialog = await Shown<FormDepartment>();
            dialog.txtName.Text = department;
            await Press(dialog, "btnSubmit");
            await Until(() => Select(departments, department));
            await Press(form, "btnEditDepartment");
            dialog = await Shown<FormDepartment>();
            dialog.txtName.Text = renamed;
            await Press(dialog, "btnSubmit");
            await Until(() => Select(departments, renamed));
            // The id comes from the list's bound item and is used against both the server and the
            // local copy.
            int departmentId = ((Department)departments.SelectedItem).Id;
            Assert.Contains(await Server(RestClient.GetDepartmentsAsync()), x => x.Id == departmentId && x.Name == renamed);
            Assert.Contains(DAL.GetDepartments(), x => x.Id == departmentId && x.Name == renamed);

            await Until(() => users.DataSource != null);
            await Press(form, "btnAddUser");
            var userForm = await Shown<FormUser>();
            // A new user's department defaults to the one selected in the list.
            await Until(() => Get<ComboBox>(userForm, "cmbDepartment").Text == renamed);
            // A taken user id first: the server refuses it and the dialog comes back with what was entered.
            var started = DateTime.Today.AddDays(-10);
            Get<TextBox>(userForm, "txtUserId").Text = "admin";
            Get<DateTimePicker>(userForm, "dtpStartDate").Value = started;
            Get<TextBox>(userForm, "txtName").Text = user;
            Get<TextBox>(userForm, "txtPassword").Text = "password1";
            // The manager is chosen through the search dialog; its id is checked to equal the
            // admin's below.
            await Press(userForm, "btnSelect");
            var search = await Shown<FormSearchForUser>();
            Get<TextBox>(search, "txtName").Text = "Admin";
            await Press(search, "btnSearch");
            await Until(() => Select(Get<ListBox>(search, "lstUsers"), "Admin"));
            await Press(search, "btnOK");
            await Until(() => Get<TextBox>(userForm, "txtManager").Text == "Admin");
            await Press(userForm, "btnOK");
            // Remove both waits for the conflict message and takes it out, so NoErrorShown does
            // not count it.
            await Until(() => Ui.Messages.Remove("The item conflicts with one the server already has."));
            await Until(() => userForm.Visible);
            Assert.Equal(started, Get<DateTimePicker>(userForm, "dtpStartDate").Value.Date);
            // A fresh id, so the second OK is accepted.
            Get<TextBox>(userForm, "txtUserId").Text = "user" + Stamp;
            await Press(userForm, "btnOK");
            await Until(() => Select(users, user));

            await Press(form, "btnEditUser");
            userForm = await Shown<FormUser>();
            await Until(() => Get<TextBox>(userForm, "txtName").Text == user);
            Get<CheckBox>(userForm, "chkEnabled").Checked = false;
            await Press(userForm, "btnOK");
            // With "Enabled Only" checked on the main form, the disabled user drops out of the
            // list.
            await Until(() => !Select(users, user));
            Get<CheckBox>(form, "chkEnabled").Checked = false;
            await Until(() => Select(users, user));
            // Single, because the department is new and holds only this user.
            var kept = Assert.Single(await Server(RestClient.GetUserExtendedListByDepartment(departmentId, true)));
            Assert.Equal(("user" + Stamp, Settings.Default.Id, false, started), (kept.UserId, kept.IdManager, kept.IsEnabled, kept.StartDate.Date));

            await Press(form, "btnDeleteUser");
            // The list empties because this user was the department's only member.
            await Until(() => users.Items.Count == 0);
            Assert.Empty(await Server(RestClient.GetUserExtendedListByDepartment(departmentId, true)));
            await Press(form, "btnDeleteDepartment");
            await Until(() => !Select(departments, renamed));
            Assert.DoesNotContain(await Server(RestClient.GetDepartmentsAsync()), x => x.Id == departmentId);
            Assert.DoesNotContain(DAL.GetDepartments(), x => x.Id == departmentId);
            await CloseAsync(form);
        });
        NoErrorShown();
    }

    /// <summary>The admin's skill transfer plan is added (hidden by the development filter), edited and deleted, on the server.</summary>
    [Fact]
    public void SkillPlansAreAddedFilteredEditedAndDeleted()
    {
        string project = "Plans " + Stamp, plan = "Plan " + Stamp;
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = await SignInAsync();
            // Made before the dialog opens, so its project combo lists it.
            await Server(RestClient.AddProjectAsync(new ProjectExtended { Name = project, IsEnabled = true }));
            Menu(main, "&Users...");
            var users = await Shown<FormUserManagement>();
            await Until(() => Select(Get<ListBox>(users, "lstDepartment"), "Administration"));
            await Until(() => Select(Get<ListBox>(users, "lstUser"), "Admin"));
            await Press(users, "btnSkill");
            var form = await Shown<FormSkillManagement>();
            var plans = Get<ListBox>(form, "lstPlans");
            await Until(() => plans.DataSource != null);
            await Press(form, "btnAddSkill");
            var dialog = await Shown<FormSkill>();
            await Until(() => Select(Get<ComboBox>(dialog, "cmbProject"), project));
            Get<TextBox>(dialog, "txtSubject").Text = plan;
            Get<RadioButton>(dialog, "rbTransfer").Checked = true;
            // 3 hours are stored as 3 × 3600 = 10800 seconds.
            Get<NumericUpDown>(dialog, "nudHours").Value = 3;
            // With the server unreachable the save fails, and the dialog comes back with what was entered.
            Settings.Default.ServerURL = "http://127.0.0.1:1";
            await Press(dialog, "btnOK");
            // Both the message and the reshown dialog are awaited, so the values are read from the
            // reshown dialog.
            await Until(() => Ui.Messages.Contains("The server can't be reached.") && dialog.Visible);
            await Task.Delay(500); // time for the shown-again dialog's Load
            // Set back before the retry, so the second OK reaches the server.
            Settings.Default.ServerURL = fixture.Server.Url;
            Assert.Equal((project, plan, true, 3m), (Get<ComboBox>(dialog, "cmbProject").Text, Get<TextBox>(dialog, "txtSubject").Text,
                Get<RadioButton>(dialog, "rbTransfer").Checked, Get<NumericUpDown>(dialog, "nudHours").Value));
            // The unreachable-server message is not one NoErrorShown allows.
            Ui.Messages.Clear();
            await Press(dialog, "btnOK");
            await Until(() => Select(plans, plan));
            // Unchecking "transfer" hides transfer plans; checking it again shows them.
            Get<CheckBox>(form, "chkTransfer").Checked = false;
            await Until(() => !Select(plans, plan));
            Get<CheckBox>(form, "chkTransfer").Checked = true;
            await Until(() => Select(plans, plan));

            await Press(form, "btnEditSkill");
            dialog = await Shown<FormSkill>();
            await Until(() => Get<TextBox>(dialog, "txtSubject").Text == plan);
            Get<TextBox>(dialog, "txtSubject").Text = plan + " edited";
            await Press(dialog, "btnOK");
            await Until(() => Select(plans, plan + " edited"));
            // Matched by prefix, because the subject now ends in " edited".
            var kept = Assert.Single(await Server(RestClient.GetUserSkillsAsync(Settings.Default.Id, true)), x => x.Subject.StartsWith(plan));
            Assert.Equal((plan + " edited", project, 3 * 3600L), (kept.Subject, kept.ProjectName, kept.Duration));

            await Press(form, "btnDeleteSkill");
            await Until(() => !Select(plans, plan));
            Assert.DoesNotContain(await Server(RestClient.GetUserSkillsAsync(Settings.Default.Id)), x => x.Subject.StartsWith(plan));
            await CloseAsync(form);
            await CloseAsync(users);
        });
        NoErrorShown();
    }

    /// <summary>A project is added, disabled (then listed only without "Enabled Only") and deleted, on the server.</summary>
    [Fact]
    public void ProjectsAreAddedDisabledAndDeleted()
    {
        string name = "Project " + Stamp;
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = await SignInAsync();
            Menu(main, "&Projects...");
            var form = await Shown<FormProjectManagement>();
            var list = Get<ListBox>(form, "lstProject");
            // Adding waits until the list is bound, so the new project is looked up in the bound
            // list.
            await Until(() => list.DataSource != null);
            await Press(form, "btnAddProject");
            var project = await Shown<FormProject>();
            Get<TextBox>(project, "txtName").Text = name;
            await Press(project, "btnOK");
            await Until(() => Select(list, name));

            await Press(form, "btnEditProject");
            project = await Shown<FormProject>();
            Get<CheckBox>(project, "chkEnabled").Checked = false;
            await Press(project, "btnOK");
            // Disabled projects leave the list while "Enabled Only" is checked.
            await Until(() => !Select(list, name));
            Get<CheckBox>(form, "chkEnabled").Checked = false;
            await Until(() => Select(list, name));
            Assert.False((await Server(RestClient.GetProjectExtendedListAsync(false))).Single(p => p.Name == name).IsEnabled);

            await Press(form, "btnDeleteProject");
            await Until(() => !Select(list, name));
            Assert.DoesNotContain(await Server(RestClient.GetProjectExtendedListAsync(false)), p => p.Name == name);
            await CloseAsync(form);
        });
        NoErrorShown();
    }

    /// <summary>A holiday of three days is added to the shown year, seen read-only with its finish, copied alone and with all to later years, then revoked.</summary>
    [Fact]
    public void HolidaysAreAddedCopiedAndRevoked()
    {
        string name = "Holiday " + Stamp;
        int year = DateTime.Now.Year;
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            using var main = await SignInAsync();
            Menu(main, "&Holidays...");
            var form = await Shown<FormHolidayManagement>();
            var list = Get<ListBox>(form, "lstHolidays");
            await Until(() => list.DataSource != null);
            await Press(form, "btnAdd");
            var dialog = await Shown<FormHoliday>();
            // Start and finish both fall in the shown year; 2 to 4 March is three days.
            Get<DateTimePicker>(dialog, "dtpStart").Value = new DateTime(year, 3, 2);
            Get<DateTimePicker>(dialog, "dtpFinish").Value = new DateTime(year, 3, 4);
            Get<TextBox>(dialog, "txtMemo").Text = name;
            await Press(dialog, "btnSubmit");
            await Until(() => Select(list, name));

            await Press(form, "btnInfo");
            dialog = await Shown<FormHoliday>();
            // Opened by Info, the dialog only shows: the memo cannot be edited and Submit is
            // hidden.
            Assert.Equal((name, new DateTime(year, 3, 4), false, false),
                (Get<TextBox>(dialog, "txtMemo").Text, Get<DateTimePicker>(dialog, "dtpFinish").Value.Date, Get<TextBox>(dialog, "txtMemo").Enabled, Get<Button>(dialog, "btnSubmit").Visible));
            await CloseAsync(dialog);

            // Copy takes the selected holiday to next year; Copy All takes every holiday to the
            // year after.
            foreach (var (button, target) in new[] { ("btnCopy", year + 1), ("btnCopyAll", year + 2) })
            {
                await Press(form, button);
                var copy = await Shown<FormCopyToYear>();
                copy.nudTargetYear.Value = target;
                await Press(copy, "btnOK");
                // Messages are not cleared between copies, so one completion each gives 1 after
                // the first and 2 after the second.
                await Until(() => Ui.Messages.Count == target - year);
                // The copy keeps the day and month: 2 March of the target year.
                Assert.Contains(await Server(RestClient.GetHolidaysAsync(target)), x => x.Memo == name && x.Start.Date == new DateTime(target, 3, 2));
            }

            await Press(form, "btnRevoke");
            await Until(() => !Select(list, name));
            Assert.DoesNotContain(await Server(RestClient.GetHolidaysAsync(year)), x => x.Memo == name);
            await CloseAsync(form);
        });
        NoErrorShown();
    }

    /// <summary>The settings show the server's values; each Save sends its value to the server and keeps it in the settings.</summary>
    [Fact]
    public void SettingsLoadFromServerAndSaveEachValue()
    {
        // A server of its own, so the work environment changed here does not reach other tests.
        using var server = new ServerStandIn().SetUp();
        var settings = Settings.Default;
        // Settings.Default is shared by every test, so these values are put back in finally.
        var before = (settings.CheckInTimeHour, settings.CheckInTimeMinute, settings.WeekEndDays, settings.MaxShortLeaveSeconds, settings.WorkingSecondsPerDay, settings.IsTimeBoxingEnabled);
        try
        {
            Ui.Messages.Clear();
            Ui.Run(async () =>
            {
                using var main = await SignInAsync(server.Url);
                // Friday alone is set on the server, so a checked Friday box proves the form
                // loaded from it.
                await Server(RestClient.SetWeekEndDays([DayOfWeek.Friday]));
                Menu(main, "&Settings...");
                var form = await Shown<FormSettings>();
                await Until(() => Get<CheckBox>(form, "chkFri").Checked);
                Assert.False(Get<CheckBox>(form, "chkSat").Checked);

                // Only the time of day is saved; the date part plays no role.
                Get<DateTimePicker>(form, "dtpCheckInTime").Value = new DateTime(2025, 1, 1, 8, 30, 0);
                Get<CheckBox>(form, "chkSun").Checked = true;
                // 90 minutes: 90 × 60 = 5400 seconds.
                Get<NumericUpDown>(form, "nudShortLeaveDuration").Value = 90;
                // The hours stay as loaded, 8, so the day is 8 × 3600 + 1800 = 30600 seconds.
                Get<NumericUpDown>(form, "nudMinutes").Value = 30;
                Get<RadioButton>(form, "rbTimeBoxingDisabled").Checked = true;
                string[] saves = ["btnSaveCheckInTime", "btnSaveWeekendDays", "btnSaveShortLeaveDuration", "btnSaveWorkingHours", "btnSaveTimeBoxing"];
                foreach (string save in saves) await Press(form, save);
                // Each Save button disables once its value is saved, so this waits for all five.
                await Until(() => saves.All(x => !Get<Button>(form, x).Enabled));
                await CloseAsync(form);

                var env = await Server(RestClient.GetWorkEnvironmentAsync());
                // The server's list and the settings' string hold the same two days in different
                // orders; each order is checked as it is kept.
                Assert.Equal(("08:30:00", "Sunday,Friday", 5400, 8 * 3600 + 1800, false),
                    (env.CheckInTime.ToString(), string.Join(",", env.WeekEndDays), env.MaxShortLeaveSeconds, env.WorkingSecondsPerDay, env.IsTimeBoxingEnabled));
            });
            NoErrorShown();
            Assert.Equal((8, 30, "Friday,Sunday", 5400, 8 * 3600 + 1800, false),
                (settings.CheckInTimeHour, settings.CheckInTimeMinute, settings.WeekEndDays, settings.MaxShortLeaveSeconds, settings.WorkingSecondsPerDay, settings.IsTimeBoxingEnabled));
        }
        finally
        {
            (settings.CheckInTimeHour, settings.CheckInTimeMinute, settings.WeekEndDays, settings.MaxShortLeaveSeconds, settings.WorkingSecondsPerDay, settings.IsTimeBoxingEnabled) = before;
            // SignInAsync pointed the settings at the private server; other tests expect the
            // shared one.
            settings.ServerURL = fixture.Server.Url;
        }
    }

    /// <summary>Closing the main window hides it with a balloon hint; clicking the tray icon brings it back.</summary>
    [Fact]
    public void TrayIconBringsTheHiddenMainWindowBack()
    {
        Settings.Default.ServerURL = fixture.Server.Url;
        Ui.Messages.Clear();
        Ui.Run(async () =>
        {
            // The splash owns the tray icon and starts the sign-in.
            using var splash = new FormSplash();
            splash.Show();
            var signIn = await Shown<FormCredentials>();
            (signIn.txtUserId.Text, signIn.txtPassword.Text, signIn.txtServer.Text) = ("admin", ServerStandIn.AdminPassword, fixture.Server.Url);
            await Press(signIn, "btnOK");
            using var main = await Shown<FormMain>();
            // Waits for the main window to finish loading its lists before it is closed.
            await Until(() => main.cmbProject.DataSource != null);
            // The program's exit would end the test's window thread, so only the send timer is stopped.
            ((System.Windows.Forms.Timer)typeof(FormMain).GetField("tmrSend", Private).GetValue(main)).Stop();

            main.Close();
            // Closing only hides the window, with a balloon form shown.
            await Until(() => !main.Visible && Application.OpenForms.Cast<Form>().Any(x => x.GetType().Name == "BalloonWindow" && x.Visible));
            // NotifyIcon has no public way to raise a click, so its protected handler is called.
            typeof(NotifyIcon).GetMethod("OnMouseClick", Private).Invoke(splash.niMain, [new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)]);
            await Until(() => main.Visible);
            // As the program's exit does: Mono would take a visible icon down from its finalizer, and hang.
            splash.niMain.Visible = false;
        });
        NoErrorShown();
    }

    /// <summary>FormUser's OK needs a user id, a name, a department and, for a new user, a password of 8+ characters after trimming; an edit needs a change and takes a blank password.</summary>
    [Fact]
    public void UserDialogOkRule()
    {
        Ui.Run(async () =>
        {
            using var main = await SignInAsync();
            using var form = new FormUser(main);
            form.Show();
            await Until(() => Get<ComboBox>(form, "cmbDepartment").SelectedIndex > -1);
            var (ok, name, password) = (Get<Button>(form, "btnOK"), Get<TextBox>(form, "txtName"), Get<TextBox>(form, "txtPassword"));
            Get<TextBox>(form, "txtUserId").Text = "someone";
            name.Text = "Someone";
            // Trimmed to "abc1234", 7 characters, one short of 8.
            password.Text = " abc1234 ";
            Assert.False(ok.Enabled);
            password.Text = "abcd1234";
            Assert.True(ok.Enabled);
            // A blank name after trimming disables OK again.
            name.Text = " ";
            Assert.False(ok.Enabled);

            var department = (Department)Get<ComboBox>(form, "cmbDepartment").SelectedItem;
            using var edit = new FormUser(main) { User = new UserExtended { UserId = "someone", Name = "Someone", IdDepartment = department.Id, IsEnabled = true, StartDate = DateTime.Today } };
            edit.Show();
            (ok, name, password) = (Get<Button>(edit, "btnOK"), Get<TextBox>(edit, "txtName"), Get<TextBox>(edit, "txtPassword"));
            await Until(() => name.Text == "Someone");
            // Nothing changed yet, so OK stays off.
            Assert.False(ok.Enabled);
            name.Text = "Someone Else";
            Assert.True(ok.Enabled);
            // A blank password is taken in an edit, but one that is entered still needs 8
            // characters.
            password.Text = "short";
            Assert.False(ok.Enabled);
        });
    }

    /// <summary>FormHoliday's OK needs a start in the shown year, a finish not before the start and a name.</summary>
    [Fact]
    public void HolidayDialogOkRule()
    {
        Ui.Run(async () =>
        {
            using var main = new FormMain();
            using var form = new FormHoliday(main) { Year = 2026 };
            form.Show();
            var (ok, start, finish, name) = (Get<Button>(form, "btnSubmit"), Get<DateTimePicker>(form, "dtpStart"), Get<DateTimePicker>(form, "dtpFinish"), Get<TextBox>(form, "txtMemo"));
            name.Text = "New Year";
            start.Value = new DateTime(2026, 1, 1);
            Assert.True(ok.Enabled);
            // Finish before start.
            finish.Value = new DateTime(2025, 12, 31);
            Assert.False(ok.Enabled);
            // Start before finish but outside 2026.
            start.Value = new DateTime(2025, 12, 30);
            Assert.False(ok.Enabled);
            start.Value = new DateTime(2026, 1, 1);
            name.Text = " ";
            Assert.False(ok.Enabled);
            await Task.Yield();
        });
    }

    /// <summary>A department's or project's OK needs a name that is not blank and, when editing, a change (case counts, spaces don't).</summary>
    [Fact]
    public void DepartmentAndProjectDialogOkRules()
    {
        Ui.Run(async () =>
        {
            using var department = new FormDepartment { DepName = "Sales" };
            var ok = Get<Button>(department, "btnSubmit");
            Assert.False(ok.Enabled);
            // The trailing space is ignored, so this is no change.
            department.txtName.Text = "Sales ";
            Assert.False(ok.Enabled);
            // Case counts as a change.
            department.txtName.Text = "sales";
            Assert.True(ok.Enabled);
            department.txtName.Text = " ";
            Assert.False(ok.Enabled);

            using var main = new FormMain();
            using var project = new FormProject(main) { Project = new ProjectExtended { Name = "Web", IsEnabled = true } };
            project.Show();
            var (name, enabled) = (Get<TextBox>(project, "txtName"), Get<CheckBox>(project, "chkEnabled"));
            ok = Get<Button>(project, "btnOK");
            Assert.Equal("Web", name.Text);
            Assert.False(ok.Enabled);
            enabled.Checked = false;
            Assert.True(ok.Enabled);
            enabled.Checked = true;
            name.Text = " ";
            Assert.False(ok.Enabled);
            await Task.Yield();
        });
    }

    /// <summary>The main window as a successful sign-in as admin leaves it; not shown, so it asks for nothing.</summary>
    async Task<FormMain> SignInAsync(string? url = null)
    {
        // The URL is set before the window is made.
        Settings.Default.ServerURL = url ?? fixture.Server.Url;
        var main = new FormMain();
        await ServerStandIn.SignInAsync(main, "admin");
        return main;
    }

    /// <summary>Only confirmations and completions were shown, no error.</summary>
    static void NoErrorShown() => Assert.All(Ui.Messages, x => Assert.Contains(x, new[] { Resources.AreYouSure, Resources.OperationCompleted }));

    static async Task<T> Server<T>(Task<RestClient.ApiResult<T>> call)
    {
        var result = await call;
        Assert.Equal(RestClient.CommunicationResultEnum.OK, result.Result);
        // A failed call fails here with its result, not later on a null.
        return result.Data!;
    }

    /// <summary>Runs the action once the test code waits, as a user's click comes: a click that opens a dialog returns only when the dialog closes.</summary>
    static void Later(Action action) => SynchronizationContext.Current!.Post(_ => action(), null);

    /// <summary>
    /// Only second-level items are searched; Later keeps a click that opens a dialog from blocking
    /// the test.
    /// </summary>
    static void Menu(FormMain main, string text) => Later(() => main.MainMenuStrip.Items.Cast<ToolStripMenuItem>()
        .SelectMany(x => x.DropDownItems.OfType<ToolStripMenuItem>()).Single(x => x.Text == text).PerformClick());

    /// <summary>Clicks the button once it can be clicked: Mono enables a window again only a while after its dialog closed.</summary>
    static async Task Press(Form form, string name)
    {
        var button = Get<Button>(form, name);
        // CanSelect turns true once the window is enabled again after a dialog.
        await Until(() => button.CanSelect);
        Later(button.PerformClick);
    }

    static T Get<T>(Form form, string name) where T : Control => (T)SignInTests.Control(form, name);


    static async Task<T> Shown<T>() where T : Form
    {
        await Until(() => Application.OpenForms.OfType<T>().Any(x => x.Visible));
        // The latest opened visible one, when an earlier window of the same type is still open.
        return Application.OpenForms.OfType<T>().Last(x => x.Visible);
    }

    static async Task CloseAsync(Form form)
    {
        await Press(form, "btnCancel");
        await Until(() => !form.Visible);
    }

    /// <summary>Selects the first item whose shown text contains text; false when there is none.</summary>
    static bool Select(ListControl list, string text)
    {
        var items = list is ListBox box ? box.Items.Cast<object>() : ((ComboBox)list).Items.Cast<object>();
        int index = items.ToList().FindIndex(x => list.GetItemText(x).Contains(text));
        if (index < 0) return false;
        // In a multi-select list, setting SelectedIndex adds to the selection, so it is cleared
        // first.
        if (list is ListBox { SelectionMode: SelectionMode.MultiExtended } many) many.ClearSelected();
        list.SelectedIndex = index;
        return true;
    }
}
