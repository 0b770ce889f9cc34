using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Shared;

public static class Support
{
    static readonly JsonSerializerOptions options = new() { PropertyNameCaseInsensitive = true };

    /// <summary>Reads a string that a native call returned.</summary>
    public static string GetString(nint pointer) => Marshal.PtrToStringAnsi(pointer) ?? "";

    /// <summary>Hands a string to a native call.</summary>
    public static nint GetPointer(string value) => Marshal.StringToHGlobalAnsi(value);

    public static string Serialize<T>(T value) => JsonSerializer.Serialize(value, options);

    public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, options)!;

    public static T FastClone<T>(this T value) => Deserialize<T>(Serialize(value));

    /// <summary>The first moment of the given day.</summary>
    public static DateTime GetMinDate(DateTime date) => date.Date;

    /// <summary>The last moment of the given day.</summary>
    public static DateTime GetMaxDate(DateTime date) => date.Date.AddDays(1).AddTicks(-1);

    public static void DeleteFiles(string path, string searchPattern)
    {
        foreach (string file in Directory.GetFiles(path, searchPattern))
            File.Delete(file);
    }

    public static bool IsLeave(int taskType) => Constants.ListOfLeaveTasks.Any(x => x.Id == taskType);

    public static bool IsValidUrl(string url) =>
        Uri.TryCreate(url, UriKind.Absolute, out Uri? uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

    public static string GetStatusName(byte status) => ((ApprovalStatus)status).ToString();

#if NETFRAMEWORK
    public static bool StartsWith(this string value, char c) => value.Length > 0 && value[0] == c;

    public static bool EndsWith(this string value, char c) => value.Length > 0 && value[value.Length - 1] == c;

    public static string[] Split(this string value, char separator, StringSplitOptions options) => value.Split([separator], options);
#endif
}

#if NETFRAMEWORK
/// <summary>A time of day, sent as "HH:mm:ss" like the server's own TimeOnly.</summary>
[JsonConverter(typeof(TimeOnlyConverter))]
public readonly struct TimeOnly(int hour, int minute)
{
    public int Hour { get; } = hour;
    public int Minute { get; } = minute;
    public static TimeOnly FromDateTime(DateTime time) => new(time.Hour, time.Minute);
    public override string ToString() => $"{Hour:00}:{Minute:00}:00";
}

class TimeOnlyConverter : JsonConverter<TimeOnly>
{
    public override TimeOnly Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        TimeOnly.FromDateTime(DateTime.Parse(reader.GetString()!));

    public override void Write(Utf8JsonWriter writer, TimeOnly value, JsonSerializerOptions options) =>
        writer.WriteStringValue(value.ToString());
}
#endif
