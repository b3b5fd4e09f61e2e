// Stand-in for the tour server: command line. Serves the data folder until Ctrl+C, SIGTERM or the
// end of a piped stdin.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace TourServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 5080;
            var dataDir = Path.Combine("stubs", "TourServer", "data");
            var fileDelay = 0;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                    port = int.Parse(args[++i], CultureInfo.InvariantCulture);
                else if (args[i] == "--data" && i + 1 < args.Length)
                    dataDir = args[++i];
                else if (args[i] == "--file-delay" && i + 1 < args.Length)
                    fileDelay = int.Parse(args[++i], CultureInfo.InvariantCulture);
                else
                {
                    Console.Error.WriteLine("usage: TourServer [--port 5080] [--data stubs/TourServer/data] [--file-delay ms]   (--port 0: any free port)");
                    return 2;
                }
            }

            using var server = Server.Start(dataDir, port);
            server.FileDelayMilliseconds = fileDelay;
            Console.WriteLine(server.BaseUri);
            Console.WriteLine($"ApiDomain {server.ApiUri}  AppDomain {server.BaseUri}  data {server.DataDir}");

            using var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c =>
            {
                c.Cancel = true;
                stop.Set();
            });
            if (Console.IsInputRedirected && !StdinIsNullDevice())
            {
                new Thread(() =>
                {
                    while (Console.In.ReadLine() != null)
                    {
                    }
                    stop.Set();
                }) { IsBackground = true }.Start();
            }
            stop.Wait();
            return 0;
        }

        /// <summary>
        /// A background job's stdin is /dev/null, which ends at once; that must not stop the server.
        /// </summary>
        private static bool StdinIsNullDevice()
        {
            try
            {
                return new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null";
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
