// A stand-in for the company server that the time-tracking client talks to (the real one isn't
// available here). It answers the client's calls (see src/RestClient.cs) from data held in memory
// (Store.cs), using the client's own DTO files from src/Shared. Nothing is saved: a restart starts
// from an empty system that Setup/InitSystem sets up again.
//
// Run: dotnet run --project stubs/server -- --urls http://127.0.0.1:5080
// Only loopback addresses are accepted. TOKEN_LIFETIME_SECONDS sets how long an access token
// lasts (default 3600).

using System.Buffers.Text;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using ServerStandIn;
using Shared;

var builder = WebApplication.CreateBuilder(args);

string urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
{
    if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.IsLoopback)
    {
        Console.Error.WriteLine($"Refusing to listen on {url}: only loopback addresses (127.0.0.1, localhost) are allowed.");
        return 1;
    }
}
builder.WebHost.UseUrls(urls);

int lifetime = int.TryParse(Environment.GetEnvironmentVariable("TOKEN_LIFETIME_SECONDS"), out var secs) && secs > 0 ? secs : 3600;
var S = new Store(TimeSpan.FromSeconds(lifetime));

var app = builder.Build();

// One request at a time: the store needs no locks, and answers are written before the next
// request can change anything. Then the token check: every route needs a valid Bearer token
// unless it is marked Open, and routes marked AdminOnly need an admin.
var gate = new SemaphoreSlim(1, 1);
app.Use(async (c, next) =>
{
    await gate.WaitAsync();
    try
    {
        var endpoint = c.GetEndpoint();
        if (endpoint != null && endpoint.Metadata.GetMetadata<Open>() == null)
        {
            var me = S.Authenticate(Bearer(c));
            if (me == null) { c.Response.StatusCode = 401; return; }
            if (endpoint.Metadata.GetMetadata<AdminOnly>() != null && !me.IsSysAdmin)
            {
                await Err(403, "Only an administrator may do this.").ExecuteAsync(c);
                return;
            }
            c.Items["me"] = me;
        }
        await next(c);
    }
    finally { gate.Release(); }
});

var pub = app.MapGroup("/api/v1").WithMetadata(new Open());      // no token needed
var api = app.MapGroup("/api/v1");                               // any signed-in user
var adm = app.MapGroup("/api/v1").WithMetadata(new AdminOnly()); // admins only

// ---------------------------------------------------------------------------------------------
// Setup

pub.MapGet("Setup/IsRunningInContainer", () => S.IsSetUp
    ? Err(409, "The system is already set up.")
    : Results.Json(string.Equals(Environment.GetEnvironmentVariable("DOTNET_RUNNING_IN_CONTAINER"), "true", StringComparison.OrdinalIgnoreCase)));

pub.MapPost("Setup/InitSystem", (SetupData d) =>
{
    if (S.IsSetUp) return Err(409, "The system is already set up.");
    if (string.IsNullOrWhiteSpace(d.AdminPassword)) return Err(400, "The administrator needs a password.");
    var dep = new Department((int)S.NextId(), "Administration");
    S.Departments.Add(dep);
    var admin = new UserExtended
    {
        Id = S.NextId(), UserId = "admin", Name = string.IsNullOrWhiteSpace(d.AdminName) ? "Administrator" : d.AdminName.Trim(),
        IdDepartment = dep.Id, IsSysAdmin = true, IsEnabled = true, StartDate = DateTime.Today,
    };
    S.Users.Add(admin);
    S.SetPassword(admin.Id, d.AdminPassword);
    return Results.Ok();
});

// ---------------------------------------------------------------------------------------------
// Signing in

pub.MapPost("AppUsers/Login", (AuthorizationToken t) =>
{
    var u = S.Users.Find(x => string.Equals(x.UserId, t.UserId?.Trim(), StringComparison.OrdinalIgnoreCase));
    return u != null && Store.IsActive(u) && S.CheckPassword(u.Id, t.Password) ? Results.Ok(S.Issue(u)) : Results.Unauthorized();
});

pub.MapGet("AppUsers/RequestAccessToken", (string? accessToken) =>
{
    string old;
    try { old = Encoding.UTF8.GetString(Base64Url.DecodeFromChars(accessToken ?? "")); }
    catch (FormatException) { return Err(400, "The token is not valid."); }
    return S.Drop(old) is { } u && Store.IsActive(u) ? Results.Ok(S.Issue(u)) : Err(400, "The token is not known; please sign in again.");
});

pub.MapPost("AppUsers/Logout", (HttpContext c) => { S.Drop(Bearer(c)); return Results.Ok(); });

