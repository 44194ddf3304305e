namespace NGuard;

internal sealed record ServerConfig(string Endpoint, string? CertificateSha256)
{
    /// <summary>
    /// Looks beside the executable, not the working directory; a missing file throws
    /// InvalidOperationException.
    /// </summary>
    public static ServerConfig Load()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "server.json");
        return File.Exists(path)
            ? System.Text.Json.JsonSerializer.Deserialize<ServerConfig>(File.ReadAllText(path), Protocol.Json)!
            : throw new InvalidOperationException("Falta server.json junto a nGuard.");
    }
}
