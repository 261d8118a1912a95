/*
 * Runs the whole program in-process on scripted input and captures everything it prints. The
 * static constructor starts the licence server script and waits until it has written its port. It
 * then points WATERMARK_LICENSE_URL at that port and puts an xdg-open script first in PATH, which
 * appends each opened target to a file. Tests run one at a time because Console input and output
 * are redirected for the whole process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Watermark.Tests
{
    // Starts the program through its own Main on the Cocoa stand-in, as stubs/start does: behind
    // the licence server stand-in, with an opener that notes what it opens. Returns all it printed.
    public static class Host
    {
        public static readonly string Root = FindRoot(AppContext.BaseDirectory);
        static readonly string work = Directory.CreateTempSubdirectory("watermark-tests").FullName;
        static readonly string opened = Path.Combine(work, "opened");
        static Process licence;
        static readonly System.Text.StringBuilder licenceLog = new System.Text.StringBuilder();

        /// <summary>
        /// Walks up from the build output until it reaches the folder that holds
        /// stubs/licence-server.py.
        /// </summary>
        static string FindRoot(string dir) =>
            File.Exists(Path.Combine(dir, "stubs", "licence-server.py")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));

        static Host()
        {
            string portFile = Path.Combine(work, "port");
            licence = Process.Start(new ProcessStartInfo("python3") { ArgumentList = { Path.Combine(Root, "stubs", "licence-server.py"), portFile }, RedirectStandardOutput = true });
            licence.OutputDataReceived += (s, e) => { lock (licenceLog) licenceLog.AppendLine(e.Data); };
            licence.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => licence.Kill();
            // Polls every 50 ms, because the server creates the port file before it has written
            // the port into it.
            while (!File.Exists(portFile) || new FileInfo(portFile).Length == 0)
                Thread.Sleep(50);
            Environment.SetEnvironmentVariable("WATERMARK_LICENSE_URL", "http://127.0.0.1:" + File.ReadAllText(portFile) + "/license/check123.php");
            File.WriteAllText(Path.Combine(work, "xdg-open"), "#!/bin/sh\necho \"open: $1\" >> " + opened + "\n");
            File.SetUnixFileMode(Path.Combine(work, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            Environment.SetEnvironmentVariable("PATH", work + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        // What the opener was asked to open since the last call.
        public static string Opened()
        {
            // Waits briefly, so lines the opener script has just appended are present before the
            // file is read.
            Thread.Sleep(300);
            string text = File.Exists(opened) ? File.ReadAllText(opened) : "";
            // Deleted so that the next call reports only new openings.
            File.Delete(opened);
            return text;
        }

        // The licence server stand-in's log of the requests it refused since the last call.
        public static string LicenceLog()
        {
            // Output arrives on another thread, so this pause lets recent lines land in the log.
            Thread.Sleep(100);
            lock (licenceLog)
            {
                string text = licenceLog.ToString();
                licenceLog.Clear();
                return text;
            }
        }

        public static string Run(params string[] lines)
        {
            var output = new StringWriter();
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            // Each argument becomes one line of input that the program reads as a user action.
            Console.SetIn(new StringReader(string.Join("\n", lines)));
            Console.SetOut(output);
            try
            {
                // Main runs synchronously on the test thread and returns once the input is used
                // up; the finally block restores the console even if it throws.
                typeof(ViewController).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        public static string TempDir() => Directory.CreateTempSubdirectory("watermark").FullName;
    }
}
