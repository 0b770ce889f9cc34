namespace Shared;

/// <summary>
/// The task types. Types 5, 9-16 and 40 take a memo; 6 and 7 take a subject (a skill development or
/// transfer plan); leave types start at 50, where 50 is a short leave counted in hours.
/// </summary>
public static class Constants
{
    public static readonly List<TaskType> ListOfTasks =
    [
        new(1, "Development"),
        new(2, "Testing"),
        new(3, "Design"),
        new(4, "Meeting"),
        new(5, "Other"),
        new(6, "Skill Development"),
        new(7, "Skill Transfer"),
    ];

    /// <summary>The tasks of the first (internal) project: every task and the internal ones.</summary>
    public static readonly List<TaskType> ListOfExtendedInternalTasks =
    [
        .. ListOfTasks,
        new(9, "Administration"),
        new(10, "Training"),
        new(11, "Support"),
        new(12, "Recruiting"),
        new(13, "Sales"),
        new(14, "Research"),
        new(15, "Travel"),
        new(16, "Internal Meeting"),
        new(40, "Miscellaneous"),
    ];

    public static readonly List<TaskType> ListOfLeaveTasks =
    [
        new(50, "Short Leave"),
        new(51, "Annual Leave"),
        new(52, "Sick Leave"),
        new(53, "Unpaid Leave"),
    ];

    public static readonly List<TaskType> ListOfAllTasks = [.. ListOfExtendedInternalTasks, .. ListOfLeaveTasks];
}