api.MapPost("AppUsers/UpdatePassword", (ChangePasswordToken t, HttpContext c) =>
{
    var me = Me(c);
    if (!S.CheckPassword(me.Id, t.OldPassword)) return Err(418, "The old password is wrong.");
    if (string.IsNullOrWhiteSpace(t.NewPassword)) return Err(400, "The new password is empty.");
    S.SetPassword(me.Id, t.NewPassword);
    S.Drop(Bearer(c));
    return Results.Ok(S.Issue(me));
});

// ---------------------------------------------------------------------------------------------
// Departments

pub.MapGet("Departments", () => S.Departments.OrderBy(d => d.Id).ToList());

adm.MapPost("Departments/Add", (Department d) =>
{
    string name = d.Name?.Trim() ?? "";
    if (name == "") return Err(400, "The department needs a name.");
    if (S.Departments.Any(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase))) return Err(409, "A department of that name exists.");
    var dep = new Department((int)S.NextId(), name);
    S.Departments.Add(dep);
    return Results.Ok(new IntId { Id = dep.Id });
});

adm.MapPost("Departments/Update", (Department d) =>
{
    var dep = S.Department(d.Id);
    string name = d.Name?.Trim() ?? "";
    if (dep == null) return Err(404, "No such department.");
    if (name == "") return Err(400, "The department needs a name.");
    if (S.Departments.Any(x => x != dep && x.Name.Equals(name, StringComparison.OrdinalIgnoreCase))) return Err(409, "A department of that name exists.");
    dep.Name = name;
    return Results.Ok();
});

adm.MapPost("Departments/Delete", ([FromBody] int id) =>
{
    var dep = S.Department(id);
    if (dep == null) return Err(404, "No such department.");
    if (S.Users.Any(u => u.IdDepartment == id)) return Err(409, "The department still has users.");
    S.Departments.Remove(dep);
    return Results.Ok();
});

// ---------------------------------------------------------------------------------------------
// Users

IEnumerable<UserExtended> Listed(byte? showDisabled) => S.Users.Where(u => showDisabled == 1 || u.IsEnabled).OrderBy(u => u.Name).ThenBy(u => u.Id);

api.MapGet("AppUsers", (int? idDepartment, byte? showDisabled) =>
    Listed(showDisabled).Where(u => idDepartment == null || u.IdDepartment == idDepartment).Select(S.Basic).ToList());

api.MapGet("AppUsers/GetUserExtendedListByDepartment", (int idDepartment, byte? showDisabled) =>
    Listed(showDisabled).Where(u => u.IdDepartment == idDepartment).Select(S.Extended).ToList());

api.MapGet("AppUsers/GetByName", (string? name, byte? showDisabled) =>
    Listed(showDisabled).Where(u => string.IsNullOrEmpty(name) || u.Name.Contains(name, StringComparison.OrdinalIgnoreCase)).Select(S.Basic).ToList());

// Checks a user sent for adding (id 0) or updating, and tidies it; null when it may be stored.
IResult? CheckUser(UserExtended u, long id)
{
    u.Name = u.Name?.Trim() ?? "";
    u.UserId = u.UserId?.Trim() ?? "";
    if (u.IdDepartment == 0) u.IdDepartment = u.Department?.Id ?? 0;
    if (u.IdManager == 0) u.IdManager = null;
    if (u.Name == "" || u.UserId == "") return Err(400, "The user needs a name and a sign-in id.");
    if (S.Department(u.IdDepartment) == null) return Err(400, "The user's department is unknown.");
    if (u.IdManager != null && u.IdManager == id) return Err(400, "A user can't be their own manager.");
    if (u.IdManager != null && S.User(u.IdManager) == null) return Err(400, "The user's manager is unknown.");
    if (S.Users.Any(x => x.Id != id && x.UserId.Equals(u.UserId, StringComparison.OrdinalIgnoreCase))) return Err(409, "User id taken.");
    return null;
}

void CopyUser(UserExtended from, UserExtended to)
{
    (to.Name, to.UserId, to.IdDepartment, to.IdManager) = (from.Name, from.UserId, from.IdDepartment, from.IdManager);
    (to.StartDate, to.TerminationDate) = (from.StartDate == default ? DateTime.Today : from.StartDate, from.TerminationDate);
    (to.IsEnabled, to.IsSysAdmin) = (from.IsEnabled, from.IsSysAdmin);
}

