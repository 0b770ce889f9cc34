using System.Configuration;

namespace AgileTimeTrackingCore.Properties;

/// <summary>The user's settings, kept between runs.</summary>
internal sealed class Settings : ApplicationSettingsBase
{
    /// <summary>
    /// One shared instance, wrapped by Synchronized so it can be used from more than one thread.
    /// </summary>
    public static Settings Default { get; } = (Settings)Synchronized(new Settings());

    [UserScopedSetting, DefaultSettingValue("")]
    public string UserId { get => (string)this[nameof(UserId)]; set => this[nameof(UserId)] = value; }

    [UserScopedSetting, DefaultSettingValue("")]
    public string LastUserId { get => (string)this[nameof(LastUserId)]; set => this[nameof(LastUserId)] = value; }

    /// <summary>The company server; by default the server stand-in on this machine.</summary>
    [UserScopedSetting, DefaultSettingValue("http://127.0.0.1:5080")]
    public string ServerURL { get => (string)this[nameof(ServerURL)]; set => this[nameof(ServerURL)] = value; }

    [UserScopedSetting, DefaultSettingValue("")]
    public string AuthToken { get => (string)this[nameof(AuthToken)]; set => this[nameof(AuthToken)] = value; }

    [UserScopedSetting, DefaultSettingValue("False")]
    public bool IsAdmin { get => (bool)this[nameof(IsAdmin)]; set => this[nameof(IsAdmin)] = value; }

    /// <summary>The signed-in user's database id; 0 until the first sign-in.</summary>
    [UserScopedSetting, DefaultSettingValue("0")]
    public long Id { get => (long)this[nameof(Id)]; set => this[nameof(Id)] = value; }

    /// <summary>
    /// Together with CheckInTimeMinute, the default check-in time is 09:00.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("9")]
    public int CheckInTimeHour { get => (int)this[nameof(CheckInTimeHour)]; set => this[nameof(CheckInTimeHour)] = value; }

    [UserScopedSetting, DefaultSettingValue("0")]
    public int CheckInTimeMinute { get => (int)this[nameof(CheckInTimeMinute)]; set => this[nameof(CheckInTimeMinute)] = value; }

    /// <summary>DayOfWeek names joined by commas.</summary>
    [UserScopedSetting, DefaultSettingValue("Saturday,Sunday")]
    public string WeekEndDays { get => (string)this[nameof(WeekEndDays)]; set => this[nameof(WeekEndDays)] = value; }

    /// <summary>
    /// 7200 seconds is 2 hours.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("7200")]
    public int MaxShortLeaveSeconds { get => (int)this[nameof(MaxShortLeaveSeconds)]; set => this[nameof(MaxShortLeaveSeconds)] = value; }

    /// <summary>
    /// 28800 seconds is an 8-hour day.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("28800")]
    public int WorkingSecondsPerDay { get => (int)this[nameof(WorkingSecondsPerDay)]; set => this[nameof(WorkingSecondsPerDay)] = value; }

    [UserScopedSetting, DefaultSettingValue("True")]
    public bool IsTimeBoxingEnabled { get => (bool)this[nameof(IsTimeBoxingEnabled)]; set => this[nameof(IsTimeBoxingEnabled)] = value; }
}
