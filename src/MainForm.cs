namespace NGuard;

internal sealed class MainForm : Form
{
    private readonly VerificationApi api;
    /// <summary>
    /// Kept after the first build so a retry resends the same SubmissionId and signature instead of
    /// collecting again.
    /// </summary>
    private Submission? submission;

    public MainForm(ServerConfig config)
    {
        api = new VerificationApi(config);
        var codeBox = new TextBox { Dock = DockStyle.Top };
        var status = new Label { Dock = DockStyle.Fill };
        var button = new Button { Dock = DockStyle.Top, Text = "Verificar" };
        // Disabled while awaiting so a second click cannot start an overlapping verification.
        button.Click += async (_, _) => { button.Enabled = false; status.Text = await VerifyAsync(codeBox.Text); button.Enabled = true; };
        // The last-added control docks first: the code box goes on top, the button below it, and
        // the label fills the rest.
        Controls.AddRange([status, button, codeBox]);
        FormClosed += (_, _) => api.Dispose();
    }

    private async Task<string> VerifyAsync(string code)
    {
        if (code == "")
        {
            return "Escribe el código.";
        }

        try
        {
            if (submission is null)
            {
                // Checks the code before anything is collected; an unknown code throws and its
                // message becomes the status.
                await api.CheckAsync(code, default);
                if (!Ask("¿Enviar datos y clave de este equipo y las cuentas que confirmes? Se guardan 30 días (aviso 2026-11-17.2)."))
                {
                    return "No se envió nada.";
                }

                string now = DateTimeOffset.Now.ToString("O");
                // Registry and file reads run off the UI thread.
                var (report, draft) = await Task.Run(() => (Device.Collect(), IdentityScanner.Scan()));
                bool confirmed = Ask(string.Join("\n", [.. draft.Findings.Select(f => $"{f.Email} ({f.Source})"), .. draft.Coverage.Select(c => $"{c.Source}: {c.Status}"), "¿Enviar estas cuentas?"]));
                // Declining still sends the device report and coverage, just with no accounts.
                string json = System.Text.Json.JsonSerializer.Serialize(report with { LocalAnalysis = new(now, confirmed, confirmed ? draft.Findings : [], draft.Coverage) }, Protocol.Json);
                // The signature covers this exact string, so the JSON travels as text and must not
                // be re-serialised.
                submission = new(2, code, Guid.NewGuid().ToString(), new(true, "2026-11-17.2", now), json, Device.Sign(json));
            }

            var receipt = await api.SendAsync(submission, default);
            return $"Comprobante {receipt.ReceiptId} ({receipt.ReceivedAt}){(receipt.Duplicate ? ", ya recibido" : "")}.";
        }
        catch (Exception ex) when (ex is InvalidOperationException or HttpRequestException or TaskCanceledException)
        {
            return ex.Message;
        }
    }

    private static bool Ask(string text) => MessageBox.Show(text, "nGuard", MessageBoxButtons.YesNo) == DialogResult.Yes;
}
