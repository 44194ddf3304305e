/*
 * Starts the app: after WinForms setup it exits below Windows 10 build 17763, then loads the
 * server configuration and runs the main form, showing errors in a message box.
 */
namespace NGuard;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();
        if (!OperatingSystem.IsWindowsVersionAtLeast(10, 0, 17763))
        {
            MessageBox.Show("nGuard requiere Windows 10 (1809 o posterior) o Windows 11.", "nGuard", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        try
        {
            // The filter also catches matching exceptions thrown while the form runs; other
            // exception types propagate.
            Application.Run(new MainForm(ServerConfig.Load()));
        }
        catch (Exception ex) when (ex is InvalidOperationException or System.Text.Json.JsonException)
        {
            MessageBox.Show(ex.Message, "No se pudo iniciar nGuard", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