adm.MapPost("AppUsers", (UserExtended u) =>
{
    if (CheckUser(u, 0) is { } error) return error;
    if (string.IsNullOrWhiteSpace(u.Password)) return Err(400, "A new user needs a password.");
    var user = new UserExtended { Id = S.NextId() };
    CopyUser(u, user);
    S.Users.Add(user);
    S.SetPassword(user.Id, u.Password);
    return Results.Ok(new LongId { Id = user.Id });
});

adm.MapPost("AppUsers/Update", (UserExtended u) =>
{
    var user = S.User(u.Id);
    if (user == null) return Err(404, "No such user.");
    if (CheckUser(u, u.Id) is { } error) return error;
    if (user.IsSysAdmin && Store.IsActive(user) && !(u.IsSysAdmin && u.IsEnabled)
        && !S.Users.Any(x => x != user && x.IsSysAdmin && Store.IsActive(x)))
        return Err(409, "At least one enabled administrator must remain.");
    CopyUser(u, user);
    if (!string.IsNullOrWhiteSpace(u.Password)) S.SetPassword(user.Id, u.Password);
    return Results.Ok();
});

adm.MapPost("AppUsers/Delete", ([FromBody] long id, HttpContext c) =>
{
    var user = S.User(id);
    if (user == null) return Err(404, "No such user.");
    if (id == Me(c).Id) return Err(409, "You can't delete yourself.");
    if (S.Tasks.Any(t => t.IdAppUser == id) || S.Leaves.Any(l => l.IdAppUser == id)) return Err(409, "The user has tasks or leaves; disable the user instead.");
    if (S.Users.Any(u => u.IdManager == id)) return Err(409, "The user manages other users.");
    S.Users.Remove(user);
    S.Skills.RemoveAll(s => s.UserId == id);
    S.Forget(id);
    return Results.Ok();
});

// ---------------------------------------------------------------------------------------------
// Projects

pub.MapGet("Projects", () => S.Projects.Where(p => p.IsEnabled).OrderBy(p => p.Id).Select(p => new Project(p.Id, p.Name)).ToList());

pub.MapGet("Projects/GetProjectExtendedList", (byte? onlyEnabled) =>
    S.Projects.Where(p => onlyEnabled != 1 || p.IsEnabled).OrderBy(p => p.Id).ToList());

IResult? CheckProject(ProjectExtended p)
{
    p.Name = p.Name?.Trim() ?? "";
    if (p.Name == "") return Err(400, "The project needs a name.");
    if (S.Projects.Any(x => x.Id != p.Id && x.Name.Equals(p.Name, StringComparison.OrdinalIgnoreCase))) return Err(409, "A project of that name exists.");
    return null;
}

adm.MapPost("Projects", (ProjectExtended p) =>
{
    p.Id = 0;
    if (CheckProject(p) is { } error) return error;
    var project = new ProjectExtended { Id = S.NextId(), Name = p.Name, IsEnabled = p.IsEnabled };
    S.Projects.Add(project);
    return Results.Ok(new LongId { Id = project.Id });
});

adm.MapPost("Projects/Update", (ProjectExtended p) =>
{
    var project = S.Project(p.Id);
    if (project == null) return Err(404, "No such project.");
    if (CheckProject(p) is { } error) return error;
    (project.Name, project.IsEnabled) = (p.Name, p.IsEnabled);
    return Results.Ok();
});

adm.MapPost("Projects/Delete", ([FromBody] long id) =>
{
    var project = S.Project(id);
    if (project == null) return Err(404, "No such project.");
    if (S.Tasks.Any(t => t.Id_Project == id) || S.Skills.Any(s => s.idProject == id)) return Err(409, "The project has tasks or skill plans; disable it instead.");
    S.Projects.Remove(project);
    return Results.Ok();
});

// ---------------------------------------------------------------------------------------------
// Skill plans

api.MapGet("Skills", (bool isTransfer, long? id_Project, HttpContext c) =>
    S.Skills.Where(s => s.UserId == Me(c).Id && s.IsTransfer == isTransfer && (id_Project is not > 0 || s.idProject == id_Project))
        .OrderBy(s => s.Subject).Select(s => new Skill { Id = s.Id, Subject = s.Subject, idProject = s.idProject }).ToList());

api.MapGet("Skills/GetUserSkills", (long userId, bool? isTransfer, HttpContext c) =>
{
    if (!S.CanSee(Me(c), userId)) return Err(403, "You may not see this user's plans.");
    var list = S.Skills.Where(s => s.UserId == userId && (isTransfer == null || s.IsTransfer == isTransfer)).OrderBy(s => s.Subject).ToList();
    foreach (var s in list) s.ProjectName = S.Project(s.idProject)?.Name;
    return Results.Ok(list);
});

