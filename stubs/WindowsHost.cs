// Stand-in for Windows under Mono.
namespace NGuard;

internal static class WindowsHost
{
    extension(OperatingSystem)
    {
        // Version comes from the registry report, not the OS.
        public static bool IsWindowsVersionAtLeast(int major, int minor, int build) =>
            Version.TryParse(Device.Collect().System.WindowsVersion, out var version) && version >= new Version(major, minor, build);
    }
}
