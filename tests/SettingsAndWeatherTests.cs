/*
 * Checks that settings lookup reads a key only from the named section and falls back to a default,
 * and that weather detection reports a local stub service's forecast, or "No Data" once that
 * service is gone. The constructor saves the ini file beside the assembly and Dispose writes it
 * back, so each test can overwrite it freely. The weather test starts the stub on a free loopback
 * port, waits for it to accept connections, points ServiceUrl at it, then reads one detection
 * callback.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ValteLio.Controls;
using ValteLio.Utility;
using Xunit;

namespace ValteLio.Tests
{
    //  Both read ValteLio.ini beside the program; each test writes its own and the shipped one is put back
    public class SettingsAndWeatherTests : IDisposable
    {
        /// <summary>
        /// Located beside the assembly that holds INIClass, where the settings code reads it.
        /// </summary>
        private readonly string _iniFile = Path.Combine(Path.GetDirectoryName(typeof(INIClass).Assembly.Location), "ValteLio.ini");
        private readonly string _shippedIni;

        public SettingsAndWeatherTests()
        {
            _shippedIni = File.ReadAllText(_iniFile);
        }

        public void Dispose()
        {
            File.WriteAllText(_iniFile, _shippedIni);
        }

        [Fact]
        public void ProductNameComesFromSystemInfoOrTheDefault()
        {
            // G752VS is only returned if the Weather section's key and the semicolon line are
            // skipped and the spaced key and value are trimmed.
            File.WriteAllText(_iniFile, "[Weather]\nProductName=Wrong\n[SystemInfo]\n; ProductName=Comment\n ProductName = G752VS \n");
            Assert.Equal("G752VS", new INIClass("SystemInfo", false).getKeyValue("ProductName", "G751"));

            // Without a ProductName key in the section, the supplied default G751 comes back.
            File.WriteAllText(_iniFile, "[SystemInfo]\nModel=G752\n");
            Assert.Equal("G751", new INIClass("SystemInfo", false).getKeyValue("ProductName", "G751"));
        }

        [Fact]
        public void WeatherComesFromTheServiceOrIsNoData()
        {
            int nPort = FreePort();
            // Climbs four folders from the build output to reach the stub script.
            string strServer = Path.Combine(Path.GetDirectoryName(_iniFile), "..", "..", "..", "..", "stubs", "weather", "weather_server.py");
            using (Process server = Process.Start(new ProcessStartInfo("python3", "\"" + strServer + "\" " + nPort) { UseShellExecute = false }))
            {
                try
                {
                    // The stub binds its port asynchronously, so detection waits until a
                    // connection succeeds.
                    WaitForListener(nPort);
                    File.WriteAllText(_iniFile, "[Weather]\nServiceUrl=http://127.0.0.1:" + nPort + "/forecastrss?w=2306179\n");
                    Conditions weather = DetectOnce();
                    Assert.Equal("Taipei", weather.City);
                    Assert.Equal("Mostly Cloudy", weather.Condition);
                }
                finally
                {
                    // In finally, so a failed assert still stops the stub.
                    server.Kill();
                    server.WaitForExit();
                }
            }

            // The ini still names the now-closed port, so detection must fall back to No Data.
            Assert.Equal("No Data", DetectOnce().Condition);
        }

        private static Conditions DetectOnce()
        {
            Conditions result = null;
            ManualResetEvent detected = new ManualResetEvent(false);
            WeatherDetectManager manager = new WeatherDetectManager(200, 60 * 1000);
            // The result is stored before Set, so it is in place when WaitOne returns.
            manager.WeatherDetectCallBackEvent += condition => { result = condition; detected.Set(); };
            Assert.True(detected.WaitOne(20 * 1000));
            return result;
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port; stopping the listener frees it for the stub.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return nPort;
        }

        private static void WaitForListener(int nPort)
        {
            // Up to 100 tries 100 ms apart, about ten seconds; on timeout it returns quietly and
            // the detection assert fails instead.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", nPort))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