IResult? CheckSkill(SkillExtended s)
{
    s.Subject = s.Subject?.Trim() ?? "";
    if (s.Subject == "") return Err(400, "The plan needs a subject.");
    if (S.Project(s.idProject) == null) return Err(400, "The plan's project is unknown.");
    if (S.User(s.UserId) == null) return Err(400, "The plan's user is unknown.");
    if (s.Duration < 0) return Err(400, "The planned time can't be negative.");
    return null;
}

void CopySkill(SkillExtended from, SkillExtended to) =>
    (to.Subject, to.idProject, to.UserId, to.IsTransfer, to.Duration, to.ProjectName) =
    (from.Subject, from.idProject, from.UserId, from.IsTransfer, from.Duration, S.Project(from.idProject)?.Name);

adm.MapPost("Skills", (SkillExtended s) =>
{
    if (CheckSkill(s) is { } error) return error;
    var skill = new SkillExtended { Id = S.NextId() };
    CopySkill(s, skill);
    S.Skills.Add(skill);
    return Results.Ok(new LongId { Id = skill.Id });
});

adm.MapPost("Skills/Update", (SkillExtended s) =>
{
    var skill = S.Skills.Find(x => x.Id == s.Id);
    if (skill == null) return Err(404, "No such plan.");
    if (CheckSkill(s) is { } error) return error;
    CopySkill(s, skill);
    return Results.Ok();
});

adm.MapPost("Skills/Delete", ([FromBody] long id) =>
{
    var skill = S.Skills.Find(x => x.Id == id);
    if (skill == null) return Err(404, "No such plan.");
    if (S.Tasks.Any(t => t.Id_Skill == id)) return Err(409, "Tasks were done on this plan.");
    S.Skills.Remove(skill);
    return Results.Ok();
});

// ---------------------------------------------------------------------------------------------
// Work settings

pub.MapGet("Settings/GetWorkEnv", () => S.Env);

adm.MapPost("Settings/SetCheckInTime", ([FromBody] TimeOnly t) => { S.Env.CheckInTime = t; return Results.Ok(); });

adm.MapPost("Settings/SetWeekEndDays", ([FromBody] List<DayOfWeek> days) =>
{
    if (days.Any(d => !Enum.IsDefined(d))) return Err(400, "Days of the week are numbered 0 (Sunday) to 6 (Saturday).");
    S.Env.WeekEndDays = days.Distinct().Order().ToList();
    return Results.Ok();
});

adm.MapPost("Settings/SetMaxShortLeaveSeconds", ([FromBody] int seconds) =>
{
    if (seconds <= 0) return Err(400, "The short leave limit must be positive.");
    S.Env.MaxShortLeaveSeconds = seconds;
    return Results.Ok();
});

adm.MapPost("Settings/SetWorkingSecondsPerDay", ([FromBody] int seconds) =>
{
    if (seconds is <= 0 or > 86400) return Err(400, "The working time per day must be between 1 second and 24 hours.");
    S.Env.WorkingSecondsPerDay = seconds;
    return Results.Ok();
});

adm.MapPost("Settings/SetIsTimeBoxingEnabled", ([FromBody] bool enabled) => { S.Env.IsTimeBoxingEnabled = enabled; return Results.Ok(); });

// ---------------------------------------------------------------------------------------------
// Tasks

api.MapPost("Tasks", (Shared.Task t, HttpContext c) =>
{
    var me = Me(c);
    if (S.Tasks.Any(x => x.TaskGuid == t.TaskGuid)) return Err(409, "This task was sent already.");
    if (t.TaskGuid == Guid.Empty) return Err(422, "The task has no guid.");
    if (!Constants.ListOfAllTasks.Any(x => x.Id == t.TaskType)) return Err(422, "The task type is unknown.");
    var project = S.Project(t.Id_Project);
    if (project == null) return Err(422, "The task's project is unknown.");
    if (t.Id_Skill == 0) t.Id_Skill = null;
    if (t.Id_Skill != null && !S.Skills.Any(s => s.Id == t.Id_Skill && s.UserId == me.Id)) return Err(422, "The task's plan is not one of yours.");
    if (t.Duration < 0) return Err(422, "The task's duration is negative.");
    t.Id = S.NextId();
    (t.IdAppUser, t.Name, t.ProjectName) = (me.Id, me.Name, project.Name);
    t.Status = (byte)(t.IsManual ? ApprovalStatus.Pending : ApprovalStatus.Approved);
    (t.ApprovedBy, t.ApprovedDuration, t.NumberOfImages) = (null, null, 0); // NumberOfImages counts the uploads
    S.Tasks.Add(t);
    return Results.Ok(new LongId { Id = t.Id });
});

