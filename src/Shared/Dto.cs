namespace Shared;

// The data sent between the client and its server. Items shown in list controls show their names.

public class NoData { }

public class LongId { public long Id { get; set; } }

public class IntId { public int Id { get; set; } }

public class Department(int id, string name)
{
    public int Id { get; set; } = id;
    public string Name { get; set; } = name;
    public override string ToString() => Name;
}

public class Project(long id, string name)
{
    /// <summary>
    /// ProjectExtended's implicit constructor chains to this one; without it that class does not
    /// compile.
    /// </summary>
    public Project() : this(0, "") { }
    public long Id { get; set; } = id;
    public string Name { get; set; } = name;
    public override string ToString() => Name;
}

public class ProjectExtended : Project
{
    public bool IsEnabled { get; set; }
}

public class Skill
{
    public long Id { get; set; }
    public string Subject { get; set; } = "";
    public long idProject { get; set; }
    public override string ToString() => Subject;
}

/// <summary>A skill development (or, with IsTransfer, transfer) plan of one user on a project.</summary>
public class SkillExtended : Skill
{
    public long UserId { get; set; }
    public bool IsTransfer { get; set; }
    /// <summary>Planned time in seconds.</summary>
    public long Duration { get; set; }
    public string? ProjectName { get; set; }
    public override string ToString() => Subject + (IsTransfer ? " (transfer)" : " (development)");
}

public class TaskType(int id, string name)
{
    /// <summary>
    /// Get-only: a TaskType is fixed once constructed.
    /// </summary>
    public int Id { get; } = id;
    public string Name { get; } = name;
    public override string ToString() => Name;
}

public class Task
{
    public long Id { get; set; }
    public short TaskType { get; set; }
    public long Id_Project { get; set; }
    public string? Memo { get; set; }
    public Guid TaskGuid { get; set; }
    public DateTimeOffset Start { get; set; }
    /// <summary>Seconds worked.</summary>
    public long Duration { get; set; }
    public short NumberOfImages { get; set; }
    public long? Id_Skill { get; set; }
    public bool IsManual { get; set; }
    public long IdAppUser { get; set; }
    public string? Name { get; set; }
    public string? ProjectName { get; set; }
    /// <summary>
    /// Holds an ApprovalStatus value; Support.GetStatusName turns it into its name.
    /// </summary>
    public byte Status { get; set; }
    public string? ApprovedBy { get; set; }
    public long? ApprovedDuration { get; set; }
}

/// <summary>A task waiting in the local database; Id is the local row id.</summary>
public class TaskEx : Task { }

public class TaskImageEx
{
    public long Id { get; set; }
    public Guid TaskGuid { get; set; }
    /// <summary>1 for the task's first screenshot.</summary>
    public int Serial { get; set; }
    /// <summary>
    /// Support.Serialize leaves the image out, so a FastClone copy has an empty Image.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public byte[] Image { get; set; } = [];
}

public class Leave
{
    public long Id { get; set; }
    public DateTimeOffset Start { get; set; }
    public DateTimeOffset Finish { get; set; }
    public short TaskType { get; set; }
    public string? Memo { get; set; }
    public Guid TaskGuid { get; set; }
    public long IdAppUser { get; set; }
    public string? Name { get; set; }
    public byte Status { get; set; }
    public string? ApprovedBy { get; set; }
}

public class PublicHoliday
{
    public long Id { get; set; }
    public DateTimeOffset Start { get; set; }
    public DateTimeOffset Finish { get; set; }
    public string? Memo { get; set; }
    /// <summary>
    /// Compares dates only, so a holiday that starts and finishes on the same day shows one date
    /// whatever the times; otherwise it shows "start - finish memo".
    /// </summary>
    public override string ToString() => Start.Date == Finish.Date
        ? $"{Start.Date.ToShortDateString()} {Memo}"
        : $"{Start.Date.ToShortDateString()} - {Finish.Date.ToShortDateString()} {Memo}";
}

public class User
{
    public long Id { get; set; }
    public string Name { get; set; } = "";
    public Department? Department { get; set; }
    public override string ToString() => Name;
}

public class UserExtended : User
{
    public string UserId { get; set; } = "";
    public string? Password { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime? TerminationDate { get; set; }
    public int IdDepartment { get; set; }
    public long? IdManager { get; set; }
    public string? ManagerName { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsSysAdmin { get; set; }
}

public class AuthorizationToken
{
    public string UserId { get; set; } = "";
    public string Password { get; set; } = "";
}

public class AuthenticationPacket
{
    public string AccessToken { get; set; } = "";
    public bool IsAdmin { get; set; }
    public long Id { get; set; }
    public User? User { get; set; }
}

public class ChangePasswordToken
{
    public string OldPassword { get; set; } = "";
    public string NewPassword { get; set; } = "";
}

public class StatResult
{
    public string? Name { get; set; }
    public string? ProjectName { get; set; }
    public string? DepartmentName { get; set; }
    /// <summary>Seconds worked.</summary>
    public long Duration { get; set; }
}

public class WorkEnvironment
{
    public TimeOnly CheckInTime { get; set; }
    public List<DayOfWeek> WeekEndDays { get; set; } = [];
    public int MaxShortLeaveSeconds { get; set; }
    public int WorkingSecondsPerDay { get; set; }
    public bool IsTimeBoxingEnabled { get; set; }
}

public class ApproveRejectTaskData
{
    public long[] Ids { get; set; } = [];
    public long? Duration { get; set; }
}

public class WithdrawTaskData
{
    public Guid TaskGuid { get; set; }
    public DateTimeOffset Start { get; set; }
}

public class WithdrawLeaveData { public long Id { get; set; } }

public class RevokeTaskData { public long Id { get; set; } }

public class RevokeLeaveData { public long Id { get; set; } }

public class CopyHolidaysData
{
    public int SourceYear { get; set; }
    public int TargetYear { get; set; }
}

public class CopySelectedHolidaysData
{
    public int TargetYear { get; set; }
    public List<PublicHoliday> SelectedHolidays { get; set; } = [];
}

public class SetupData
{
    public string AdminName { get; set; } = "";
    public string AdminPassword { get; set; } = "";
}

public class GetLicenseResult
{
    public bool IsActive { get; set; }
    public string? Message { get; set; }
}

public class ActivateResult
{
    public bool IsActive { get; set; }
    public string? Message { get; set; }
}

/// <summary>
/// Support.GetStatusName casts a status byte to this enum, so the order sets the stored values:
/// Pending is 0 through Revoked at 4. A default Status of 0 reads as Pending, and reordering
/// changes what stored values mean.
/// </summary>
public enum ApprovalStatus : byte
{
    Pending,
    Approved,
    Rejected,
    Withdrawn,
    Revoked
}
