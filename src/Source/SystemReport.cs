/*
 * Immutable system details; install and boot times are strings, and uptime is whole seconds.
 */
namespace NGuard;

internal sealed record SystemReport(
    string ComputerName,
    string WindowsName,
    string WindowsVersion,
    string Architecture,
    string InstalledAt,
    string LastBootAt,
    long UptimeSeconds,
    string TimeZone,
    string Language);