api.MapPost("Tasks/UploadTaskImage", async (HttpContext c) =>
{
    TaskImageEx? info;
    try { info = Support.Deserialize<TaskImageEx>(c.Request.Headers["data"].ToString()); }
    catch (System.Text.Json.JsonException) { info = null; }
    if (info == null) return Err(400, "The \"data\" header with the image's task and serial is missing or not valid.");
    if (!c.Request.HasFormContentType) return Err(400, "The image must be sent as multipart form data.");
    var file = (await c.Request.ReadFormAsync()).Files["file"];
    if (file == null) return Err(400, "The form has no \"file\" part.");

    var task = S.Tasks.Find(t => t.TaskGuid == info.TaskGuid && t.IdAppUser == Me(c).Id);
    if (task == null) return Err(422, "The image's task is unknown.");
    if (info.Serial < 1 || file.Length == 0) return Err(422, "The image needs a serial from 1 and some bytes.");
    if (S.Images.ContainsKey((task.TaskGuid, info.Serial))) return Err(409, "This image was sent already.");
    using var bytes = new MemoryStream();
    await file.CopyToAsync(bytes);
    S.Images[(task.TaskGuid, info.Serial)] = bytes.ToArray();
    task.NumberOfImages = (short)S.Images.Keys.Count(k => k.Task == task.TaskGuid);
    return Results.Ok();
});

// userId (sent by ShowScreen, possibly empty) is not needed: the guid names the task.
api.MapGet("Tasks/GetTaskImage", (Guid taskGuid, int serial, HttpContext c) =>
{
    var task = S.Tasks.Find(t => t.TaskGuid == taskGuid);
    if (task == null) return Err(404, "No such task.");
    if (!S.CanSee(Me(c), task.IdAppUser)) return Err(403, "You may not see this task's screenshots.");
    return S.Images.TryGetValue((taskGuid, serial), out var image) ? Results.Json(image) : Err(404, "No such screenshot.");
});

// Without userId: the caller's own items and those of the users they approve. 0 means "no filter".
IEnumerable<T> Visible<T>(IEnumerable<T> items, Func<T, long> owner, long? userId, UserExtended me) =>
    items.Where(x => userId is > 0 ? owner(x) == userId : S.CanSee(me, owner(x)));

IEnumerable<T> ByWithdrawn<T>(IEnumerable<T> items, Func<T, byte> status, byte? withdrawn) => withdrawn switch
{
    0 => items.Where(x => status(x) != (byte)ApprovalStatus.Withdrawn),
    1 => items.Where(x => status(x) == (byte)ApprovalStatus.Withdrawn),
    _ => items,
};

api.MapGet("Tasks", (long? userId, int? taskType, long? from, long? to, long? projectId, byte? revisable, byte? work, byte? withdrawn, HttpContext c) =>
{
    var me = Me(c);
    if (userId is > 0 && !S.CanSee(me, userId.Value)) return Err(403, "You may not see this user's tasks.");
    var q = Visible(S.Tasks, t => t.IdAppUser, userId, me)
        .Where(t => (taskType == null || t.TaskType == taskType)
            && (from == null || t.Start.UtcTicks >= from) && (to == null || t.Start.UtcTicks <= to)
            && (projectId is not > 0 || t.Id_Project == projectId)
            && (revisable != 1 || (t.Status == (byte)ApprovalStatus.Pending && t.IdAppUser != me.Id && S.CanApprove(me, t.IdAppUser)))
            && (work != 1 || !Support.IsLeave(t.TaskType)));
    return Results.Ok(ByWithdrawn(q, t => t.Status, withdrawn).OrderBy(t => t.Start).ToList());
});

IResult DecideTasks(UserExtended me, long[] ids, ApprovalStatus decision, long? duration = null)
{
    if (ids.Length == 0) return Err(400, "No tasks given.");
    if (duration < 0) return Err(400, "The approved duration can't be negative.");
    var tasks = ids.Distinct().Select(id => S.Tasks.Find(t => t.Id == id)).ToList();
    if (tasks.Any(t => t == null)) return Err(404, "A task is unknown.");
    if (tasks.Any(t => !S.CanApprove(me, t!.IdAppUser))) return Err(403, "You may not decide on these tasks.");
    if (tasks.Any(t => t!.Status != (byte)ApprovalStatus.Pending)) return Err(409, "Only pending tasks can be approved or rejected.");
    foreach (var t in tasks)
    {
        (t!.Status, t.ApprovedBy) = ((byte)decision, me.Name);
        if (decision == ApprovalStatus.Approved && duration != null) t.ApprovedDuration = duration;
    }
    return Results.Ok();
}

