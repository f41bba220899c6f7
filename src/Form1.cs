/*
 * Builds PowerShell script text from string fragments and runs it elevated to manage a self-signed
 * localhost HTTPS certificate and its HTTP.sys port bindings. Each helper returns a
 * semicolon-terminated fragment, and the two button handlers join these into one script. Because
 * of that, PowerShell variables set by one fragment, such as $Thumbprint and $httpsPort, are read
 * by later ones. The register path removes any certificate whose thumbprint is recorded under
 * HKCU\SOFTWARE\DRANOZO\CERT, creates a new one, records its thumbprint there and binds it to both
 * ports. The remove path does the same cleanup and then only unbinds the ports, so the order of
 * fragments in each handler matters.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

using System.Diagnostics;
using System.Security.Principal;

namespace JTHttpsCertification
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Returns true only when the current Windows identity is in the built-in Administrators
        /// role; a null identity gives false rather than an exception.
        /// </summary>
        public static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            if (identity == null) return false;
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Runs the given script in a new elevated PowerShell process and returns without waiting
        /// for it to finish.
        /// </summary>
        private static void excutePowershell(string script)
        {
            // -EncodedCommand expects Base64 of UTF-16LE text, which is what Encoding.Unicode
            // produces, so the many quotes and backslashes in the script need no command-line
            // escaping.
            string commandString = Convert.ToBase64String(Encoding.Unicode.GetBytes(script));
            try
            {
                ProcessStartInfo proc = new ProcessStartInfo();
                proc.FileName = "powershell.exe";
                proc.Arguments = string.Format("-NoProfile -ExecutionPolicy unrestricted -EncodedCommand {0}", commandString);
                // ShellExecute is required for the runas verb, which asks UAC for elevation before
                // the certificate-store and netsh steps run.
                proc.UseShellExecute = true;
                proc.Verb = "runas";

                Process.Start(proc);
            }
            catch (Exception ex)
            {
                // Declining the UAC prompt surfaces here as an exception that is only shown to the
                // user; nothing is retried.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns a fragment that creates c:\DranoZo\ when it does not already exist, so later
        /// fragments can write files there.
        /// </summary>
        private static string isDranozo()
        {
            string Cmd = "";

            //dranozo directory
            Cmd += "$DranoZoDir = \"c:\\DranoZo\\\";";
            Cmd += "if (!(Test-Path $DranoZoDir))";
            Cmd += "{";
            Cmd += "New-Item -Path $DranoZoDir -ItemType directory;";
            Cmd += "Write-Host \"\nnew directory has been created!\";";
            Cmd += "}";

            return Cmd;
        }

        /// <summary>
        /// Returns a fragment that reads an old thumbprint from a text file, removes the matching
        /// certificate from the LocalMachine and CurrentUser My and Root stores, then deletes the
        /// file; when the file is missing it only sets $AddProcess to $true.
        /// </summary>
        private static string deleteCert()
        {
            string Cmd = "";

            Cmd += "$ThumbprintFileName = \"c:\\dranozo\\ThumbPrint-dranozo.txt\";";
            Cmd += "if (Test-Path $ThumbprintFileName)";
            Cmd += "{";
            Cmd += "$AddProcess = $false;";
            Cmd += "Write-Host \"\";";
            Cmd += "$ThumbprintBefore = Get-Content $ThumbprintFileName;";
            Cmd += "Write-Host -Object \"Old Certificate Thumbprint is:\n$ThumbprintBefore\n\";";
            Cmd += "if (Test-Path \"cert:\\LocalMachine\\My\\$ThumbprintBefore\")";
            Cmd += "{";
            Cmd += "remove-item cert:\\LocalMachine\\My\\$ThumbprintBefore -Force;";
            Cmd += "Write-Host \"Deleted Old LocalMachin\\My Certiface!\";";
            Cmd += "}";
            Cmd += "if (Test-Path \"cert:\\LocalMachine\\Root\\$ThumbprintBefore\")";
            Cmd += "{";
            Cmd += "remove-item cert:\\LocalMachine\\Root\\$ThumbprintBefore -Force;";
            Cmd += "Write-Host \"Deleted Old LocalMachin\\Root Certiface!\";";
            Cmd += "}";
            Cmd += "if (Test-Path \"cert:\\CurrentUser\\Root\\$ThumbprintBefore\")";
            Cmd += "{";
            Cmd += "remove-item cert:\\CurrentUser\\Root\\$ThumbprintBefore -Force;";
            Cmd += "Write-Host \"Deleted Old CurrentUser\\Root Certiface!\";";
            Cmd += "}";
            Cmd += "if (Test-Path \"cert:\\CurrentUser\\My\\$ThumbprintBefore\")";
            Cmd += "{";
            Cmd += "remove-item cert:\\CurrentUser\\My\\$ThumbprintBefore -Force;";
            Cmd += "Write-Host \"Deleted Old CurrentUser\\My Certiface!\";";
            Cmd += "}";
            Cmd += "remove-item $ThumbprintFileName;";
            Cmd += "}";
            Cmd += "else";
            Cmd += "{";
            Cmd += "$AddProcess = $true;";
            Cmd += "}";
            Cmd += "Write-Host \"\";";

            return Cmd;
        }

        /// <summary>
        /// Returns a fragment that stores $Thumbprint as THUMBPRINT_CERT under
        /// HKCU\SOFTWARE\DRANOZO\CERT, creating the keys first when missing; it must run after
        /// registrateCert has set $Thumbprint.
        /// </summary>
        private static string writeCertReg()
        {
            string Cmd = "";

            Cmd += "$pathDranozo = \"\\SOFTWARE\\DRANOZO\";"; //registry
            Cmd += "$pathRegCertThumbPrint = \"\\SOFTWARE\\DRANOZO\\CERT\";"; //registry
            Cmd += "$nameRegCertThumbPrint = \"THUMBPRINT_CERT\";"; //registry
            // 2>$null hides the not-found error so that the $null check alone decides whether the
            // key is created.
            Cmd += "$isPathDranozo = Get-Item Registry::HKEY_CURRENT_USER$pathDranozo 2>$null;";
            Cmd += "if ($null -eq $isPathDranozo)";
            Cmd += "{";
            Cmd += "New-Item Registry::HKEY_CURRENT_USER$pathDranozo;";
            Cmd += "}";
            Cmd += "$ispathRegCertThumbPrint = Get-Item Registry::HKEY_CURRENT_USER$pathRegCertThumbPrint 2>$null;";
            Cmd += "if ($null -eq $ispathRegCertThumbPrint)";
            Cmd += "{";
            Cmd += "New-Item Registry::HKEY_CURRENT_USER$pathRegCertThumbPrint;";
            Cmd += "}";
            // New-ItemProperty fails if the value already exists, so in the register flow
            // deleteCertReg must remove it first.
            Cmd += "New-ItemProperty -Path HKCU:$pathRegCertThumbPrint -Name $nameRegCertThumbPrint -PropertyType String -Value $Thumbprint;"; //regisgry write

            return Cmd;
        }

        /// <summary>
        /// Returns a fragment that reads the previously recorded thumbprint from the registry,
        /// removes that certificate from four stores and deletes the registry value; when nothing
        /// is recorded it only sets $AddProcess to $true.
        /// </summary>
        private static string deleteCertReg()
        {
            string Cmd = "";

            Cmd += "$pathRegCertThumbPrint = \"\\SOFTWARE\\DRANOZO\\CERT\";"; //registry
            Cmd += "$nameRegCertThumbPrint = \"THUMBPRINT_CERT\";"; //registry
            Cmd += "$isThumbprintBefore = Get-ItemProperty Registry::HKEY_CURRENT_USER$pathRegCertThumbPrint -Name $nameRegCertThumbPrint 2>$null;"; //regisgry read
            Cmd += "if ($isThumbprintBefore)";
            Cmd += "{";
            Cmd += "$ThumbprintBefore = $isThumbprintBefore.$nameRegCertThumbPrint;";
            Cmd += "$AddProcess = $false;";
            Cmd += "Write-Host \"\";";
            Cmd += "Write-Host -Object \"Old Certificate Thumbprint is:\n$ThumbprintBefore\n\";";
            // Each store is probed with Test-Path first, so a certificate already absent from one
            // store does not make Remove-Item raise an error.
            Cmd += "if (Test-Path \"cert:\\LocalMachine\\My\\$ThumbprintBefore\")";
            Cmd += "{";
            Cmd += "remove-item cert:\\LocalMachine\\My\\$ThumbprintBefore -Force;";
            Cmd += "Write-Host \"Deleted Old LocalMachin\\My Certiface!\";";
            Cmd += "}";
            Cmd += "if (Test-Path \"cert:\\LocalMachine\\Root\\$ThumbprintBefore\")";
            Cmd += "{";
            Cmd += "remove-item cert:\\LocalMachine\\Root\\$ThumbprintBefore -Force;";
            Cmd += "Write-Host \"Deleted Old LocalMachin\\Root Certiface!\";";
            Cmd += "}";
            Cmd += "if (Test-Path \"cert:\\CurrentUser\\Root\\$ThumbprintBefore\")";
            Cmd += "{";
            Cmd += "remove-item cert:\\CurrentUser\\Root\\$ThumbprintBefore -Force;";
            Cmd += "Write-Host \"Deleted Old CurrentUser\\Root Certiface!\";";
            Cmd += "}";
            Cmd += "if (Test-Path \"cert:\\CurrentUser\\My\\$ThumbprintBefore\")";
            Cmd += "{";
            Cmd += "remove-item cert:\\CurrentUser\\My\\$ThumbprintBefore -Force;";
            Cmd += "Write-Host \"Deleted Old CurrentUser\\My Certiface!\";";
            Cmd += "}";
            // Deleting the value lets writeCertReg later record the new thumbprint with
            // New-ItemProperty.
            Cmd += "Remove-ItemProperty -Path HKCU:$pathRegCertThumbPrint -Name $nameRegCertThumbPrint";
            Cmd += "}";
            Cmd += "else";
            Cmd += "{";
            Cmd += "$AddProcess = $true;";
            Cmd += "}";
            Cmd += "Write-Host \"\";";

            return Cmd;
        }

        private static string registrateCert()
        {
            string Cmd = "";



            Cmd += "$httpsName = \"localhost-dranozo\";";
            Cmd += "$httpsIP = \"127.0.0.1\";";

            //log
            Cmd += "Write-Host -Object \"[HTTPS Registration]\nName: ${httpsName}\";";

            Cmd += "$CertName = \"c:\\dranozo\\localhost-dranozo.pfx\";";
            // These are the standard OIDs for extended key usage with server authentication and
            // for the subject alternative name, which lists both the DNS name and the loopback IP
            // so either host form matches.
            Cmd += "$ServerAuth = \"2.5.29.37={text}1.3.6.1.5.5.7.3.1\";";
            Cmd += "$SAN = \"2.5.29.17={text}DNS=$httpsName&IPAddress=$httpsIP\";";
            Cmd += "$TextExtensionCentent = \"$ServerAuth\",\"$SAN\";";
            Cmd += "$SubjectContent = \"CN=$httpsName\";";
            // The Where-Object filter keeps objects whose subject matches the name, so .Thumbprint
            // yields the new certificate's thumbprint for writeCertReg and addSslCert.
            Cmd += "$Thumbprint = (New-SelfSignedCertificate -subject $SubjectContent -NotAfter (Get-Date).AddYears(10) -TextExtension @($TextExtensionCentent) -KeyUsage DigitalSignature,KeyEncipherment -CertStoreLocation \"cert:\\LocalMachine\\My\" | Where-Object {$_.Subject -match $httpsName}).Thumbprint;";
            Cmd += "Write-Host -Object \"New Certificate Thumbprint is: \n$Thumbprint\";";

            // Placed right after $Thumbprint is assigned because the registry write reads that
            // variable.
            Cmd += writeCertReg();

            Cmd += "$mypwd = ConvertTo-SecureString -String \"PFX_PASSWORD_PLACEHOLDER\" -Force -AsPlainText;";
            // The PFX is written under c:\dranozo, so isDranozo must have created that directory
            // earlier in the script.
            Cmd += "Get-ChildItem -Path \"cert:\\LocalMachine\\my\\$Thumbprint\" | Export-PfxCertificate -FilePath $CertName -Password $mypwd;";

            Cmd += "Write-Host \"\";";
            // Importing into LocalMachine\Root makes the self-signed certificate trusted
            // machine-wide; the second import puts a copy from the same PFX into CurrentUser\My.
            Cmd += "$PSParentPath = (Get-ChildItem -Path $CertName | Import-PfxCertificate -CertStoreLocation \"Cert:\\LocalMachine\\Root\" -Password $mypwd).PSParentPath;";
            Cmd += "Write-Host -Object \"Added: $PSParentPath\";";
            Cmd += "$PSParentPath = (Get-ChildItem -Path $CertName | Import-PfxCertificate -CertStoreLocation \"Cert:\\CurrentUser\\My\" -Password $mypwd).PSParentPath;";
            Cmd += "Write-Host -Object \"Added: $PSParentPath\";";
            // The PFX is only a transfer file and is deleted once both imports are done.
            Cmd += "Remove-item $CertName;";


            return Cmd;
        }

        /// <summary>
        /// Returns a fragment that unbinds and then rebinds the port to $Thumbprint, so rerunning
        /// on an already bound port does not hit a duplicate binding; registrateCert must come
        /// earlier in the same script.
        /// </summary>
        private static string addSslCert(string port)
        {
            string Cmd = "";

            // removeSslCert also assigns $httpsPort, which the netsh add line below reads.
            Cmd += removeSslCert(port);


            //add SSL Certification
            Cmd += "$Guid = [Guid]::NewGuid().Guid;";
            Cmd += "Write-Host -Object \"Port no.$httpsPort about SSL Certificate is trying to Add\";";
            Cmd += "netsh http add sslcert \"ipport=0.0.0.0:$httpsPort\" \"certhash=$Thumbprint\" \"appid={$Guid}\";";

            return Cmd;
        }

        private static string removeSslCert(string port)
        {
            string Cmd = "";
            // Keeps only digits before the text is placed inside a quoted PowerShell string; for
            // example " 64a43" becomes "6443" and null becomes an empty port.
            string safePort = new string((port ?? "").Where(char.IsDigit).ToArray());

            //remove SSL Certification
            Cmd += "$httpsPort = \"" + safePort + "\";";
            Cmd += "Write-Host -Object \"Port no.$httpsPort about SSL Certificate is trying to Remove\";";
            // netsh is an external command, so a failed delete on a port with no binding prints an
            // error while the script carries on.
            Cmd += "netsh http del sslcert \"ipport=0.0.0.0:$httpsPort\";";

            return Cmd;
        }

        private static string startLog()
        {
            string Cmd = "";

            // Appends the whole run's output to a log beside the executable;
            // Application.StartupPath is resolved in this process before the script is launched.
            Cmd += "Start-Transcript -path \"" + Application.StartupPath + "\\JTHttpsCertification_log.txt\" -Append;";

            return Cmd;
        }

        private static string stopLog()
        {
            string Cmd = "";

            Cmd += "Stop-Transcript;";

            return Cmd;
        }

        private void button1_Click(object sender, EventArgs e)
        {

            // The old certificate and its registry value are removed before registrateCert writes
            // new ones, and both bindings follow registrateCert because they read $Thumbprint; the
            // trailing pause keeps the elevated window open.
            excutePowershell(startLog() + isDranozo() + deleteCertReg() + registrateCert() + addSslCert(textBox_daemon_port.Text) + addSslCert(textBox_cat_port.Text) + stopLog() + "pause;");
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Performs the same cleanup as registration but only unbinds the two ports and creates
            // nothing.
            excutePowershell(startLog() + isDranozo() + deleteCertReg() + removeSslCert(textBox_daemon_port.Text) + removeSslCert(textBox_cat_port.Text) + stopLog() + "pause;");
        }

        public void GetRegValue()
        {

        }

        public void SaveRegValue()
        {

        }
    }
}
