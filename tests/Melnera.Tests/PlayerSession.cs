using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace Melnera.Tests
{
    /// <summary>
    /// Drives the program as a user would: the stand-in server on the port BuildInfo names and the
    /// Player as separate processes, with a data folder and a server state of the test's own.
    /// </summary>
    public sealed class PlayerSession : IDisposable
    {
        public const int Port = 5080;
        private static readonly string s_Root = FindRoot();
        // The repository root: the project folder the Player loads Assets from.
        public static string RootPath
        {
            get { return s_Root; }
        }
        private readonly string[] m_ServerArgs;
        private Process m_Server;
        private readonly StringBuilder m_ServerOutput = new StringBuilder();
        public readonly string DataPath;
        public readonly string StatePath;
        // More options for the Player, e.g. --mic WAV.
        public string[] PlayerArgs = new string[0];
        // When the Player prints this line, the server is stopped (as if it went down).
        public string StopServerAt;
        // When the Player prints this line, the server is started again on the same state.
        public string StartServerAt;
        // What the last Player wrote on standard error: its logs and the exceptions it caught.
        public string PlayerErrors;

        public PlayerSession(string serverVersion = "1.0", params string[] serverArgs)
        {
            string folder = Path.Combine(Path.GetTempPath(), "melnera-session-" + Guid.NewGuid().ToString("N"));
            DataPath = Path.Combine(folder, "data");
            StatePath = Path.Combine(folder, "state.json");
            Directory.CreateDirectory(DataPath);
            m_ServerArgs = new[] { "--port", Port.ToString(), "--state", StatePath, "--version", serverVersion }.Concat(serverArgs).ToArray();
            StartServer();
        }

        private void StartServer()
        {
            m_Server = Start("Server", m_ServerArgs);
            ManualResetEventSlim listening = new ManualResetEventSlim();
            m_Server.OutputDataReceived += (sender, e) =>
            {
                lock (m_ServerOutput)
                {
                    m_ServerOutput.AppendLine(e.Data);
                }
                if (e.Data != null && e.Data.StartsWith("listening"))
                {
                    listening.Set();
                }
            };
            m_Server.BeginOutputReadLine();
            m_Server.BeginErrorReadLine();
            if (!listening.Wait(TimeSpan.FromSeconds(30)))
            {
                throw new Exception("the stand-in server did not start");
            }
        }

        public string ServerOutput
        {
            get
            {
                lock (m_ServerOutput)
                {
                    return m_ServerOutput.ToString();
                }
            }
        }

        /// <summary>
        /// Starts the Player on this session's data folder, types the commands one a line and
        /// returns all that it printed once it has ended.
        /// </summary>
        public string Play(params string[] commands)
        {
            Process player = Start("Player", new[] { "--data", DataPath }.Concat(PlayerArgs).ToArray());
            StringBuilder output = new StringBuilder();
            player.OutputDataReceived += (sender, e) =>
            {
                lock (output)
                {
                    output.AppendLine(e.Data);
                }
                if (e.Data != null && e.Data == StopServerAt)
                {
                    Dispose();
                }
                if (e.Data != null && e.Data == StartServerAt)
                {
                    StartServer();
                }
            };
            player.BeginOutputReadLine();
            StringBuilder errors = new StringBuilder();
            player.ErrorDataReceived += (sender, e) =>
            {
                lock (errors)
                {
                    errors.AppendLine(e.Data);
                }
            };
            player.BeginErrorReadLine();
            foreach (string command in commands.Concat(new[] { "quit" }))
            {
                player.StandardInput.WriteLine(command);
            }
            player.StandardInput.Flush();
            if (!player.WaitForExit(180000))
            {
                player.Kill(true);
            }
            player.WaitForExit();
            lock (errors)
            {
                PlayerErrors = errors.ToString();
            }
            lock (output)
            {
                return output.ToString();
            }
        }

        /// <summary>
        /// Logs a seed student in by SMS code: the first start agrees and asks for the code, the
        /// second types the code the server printed and goes on with the given commands.
        /// </summary>
        public string LogIn(string phone, params string[] then)
        {
            Play("until Splash 20", "click Splash/commBut", "until View/Login 40", "until Window/Agreement 5", "click Window/Agreement/btnAgree",
                "type View/Login/PhoneNumInput " + phone, "click View/Login/CheckBtn", "wait 1");
            string code = Regex.Match(ServerOutput, "SMS " + phone + @" (\d+)").Groups[1].Value;
            string[] login = { "until View/Login 40", "type View/Login/PhoneNumInput " + phone, "type View/Login/CheckCodeInput " + code, "wait 0.2", "click View/Login/LoginBtn" };
            return Play(login.Concat(then).ToArray());
        }

        /// <summary>
        /// A 16 kHz mono 16-bit WAV of the given samples, as the Player's --mic option takes it.
        /// </summary>
        public static string WriteWav(string path, short[] samples)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + samples.Length * 2);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(16000);
                writer.Write(32000);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(samples.Length * 2);
                foreach (short sample in samples)
                {
                    writer.Write(sample);
                }
            }
            return path;
        }

        private static Process Start(string project, params string[] args)
        {
            string dll = Directory.GetFiles(Path.Combine(s_Root, "stubs", project, "bin"), project + ".dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            ProcessStartInfo info = new ProcessStartInfo("dotnet") { WorkingDirectory = s_Root, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(dll);
            foreach (string arg in args)
            {
                info.ArgumentList.Add(arg);
            }
            return Process.Start(info);
        }

        /// <summary>
        /// The stand-in server's seed data, for a test to change and hand it with --seed.
        /// </summary>
        public static JsonObject ReadSeed()
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(s_Root, "stubs", "Server", "seed.json"))).AsObject();
        }

        private static string FindRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Melnera.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        public void Dispose()
        {
            if (!m_Server.HasExited)
            {
                m_Server.Kill(true);
                m_Server.WaitForExit();
            }
        }
    }
}