api.MapPost("Tasks/Approve", (ApproveRejectTaskData d, HttpContext c) => DecideTasks(Me(c), d.Ids ?? [], ApprovalStatus.Approved, d.Duration));
api.MapPost("Tasks/Reject", (ApproveRejectTaskData d, HttpContext c) => DecideTasks(Me(c), d.Ids ?? [], ApprovalStatus.Rejected));

// Start is not needed: TaskGuid names the task.
api.MapPost("Tasks/Withdraw", (WithdrawTaskData d, HttpContext c) =>
{
    var task = S.Tasks.Find(t => t.TaskGuid == d.TaskGuid);
    if (task == null) return Err(404, "No such task.");
    if (task.IdAppUser != Me(c).Id) return Err(403, "Only the task's owner can withdraw it.");
    if (task.Status != (byte)ApprovalStatus.Pending) return Err(409, "Only a pending task can be withdrawn.");
    task.Status = (byte)ApprovalStatus.Withdrawn;
    return Results.Ok();
});

api.MapPost("Tasks/Revoke", (RevokeTaskData d, HttpContext c) =>
{
    var me = Me(c);
    var task = S.Tasks.Find(t => t.Id == d.Id);
    if (task == null) return Err(404, "No such task.");
    if (!S.CanApprove(me, task.IdAppUser)) return Err(403, "You may not revoke this task.");
    if (task.Status != (byte)ApprovalStatus.Approved) return Err(409, "Only an approved task can be revoked.");
    (task.Status, task.ApprovedBy) = ((byte)ApprovalStatus.Revoked, me.Name);
    return Results.Ok();
});

// The plan must be the caller's; a given project (non-zero) and a skill type (6/7) must match it.
api.MapGet("Tasks/GetDurationLeft", (int type, long idSkill, long idProject, HttpContext c) =>
{
    var me = Me(c);
    var plan = S.Skills.Find(s => s.Id == idSkill && s.UserId == me.Id && (idProject == 0 || s.idProject == idProject)
        && (type is not (6 or 7) || s.IsTransfer == (type == 7)));
    if (plan == null) return Err(404, "No such plan.");
    long used = S.Tasks.Where(t => t.IdAppUser == me.Id && t.Id_Skill == plan.Id && Store.Counts(t.Status)).Sum(Store.Worked);
    return Results.Json(Math.Max(0, plan.Duration - used));
});

// ---------------------------------------------------------------------------------------------
// Leaves

api.MapPost("Leaves", (Leave l, HttpContext c) =>
{
    var me = Me(c);
    if (S.Leaves.Any(x => x.TaskGuid == l.TaskGuid)) return Err(409, "This leave was sent already.");
    if (l.TaskGuid == Guid.Empty) return Err(422, "The leave has no guid.");
    if (!Constants.ListOfLeaveTasks.Any(x => x.Id == l.TaskType)) return Err(422, "The leave type is unknown.");
    if (l.Finish < l.Start) return Err(422, "The leave finishes before it starts.");
    if (l.TaskType == 50 && (l.Finish - l.Start).TotalSeconds > S.Env.MaxShortLeaveSeconds)
        return Err(422, $"A short leave may last at most {S.Env.MaxShortLeaveSeconds / 60} minutes.");
    l.Id = S.NextId();
    (l.IdAppUser, l.Name, l.Status, l.ApprovedBy) = (me.Id, me.Name, (byte)ApprovalStatus.Pending, null);
    S.Leaves.Add(l);
    return Results.Ok(new LongId { Id = l.Id });
});

api.MapGet("Leaves", (long? userId, int? taskType, long? from, long? to, long? sfrom, long? sto, byte? pending, byte? withdrawn, HttpContext c) =>
{
    var me = Me(c);
    if (userId is > 0 && !S.CanSee(me, userId.Value)) return Err(403, "You may not see this user's leaves.");
    var q = Visible(S.Leaves.Where(l => l.TaskType != Store.HolidayType), l => l.IdAppUser, userId, me)
        .Where(l => (taskType == null || l.TaskType == taskType)
            && (from == null || l.Start.UtcTicks >= from) && (to == null || l.Start.UtcTicks <= to)
            && (sfrom == null || l.Finish.UtcTicks >= sfrom) && (sto == null || l.Finish.UtcTicks <= sto)
            && (pending != 1 || l.Status == (byte)ApprovalStatus.Pending));
    return Results.Ok(ByWithdrawn(q, l => l.Status, withdrawn).OrderBy(l => l.Start).ToList());
});

