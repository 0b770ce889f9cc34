// Part of the server stand-in (see Program.cs): the users, tokens and data it holds in memory.

using System.Security.Cryptography;
using Shared;

namespace ServerStandIn;

/// <summary>
/// Everything the stand-in knows, held in memory only and lost when it stops. Program.cs lets one
/// request in at a time, so nothing here needs a lock.
/// </summary>
public class Store(TimeSpan tokenLifetime)
{
    /// <summary>Public holidays are kept among the leaves, as leaves of this kind (no user).</summary>
    public const short HolidayType = 100;

    public readonly List<Department> Departments = [];
    public readonly List<UserExtended> Users = [];            // Password always null here
    public readonly List<ProjectExtended> Projects = [];
    public readonly List<SkillExtended> Skills = [];
    public readonly List<Shared.Task> Tasks = [];
    public readonly List<Leave> Leaves = [];                  // holidays included
    public readonly Dictionary<(Guid Task, int Serial), byte[]> Images = [];
    public WorkEnvironment Env = new()
    {
        CheckInTime = new TimeOnly(9, 0),
        WeekEndDays = [DayOfWeek.Saturday, DayOfWeek.Sunday],
        MaxShortLeaveSeconds = 7200,
        WorkingSecondsPerDay = 28800,
        IsTimeBoxingEnabled = true,
    };

    readonly Dictionary<long, (byte[] Salt, byte[] Hash)> passwords = [];
    readonly Dictionary<string, (long UserId, DateTime ExpiresUtc)> sessions = [];
    long lastId;

    /// <summary>One id sequence for every kind of item, so a leave and a holiday never share an id.</summary>
    public long NextId() => ++lastId;

    public bool IsSetUp => Users.Count > 0;

    public UserExtended? User(long? id) => Users.Find(u => u.Id == id);
    public Department? Department(int id) => Departments.Find(d => d.Id == id);
    public ProjectExtended? Project(long id) => Projects.Find(p => p.Id == id);

    /// <summary>Enabled, and not past the termination date (the termination day itself still counts).</summary>
    public static bool IsActive(UserExtended u) =>
        u.IsEnabled && (u.TerminationDate == null || u.TerminationDate.Value.Date >= DateTime.Today);

    /// <summary>An admin approves everybody's items, a user those of the users they manage.</summary>
    public bool CanApprove(UserExtended me, long ownerId) => me.IsSysAdmin || User(ownerId)?.IdManager == me.Id;

    public bool CanSee(UserExtended me, long ownerId) => ownerId == me.Id || CanApprove(me, ownerId);

    public static bool Counts(byte status) =>
        (ApprovalStatus)status is not (ApprovalStatus.Rejected or ApprovalStatus.Withdrawn or ApprovalStatus.Revoked);

    public static long Worked(Shared.Task t) => t.ApprovedDuration ?? t.Duration;

    public User Basic(UserExtended u) => new() { Id = u.Id, Name = u.Name, Department = Department(u.IdDepartment) };

    /// <summary>What is sent back about a user: never the password, the manager's name filled in.</summary>
    public UserExtended Extended(UserExtended u) => new()
    {
        Id = u.Id, Name = u.Name, Department = Department(u.IdDepartment), UserId = u.UserId,
        StartDate = u.StartDate, TerminationDate = u.TerminationDate, IdDepartment = u.IdDepartment,
        IdManager = u.IdManager, ManagerName = User(u.IdManager)?.Name, IsEnabled = u.IsEnabled, IsSysAdmin = u.IsSysAdmin,
    };

    // ---- passwords (salted PBKDF2) ----

    static byte[] Hash(string password, byte[] salt) =>
        Rfc2898DeriveBytes.Pbkdf2(password, salt, 20_000, HashAlgorithmName.SHA256, 32);

    public void SetPassword(long userId, string password)
    {
        var salt = RandomNumberGenerator.GetBytes(16);
        passwords[userId] = (salt, Hash(password, salt));
    }

    public bool CheckPassword(long userId, string? password) =>
        password != null && passwords.TryGetValue(userId, out var p)
        && CryptographicOperations.FixedTimeEquals(p.Hash, Hash(password, p.Salt));

    // ---- access tokens ----

    public AuthenticationPacket Issue(UserExtended u)
    {
        string token = Guid.NewGuid().ToString("N") + Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        sessions[token] = (u.Id, DateTime.UtcNow + tokenLifetime);
        return new AuthenticationPacket { AccessToken = token, IsAdmin = u.IsSysAdmin, Id = u.Id, User = Basic(u) };
    }

    /// <summary>The signed-in user of a known, unexpired token whose user may still sign in.</summary>
    public UserExtended? Authenticate(string? token) =>
        token != null && sessions.TryGetValue(token, out var s) && s.ExpiresUtc > DateTime.UtcNow
        && User(s.UserId) is { } u && IsActive(u) ? u : null;

    /// <summary>Drops a known token (expired or not) and gives its user, or null.</summary>
    public UserExtended? Drop(string? token) =>
        token != null && sessions.Remove(token, out var s) ? User(s.UserId) : null;

    /// <summary>Forgets a deleted user's tokens and password.</summary>
    public void Forget(long userId)
    {
        foreach (var t in sessions.Where(s => s.Value.UserId == userId).Select(s => s.Key).ToList()) sessions.Remove(t);
        passwords.Remove(userId);
    }
}
