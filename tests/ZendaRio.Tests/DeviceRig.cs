/*
 * Each device gets a socat pair whose ".dev" end is handed to a python3 script. Every process's
 * standard output lines are gathered into Output for Saw to search. Dispose stops the processes in
 * reverse order of start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ZendaRio.Tests
{
    // Links COM1, COM2 and COM3 in a folder to socat pty pairs and runs the stand-in devices
    // of stubs/devices on the other ends, with that folder as their working folder.
    public sealed class DeviceRig : IDisposable
    {
        /// <summary>
        /// CallerFilePath fills in this source file's compile-time path, so Root is two folders
        /// above its directory, where stubs/devices lives.
        /// </summary>
        public static readonly string Root = FindRoot();
        public readonly string Folder;
        public readonly List<string> Output = new List<string>();
        readonly List<Process> procs = new List<Process>();

        public DeviceRig(string folder, string remoteScript = null)
        {
            Folder = folder;
            Start("counter_card.py", "COM1");
            Start("power_unit.py", "COM2");
            // The COM3 script gets a job file argument, which is bulk_job.txt unless the caller
            // names another.
            Start("remote_instrument.py", "COM3", remoteScript ?? Path.Combine(Root, "stubs/devices/bulk_job.txt"));
        }

        void Start(string device, string port, string arg = "")
        {
            string link = Path.Combine(Folder, port), peer = link + ".dev";
            procs.Add(Run("socat", "pty,link=" + link + ",raw,echo=0 pty,link=" + peer + ",raw,echo=0"));
            // Polls up to 100 times at 50 ms, about five seconds, for both links. If they never
            // appear, the script is started anyway.
            for (int i = 0; i < 100 && !(File.Exists(link) && File.Exists(peer)); i++)
                Thread.Sleep(50);
            procs.Add(Run("python3", "-u " + Path.Combine(Root, "stubs/devices", device) + " " + peer + " " + arg));
        }

        Process Run(string file, string args)
        {
            var p = new Process();
            p.StartInfo = new ProcessStartInfo(file, args)
            {
                UseShellExecute = false,
                WorkingDirectory = Folder,
                RedirectStandardOutput = true
            };
            // Output arrives on other threads, one stream per process, hence the lock; a null Data
            // marks the end of a stream.
            p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Output) Output.Add(e.Data); };
            p.Start();
            p.BeginOutputReadLine();
            return p;
        }

        public bool Saw(string line)
        {
            lock (Output) return Output.Contains(line);
        }

        static string FindRoot([CallerFilePath] string source = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../.."));
        }

        public void Dispose()
        {
            // Reversed so that each device script is stopped before the socat that serves its pty.
            procs.Reverse();
            foreach (var p in procs)
            {
                if (!p.HasExited) p.Kill();
                p.WaitForExit();
            }
        }
    }
}
