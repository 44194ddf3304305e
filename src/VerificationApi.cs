/*
 * Wraps one HttpClient for the verification server. Both public calls go through PostAsync, which
 * posts JSON with shared serializer options and turns non-success replies into
 * InvalidOperationException carrying the server's error text. The constructor can pin the server
 * certificate by its SHA-256 hash. The instance owns the client, so it must be disposed.
 */
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace NGuard;

internal sealed class VerificationApi : IDisposable
{
    private readonly HttpClient client;

    public VerificationApi(ServerConfig config)
    {
        // Redirects, cookies and system proxies are off, so each request goes straight to the
        // configured endpoint.
        var handler = new HttpClientHandler
        {
            AllowAutoRedirect = false,
            UseCookies = false,
            UseProxy = false,
        };

        if (config.CertificateSha256 is not null)
        {
            // With a pin set, chain errors are ignored. The certificate must still be present, be
            // within its validity dates, match the host name and hash to the pinned value.
            handler.ServerCertificateCustomValidationCallback = (_, cert, _, errors) =>
            {
                if (cert is null ||
                    cert.NotBefore.ToUniversalTime() > DateTime.UtcNow ||
                    cert.NotAfter.ToUniversalTime() <= DateTime.UtcNow ||
                    (errors & (System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable | System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch)) != 0)
                {
                    return false;
                }

                byte[] actual = cert.GetCertHash(HashAlgorithmName.SHA256);
                // A non-hex pin throws FormatException here. A pin of the wrong length, such as 20
                // bytes against a 32-byte hash, makes FixedTimeEquals return false.
                byte[] expected = Convert.FromHexString(config.CertificateSha256);
                return CryptographicOperations.FixedTimeEquals(actual, expected);
            };
        }

        client = new HttpClient(handler)
        {
            BaseAddress = new Uri(config.Endpoint),
            Timeout = TimeSpan.FromSeconds(25),
            MaxResponseContentBufferSize = 16384,
        };
        client.DefaultRequestHeaders.UserAgent.ParseAdd("nGuard/0.2.0");
    }

    public async Task CheckAsync(string code, CancellationToken token)
    {
        var result = await PostAsync<CheckResult>("api/check", new { code, schemaVersion = 2 }, token);
        // Any change in the server's notice version, or a retention period other than 30 days,
        // stops the flow before anything is sent.
        if (result.NoticeVersion != "2026-11-17.2" || result.RetentionDays != 30)
        {
            throw new InvalidOperationException("El aviso del servidor cambió. Solicita una versión actualizada de nGuard.");
        }
    }

    public async Task<Receipt> SendAsync(Submission submission, CancellationToken token)
    {
        var receipt = await PostAsync<Receipt>("api/reports", submission, token);
        // A receipt without a GUID id and a parseable timestamp counts as a failure that may be
        // retried.
        if (!Guid.TryParse(receipt.ReceiptId, out _) || !DateTimeOffset.TryParse(receipt.ReceivedAt, out _))
        {
            throw new InvalidOperationException("El servidor no devolvió un comprobante válido. Puedes reintentar.");
        }

        return receipt;
    }

    private async Task<T> PostAsync<T>(string path, object body, CancellationToken token)
    {
        using var response = await client.PostAsJsonAsync(path, body, Protocol.Json, token);
        if (!response.IsSuccessStatusCode)
        {
            string message;
            try
            {
                var stream = await response.Content.ReadAsStreamAsync(token);
                using var document = await System.Text.Json.JsonDocument.ParseAsync(stream, cancellationToken: token);
                // A missing "error" property throws KeyNotFoundException, and a non-object root or
                // a non-string value throws InvalidOperationException. Both fall back to the
                // generic message, while a JSON null uses the default text.
                message = document.RootElement.GetProperty("error").GetString() ?? "No se pudo completar la verificación.";
            }
            catch (Exception ex) when (ex is System.Text.Json.JsonException or KeyNotFoundException or InvalidOperationException)
            {
                message = "El servidor rechazó la solicitud. Puedes reintentar.";
            }

            // Server messages longer than 250 characters are replaced by a short generic one.
            throw new InvalidOperationException(message.Length > 250 ? "El servidor rechazó la solicitud." : message);
        }

        // A JSON null body deserializes to null and is reported as an incomplete response.
        return await response.Content.ReadFromJsonAsync<T>(Protocol.Json, token)
            ?? throw new InvalidOperationException("Respuesta incompleta del servidor. Puedes reintentar.");
    }

    public void Dispose() => client.Dispose();
}
