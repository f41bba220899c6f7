/*
 * Tests drive Form1's two button handlers through reflection and check the PowerShell script each
 * one launches. The static constructor puts the stubs folder first on PATH, so the stub receives
 * the script. Click points POWERSHELL_LOG at a fresh temp path, invokes the handler and polls
 * until the log holds the full script. InOrder then checks that the expected fragments appear in
 * sequence.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using JTHttpsCertification;
using Xunit;

// 등록 and 제거 hand their script to powershell.exe; stubs/powershell.exe prints it into POWERSHELL_LOG.
public class ButtonScriptTests
{
    static ButtonScriptTests()
    {
        string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
        // Prepending lets the stub shadow any real powershell.exe later on PATH.
        Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
    }

    static string Click(string handler, string daemonPort = null)
    {
        string log = Path.GetTempFileName();
        // GetTempFileName creates the file, so deleting it lets File.Exists show whether the stub
        // actually ran.
        File.Delete(log);
        Environment.SetEnvironmentVariable("POWERSHELL_LOG", log);
        using (var form = new Form1())
        {
            // Null leaves whatever port text the form starts with.
            if (daemonPort != null)
                form.Controls["textBox_daemon_port"].Text = daemonPort;
            // The handlers are private instance methods, so reflection is needed; they receive
            // (form, EventArgs.Empty) as a click would.
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { form, EventArgs.Empty });
        }
        // The script runs in another process, so this waits up to 100 × 100 ms, about 10 s. The
        // tests expect "pause;" last, so seeing it means the log is complete.
        for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains("pause;")); i++)
            Thread.Sleep(100);
        Assert.True(File.Exists(log), "powershell.exe was not started");
        string script = File.ReadAllText(log);
        File.Delete(log);
        return script;
    }

    static void InOrder(string script, params string[] parts)
    {
        // Each search starts after the previous match, so repeated fragments like "netsh http del
        // sslcert" must occur once per port, in order.
        int at = 0;
        foreach (string part in parts)
        {
            int found = script.IndexOf(part, at, StringComparison.Ordinal);
            Assert.True(found >= 0, "missing in order: " + part);
            at = found + part.Length;
        }
    }

    [Fact]
    public void RegisterMakesCertificateAndBindsBothPorts()
    {
        InOrder(Click("button1_Click"),
            "Start-Transcript",
            "$pathRegCertThumbPrint = \"\\SOFTWARE\\DRANOZO\\CERT\";", "$nameRegCertThumbPrint = \"THUMBPRINT_CERT\";",
            "Get-ItemProperty Registry::HKEY_CURRENT_USER$pathRegCertThumbPrint -Name $nameRegCertThumbPrint",
            "$httpsName = \"localhost-dranozo\";", "New-SelfSignedCertificate",
            "New-ItemProperty -Path HKCU:$pathRegCertThumbPrint -Name $nameRegCertThumbPrint",
            "$httpsPort = \"6443\";", "netsh http del sslcert", "netsh http add sslcert",
            "$httpsPort = \"7443\";", "netsh http del sslcert", "netsh http add sslcert",
            "Stop-Transcript;", "pause;");
    }

    [Fact]
    public void RemoveDeletesCertificateAndBothBindings()
    {
        string script = Click("button2_Click");
        InOrder(script,
            "remove-item cert:\\LocalMachine\\My\\$ThumbprintBefore -Force;",
            "Remove-ItemProperty -Path HKCU:$pathRegCertThumbPrint",
            "$httpsPort = \"6443\";", "netsh http del sslcert",
            "$httpsPort = \"7443\";", "netsh http del sslcert",
            "Stop-Transcript;", "pause;");
        Assert.DoesNotContain("New-SelfSignedCertificate", script);
        Assert.DoesNotContain("add sslcert", script);
    }

    [Fact]
    public void PortKeepsOnlyDigits()
    {
        // " 64a43" holds a space and a letter; keeping only digits gives 6443.
        string script = Click("button2_Click", " 64a43");
        Assert.Contains("$httpsPort = \"6443\";", script);
        Assert.DoesNotContain("64a43", script);
    }
}
