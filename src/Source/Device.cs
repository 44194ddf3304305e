using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace NGuard;

internal static class Device
{
    /// <summary>
    /// The named CSP container persists the key, so every run reuses one key pair and device hash.
    /// </summary>
    private static readonly RSACryptoServiceProvider Key = new(2048, new CspParameters { KeyContainerName = "nGuard" });

    public static DeviceReport Collect()
    {
        const string windows = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion", bios = @"HARDWARE\DESCRIPTION\System\BIOS";
        var values = new Dictionary<string, object?>();
        // Records every raw value, null if absent, and returns "" for null; a missing InstallDate
        // stores null and yields "".
        string Read(string name, string key = windows) => $"{values[name] = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + key, name, null)}";
        var now = DateTimeOffset.Now;
        // Whole seconds, e.g. 360000000000 ticks at a 10000000 Hz frequency give 36000.
        long uptime = Stopwatch.GetTimestamp() / Stopwatch.Frequency;
        // Unix seconds; "" skips the date conversion below.
        string installed = Read("InstallDate");
        // Reports KiB; multiplied by 1024 below, so 16777216 KiB becomes 17179869184 bytes.
        GetPhysicallyInstalledSystemMemory(out long kilobytes);
        return new(
            now.ToString("O"), Application.ProductVersion, Convert.ToHexString(SHA256.HashData(Key.ExportCspBlob(false))), Key.ToXmlString(false), "CSP",
            new(Environment.MachineName, Read("ProductName"), $"{Read("CurrentMajorVersionNumber")}.{Read("CurrentMinorVersionNumber")}.{Read("CurrentBuildNumber")}",
                $"{RuntimeInformation.OSArchitecture}", installed == "" ? "" : DateTimeOffset.FromUnixTimeSeconds(long.Parse(installed)).ToString("O"),
                now.AddSeconds(-uptime).ToString("O"), uptime, TimeZoneInfo.Local.Id, Thread.CurrentThread.CurrentUICulture.Name),
            new(Read("SystemManufacturer", bios), Read("SystemProductName", bios), Read("ProcessorNameString", @"HARDWARE\DESCRIPTION\System\CentralProcessor\0"), Environment.ProcessorCount, kilobytes * 1024),
            [.. values.Where(value => value.Value is null).Select(value => $"Falta {value.Key} en el registro.")]);
    }

    /// <summary>
    /// PKCS#1 v1.5 over the UTF-8 bytes; checked with the XML public key in the report.
    /// </summary>
    public static string Sign(string text) => Convert.ToBase64String(Key.SignData(Encoding.UTF8.GetBytes(text), "SHA256"));

    [DllImport("kernel32")]
    private static extern bool GetPhysicallyInstalledSystemMemory(out long kilobytes);
}
