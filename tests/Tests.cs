using Xunit;

namespace NGuard.Tests;

public class Tests
{
    [Fact]
    public async Task CheckedCodeSendsReportOnce()
    {
        // Needs server.json pointing at a running server whose codes include ABC-123.
        var api = new VerificationApi(ServerConfig.Load());
        await api.CheckAsync("ABC-123", default);
        Assert.Equal("El código no existe o caducó.", (await Assert.ThrowsAsync<InvalidOperationException>(() => api.CheckAsync("NADA", default))).Message);
        string json = System.Text.Json.JsonSerializer.Serialize(Device.Collect(), Protocol.Json);
        var submission = new Submission(2, "ABC-123", Guid.NewGuid().ToString(), new(true, "2026-11-17.2", ""), json, Device.Sign(json));
        // A resend with the same SubmissionId returns the first receipt, flagged Duplicate.
        Assert.Equal((await api.SendAsync(submission, default)) with { Duplicate = true }, await api.SendAsync(submission, default));
    }

    [Fact]
    public void CollectsSampleDeviceAndSignedInAccount()
    {
        var report = Device.Collect();
        var draft = IdentityScanner.Scan();
        // Expects a Windows 10 Pro 19045 machine with no registry warnings.
        Assert.Equal(("Windows 10 Pro", "10.0.19045", true, []), (report.System.WindowsName, report.System.WindowsVersion, report.Hardware.RamBytes > 0, report.CollectionWarnings));
        // Expects exactly one signed-in Chrome profile and no Edge install.
        Assert.Equal("Chrome/Default", Assert.Single(draft.Findings).Source);
        Assert.Equal([new("Chrome", "analizado"), new("Edge", "no encontrado")], draft.Coverage);
        var key = new System.Security.Cryptography.RSACryptoServiceProvider();
        key.FromXmlString(report.DevicePublicKey);
        Assert.True(key.VerifyData([1], "SHA256", Convert.FromBase64String(Device.Sign("\u0001"))));
    }
}
