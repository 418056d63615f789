using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AppPaths;
using Crypto;
using Cryptography;
using Xunit;
using V2 = ClientDLL.Buss.V2.ServiceClient;

namespace FileVerification.Tests.ClientDll
{
    public class ClientDllTests
    {
        [Fact]
        public void LicenceCheckRefusesWithServerRefusal()
        {
            // Port 0 lets the system pick a free port; the listener is stopped so the script can
            // bind it.
            int port = FreePort();
            string script = Path.Combine(RepoRoot(), "stubs", "LicenceServer", "licence_server.py");
            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + script + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process server = Process.Start(start))
            {
                try
                {
                    // The script's first output line shows it is listening; reading it before any
                    // request keeps the login from reaching a closed port.
                    server.StandardOutput.ReadLine();
                    // Points the client at the local script instead of the configured server.
                    FilePaths.ServerUrl = "http://127.0.0.1:" + port + "/";

                    var login = V2.Login("user", "pwd", false, "", false, null);
                    Assert.False(login.success);

                    var check = V2.VerifyAuthority("code");
                    Assert.False(check.success);
                }
                finally
                {
                    // Reset in finally so later tests never reach the server killed here.
                    FilePaths.ServerUrl = null;
                    server.Kill();
                }
            }
        }

        [Fact]
        public void CryptoHelpersRoundTrip()
        {
            const string text = "{\"user\":\"abc\",\"flag\":true}";
            string hex = DesHelper.EncryptToHex(text, "12345678");
            // The hex is upper case only.
            Assert.Matches("^[0-9A-F]+$", hex);
            Assert.Equal(text, DesHelper.DecryptFromHex(hex, "12345678"));
            // EncryptForUrl takes no key, and DecryptHex reads it back without one either.
            Assert.Equal(text, DesHelper.DecryptHex(DesHelper.EncryptForUrl(text)));

            const string chinese = "授权信息 licence";
            // Encrypt must change the text, so an identity pair would fail here.
            Assert.NotEqual(chinese, chinese.Encrypt());
            Assert.Equal(chinese, chinese.Encrypt().Decrypt());
            Assert.Equal(chinese, chinese.EncryptWithKey("abcdefgh").DecryptWithKey("abcdefgh"));
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string RepoRoot()
        {
            // Walks up from the test output folder to the first folder holding
            // stubs/LicenceServer.
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "LicenceServer")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
