using System.Text.Json.Nodes;

namespace NGuard;

internal static class IdentityScanner
{
    public static AnalysisDraft Scan()
    {
        var findings = new List<IdentityFinding>();
        var coverage = new List<SourceCoverage>();
        // Only the default Chrome and Edge user-data folders are scanned.
        foreach (var (provider, browser) in new[] { ("Google", "Chrome"), ("Microsoft", "Edge") })
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), provider, browser, "User Data", "Local State");
            bool found = File.Exists(path);
            // Every browser gets a coverage entry, found or not.
            coverage.Add(new(browser, found ? "analizado" : "no encontrado"));
            findings.AddRange(
                from profile in found ? JsonNode.Parse(File.ReadAllText(path))!["profile"]!["info_cache"]!.AsObject() : []
                let account = profile.Value!
                where $"{account["user_name"]}" != ""
                select new IdentityFinding("navegador", provider, $"{account["gaia_id"]}", $"{account["gaia_name"]}", $"{account["user_name"]}", $"{browser}/{profile.Key}"));
        }

        return new([.. findings], [.. coverage]);
    }
}