IResult DecideLeaves(UserExtended me, long[]? ids, ApprovalStatus decision)
{
    if (ids == null || ids.Length == 0) return Err(400, "No leaves given.");
    var leaves = ids.Distinct().Select(id => S.Leaves.Find(l => l.Id == id && l.TaskType != Store.HolidayType)).ToList();
    if (leaves.Any(l => l == null)) return Err(404, "A leave is unknown.");
    if (leaves.Any(l => !S.CanApprove(me, l!.IdAppUser))) return Err(403, "You may not decide on these leaves.");
    if (leaves.Any(l => l!.Status != (byte)ApprovalStatus.Pending)) return Err(409, "Only pending leaves can be approved or rejected.");
    foreach (var l in leaves) (l!.Status, l.ApprovedBy) = ((byte)decision, me.Name);
    return Results.Ok();
}

api.MapPost("Leaves/Approve", ([FromBody] long[] ids, HttpContext c) => DecideLeaves(Me(c), ids, ApprovalStatus.Approved));
api.MapPost("Leaves/Reject", ([FromBody] long[] ids, HttpContext c) => DecideLeaves(Me(c), ids, ApprovalStatus.Rejected));

api.MapPost("Leaves/Withdraw", (WithdrawLeaveData d, HttpContext c) =>
{
    var leave = S.Leaves.Find(l => l.Id == d.Id && l.TaskType != Store.HolidayType);
    if (leave == null) return Err(404, "No such leave.");
    if (leave.IdAppUser != Me(c).Id) return Err(403, "Only the leave's owner can withdraw it.");
    if (leave.Status != (byte)ApprovalStatus.Pending) return Err(409, "Only a pending leave can be withdrawn.");
    leave.Status = (byte)ApprovalStatus.Withdrawn;
    return Results.Ok();
});

// Revokes a leave (its approver, or an admin) or a public holiday (an admin).
api.MapPost("Leaves/Revoke", (RevokeLeaveData d, HttpContext c) =>
{
    var me = Me(c);
    var leave = S.Leaves.Find(l => l.Id == d.Id);
    if (leave == null) return Err(404, "No such leave or holiday.");
    bool holiday = leave.TaskType == Store.HolidayType;
    if (holiday ? !me.IsSysAdmin : !S.CanApprove(me, leave.IdAppUser)) return Err(403, "You may not revoke this.");
    if ((ApprovalStatus)leave.Status is not (ApprovalStatus.Approved or ApprovalStatus.Pending)) return Err(409, "Only an approved or pending item can be revoked.");
    leave.Status = (byte)ApprovalStatus.Revoked;
    if (!holiday) leave.ApprovedBy = me.Name;
    return Results.Ok();
});

// ---------------------------------------------------------------------------------------------
// Public holidays (leaves of Store.HolidayType)

IEnumerable<Leave> Holidays(int year, bool withRevoked) =>
    S.Leaves.Where(l => l.TaskType == Store.HolidayType && l.Start.Year == year && (withRevoked || l.Status != (byte)ApprovalStatus.Revoked));

long AddHoliday(DateTimeOffset start, DateTimeOffset finish, string memo)
{
    var leave = new Leave { Id = S.NextId(), Start = start, Finish = finish, Memo = memo, TaskType = Store.HolidayType, TaskGuid = Guid.NewGuid(), Status = (byte)ApprovalStatus.Approved };
    S.Leaves.Add(leave);
    return leave.Id;
}

// Same month and day in the target year (29 February becomes the 28th), same time and length;
// skipped when the target year already has it.
void CopyHoliday(Leave h, int year)
{
    int day = Math.Min(h.Start.Day, DateTime.DaysInMonth(year, h.Start.Month));
    var start = new DateTimeOffset(year, h.Start.Month, day, 0, 0, 0, h.Start.Offset) + h.Start.TimeOfDay;
    if (!Holidays(year, false).Any(x => x.Start.Date == start.Date && x.Memo == h.Memo)) AddHoliday(start, start + (h.Finish - h.Start), h.Memo!);
}

api.MapGet("Leaves/GetHolidays", (int year, byte? showRevoked) =>
    Holidays(year, showRevoked == 1).OrderBy(h => h.Start).Select(h => new PublicHoliday { Id = h.Id, Start = h.Start, Finish = h.Finish, Memo = h.Memo }).ToList());

adm.MapPost("Leaves/AddHoliday", (PublicHoliday h) =>
{
    if (string.IsNullOrWhiteSpace(h.Memo)) return Err(400, "The holiday needs a name (Memo).");
    var finish = h.Finish == default ? h.Start : h.Finish;
    if (finish < h.Start) return Err(400, "The holiday finishes before it starts.");
    return Results.Ok(new LongId { Id = AddHoliday(h.Start, finish, h.Memo.Trim()) });
});

