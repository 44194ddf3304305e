using System.Text.Json;

namespace NGuard;

internal static class Protocol
{
    /// <summary>
    /// Web defaults use camelCase names and case-insensitive reading; shared so config, requests
    /// and reports agree.
    /// </summary>
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
}
