/*
 * Runs a second copy of the host as a child dotnet process with its own data folder, whose save
 * marks the tutorial as passed. All of its commands are written to standard input at once, and its
 * standard output is gathered line by line. FreePort picks a loopback port to pass to it. Output
 * waits for the process to exit and then returns the text; Dispose kills the process if it is
 * still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>
    /// A second copy of the program, as a second player starts it: its commands piped in, what it
    /// prints gathered.
    /// </summary>
    public sealed class SecondProgram : IDisposable
    {
        /// <summary>
        /// _output is appended on the output event's thread and read in Output, both under a lock
        /// on itself.
        /// </summary>
        private readonly Process _process;
        private readonly StringBuilder _output = new StringBuilder();

        public static int FreePort()
        {
            // Port 0 lets the OS pick a free port, and the listener is stopped so the child
            // process can bind to that port.
            TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
            lListener.Start();
            int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
            lListener.Stop();
            return lPort;
        }

        /// <summary>Starts the program with the tutorial passed, on pPort at pSpeed, and types pCommands.</summary>
        public SecondProgram(int pPort, float pSpeed, params string[] pCommands)
        {
            string lData = World.NewDataFolder();
            // The same one-key save that World.StartAtMainMenu writes, so this copy starts past
            // the tutorial.
            File.WriteAllText(Path.Combine(lData, "save.json"), "{\"passedTuto\": true}");
            ProcessStartInfo lStart = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            // The speed is formatted with the invariant culture, so 1.5 is passed as "1.5" and not
            // "1,5" under a comma culture.
            foreach (string lArg in new[] { "Titan.Host.dll", "--data", lData, "--port", pPort.ToString(), "--speed", pSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture) })
                lStart.ArgumentList.Add(lArg);
            _process = Process.Start(lStart);
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.AppendLine(e.Data); };
            _process.BeginOutputReadLine();
            // Every command ends with a newline, and closing the input then lets the program read
            // end-of-input after the last one.
            _process.StandardInput.Write(string.Join("\n", pCommands) + "\n");
            _process.StandardInput.Close();
        }

        public void Dispose()
        {
            if (!_process.HasExited) _process.Kill();
            _process.Dispose();
        }

        /// <summary>Everything it printed, once it has quit.</summary>
        public string Output()
        {
            // The bounded wait fails the test after 120 s. The parameterless wait that follows
            // also waits for the asynchronous output handlers to finish.
            Assert.True(_process.WaitForExit(120000), "the second program did not quit");
            _process.WaitForExit();
            lock (_output) return _output.ToString();
        }
    }
}