adm.MapPost("Leaves/CopyHolidays", (CopyHolidaysData d) =>
{
    if (d.SourceYear is < 1 or > 9998 || d.TargetYear is < 1 or > 9998) return Err(400, "The year is not valid.");
    if (d.SourceYear == d.TargetYear) return Err(400, "The source and target years are the same.");
    foreach (var h in Holidays(d.SourceYear, false).ToList()) CopyHoliday(h, d.TargetYear);
    return Results.Ok();
});

adm.MapPost("Leaves/CopySelectedHolidays", (CopySelectedHolidaysData d) =>
{
    if (d.TargetYear is < 1 or > 9998) return Err(400, "The year is not valid.");
    var holidays = (d.SelectedHolidays ?? []).Select(x => S.Leaves.Find(l => l.Id == x.Id && l.TaskType == Store.HolidayType)).ToList();
    if (holidays.Count == 0) return Err(400, "No holidays given.");
    if (holidays.Any(h => h == null)) return Err(404, "A holiday is unknown.");
    foreach (var h in holidays) CopyHoliday(h!, d.TargetYear);
    return Results.Ok();
});

// ---------------------------------------------------------------------------------------------
// Statistics: worked seconds of the counted non-leave tasks the caller may see, by the year and
// month of Start as the client sent it (its local date). 0 filters mean "all".

api.MapGet("Stats", (long? userId, long? projectId, int? departmentId, int? fromYear, int? fromMonth, int? toYear, int? toMonth,
    byte? groupByName, byte? groupByProject, byte? groupByDepartment, HttpContext c) =>
{
    var me = Me(c);
    int low = fromYear is int fy ? fy * 12 + (fromMonth ?? 1) - 1 : int.MinValue;
    int high = toYear is int ty ? ty * 12 + (toMonth ?? 12) - 1 : int.MaxValue;
    var rows =
        from t in S.Tasks
        where !Support.IsLeave(t.TaskType) && Store.Counts(t.Status) && S.CanSee(me, t.IdAppUser)
        let u = S.User(t.IdAppUser)
        where u != null && (userId is not > 0 || u.Id == userId) && (projectId is not > 0 || t.Id_Project == projectId)
            && (departmentId is not > 0 || u.IdDepartment == departmentId)
        let month = t.Start.Year * 12 + t.Start.Month - 1
        where month >= low && month <= high
        select (Task: t, User: u);
    var result = rows
        .GroupBy(r => (User: groupByName == 1 ? r.User.Id : (long?)null,
                       Project: groupByProject == 1 ? r.Task.Id_Project : (long?)null,
                       Department: groupByDepartment == 1 ? r.User.IdDepartment : (int?)null))
        .Select(g => new StatResult
        {
            Name = g.Key.User == null ? null : S.User(g.Key.User)?.Name,
            ProjectName = g.Key.Project == null ? null : S.Project(g.Key.Project.Value)?.Name ?? g.First().Task.ProjectName,
            DepartmentName = g.Key.Department == null ? null : S.Department(g.Key.Department.Value)?.Name,
            Duration = g.Sum(r => Store.Worked(r.Task)),
        })
        .OrderBy(r => r.Name).ThenBy(r => r.ProjectName).ThenBy(r => r.DepartmentName).ToList();
    if (groupByName != 1 && groupByProject != 1 && groupByDepartment != 1 && result.Count == 0) result.Add(new StatResult());
    return result;
});

// ---------------------------------------------------------------------------------------------
// Licence: none is active, and none can be activated here.

api.MapGet("Licenses/GetLicense", () => new GetLicenseResult { IsActive = false, Message = "No licence is active." });
api.MapPost("Licenses/Activate", () => Err(402, "Licence activation is not available on this server."));   // body (the key) unread
api.MapPost("Licenses/Deactivate", () => Err(402, "Licence activation is not available on this server."));

app.Run();
return 0;

// An error as RestClient reads it: the status code with a JSON string body.
static IResult Err(int status, string message) => Results.Json(message, statusCode: status);

static UserExtended Me(HttpContext c) => (UserExtended)c.Items["me"]!;

static string? Bearer(HttpContext c)
{
    string header = c.Request.Headers.Authorization.ToString();
    return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
}

/// <summary>Route metadata: no token needed.</summary>
sealed class Open;

/// <summary>Route metadata: an admin's token needed.</summary>
sealed class AdminOnly;
