using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FixYourVowels.Tests
{
    /// <summary>
    /// The program reads conf\ and Experiments\ under Application.StartupPath, the folder of the
    /// process's exe, and under dotnet test that is the test host's folder. A test that opens the
    /// program's windows therefore runs again in a child process started from this exe, in the
    /// test output folder, where the build copied the program's data.
    /// </summary>
    internal static class Host
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// In the test process: runs the calling test in a child process, fails with its output
        /// when it fails, and returns true. In the child: returns false, so the test body runs.
        /// </summary>
        public static bool RunInChild(object test, [CallerMemberName] string method = null)
        {
            if (Environment.GetEnvironmentVariable("FYV_CHILD") == "1") return false;
            ProcessStartInfo info = new ProcessStartInfo("mono",
                "\"" + Path.Combine(Folder, "FixYourVowels.Tests.exe") + "\" " + test.GetType().FullName + " " + method);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.WorkingDirectory = Folder;
            info.EnvironmentVariables["FYV_CHILD"] = "1";
            // A test may change the program's settings files; they are put back after it.
            string[] conf = Directory.GetFiles(Path.Combine(Folder, "conf"));
            string[] shipped = Array.ConvertAll(conf, File.ReadAllText);
            using (Process process = Process.Start(info))
            try
            {
                var output = process.StandardOutput.ReadToEndAsync();
                // A message box the test did not expect waits for a click that never comes.
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    Assert.Fail("Timed out, a dialog left open?\n" + output.Result);
                }
                Assert.True(process.ExitCode == 0, output.Result);
            }
            finally
            {
                for (int i = 0; i < conf.Length; i++) File.WriteAllText(conf[i], shipped[i]);
            }
            return true;
        }

        /// <summary>
        /// The child: runs one test. It exits at once, as capture threads may still be waiting.
        /// </summary>
        public static void Main(string[] args)
        {
            try
            {
                Type type = typeof(Host).Assembly.GetType(args[0]);
                type.GetMethod(args[1]).Invoke(Activator.CreateInstance(type), null);
                Environment.Exit(0);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                Environment.Exit(1);
            }
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        /// <summary>
        /// Handles the window events for a while, as the running program does between clicks.
        /// </summary>
        public static void Pump(double seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 20, "Timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Holds a hold-to-record button down for the given time, as a user does.
        /// </summary>
        public static void Hold(object form, string handlerPrefix, double seconds)
        {
            Call(form, handlerPrefix + "_MouseDown", null, null);
            Pump(seconds);
            Call(form, handlerPrefix + "_MouseUp", null, null);
        }

        /// <summary>
        /// Runs the action and answers each modal window it opens (message boxes and dialogs):
        /// answer gets the window and closes it, or by default it is closed. Returns the captions.
        /// </summary>
        public static List<string> Answering(Action action, Action<Form> answer = null)
        {
            List<string> captions = new List<string>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Modal && f.Visible && !captions.Contains(f.Text + "#" + f.GetHashCode()))
                    {
                        captions.Add(f.Text + "#" + f.GetHashCode());
                        if (answer != null) answer(f);
                        else f.Close();
                        return;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
                Pump(0.5);
            }
            finally
            {
                timer.Stop();
            }
            return captions.ConvertAll(c => c.Substring(0, c.LastIndexOf('#')));
        }

        /// <summary>
        /// A user's folder and a speaker folder emptied for the test; the microphone plays file.
        /// </summary>
        public static string Speaker(string micFile)
        {
            string speaker = Path.Combine(Folder, "speaker");
            if (Directory.Exists(speaker)) Directory.Delete(speaker, true);
            Directory.CreateDirectory(speaker);
            if (Directory.Exists(Path.Combine(Folder, "Users"))) Directory.Delete(Path.Combine(Folder, "Users"), true);
            Environment.SetEnvironmentVariable("DIRECTSOUND_MIC_WAV", Path.Combine(Folder, "data", micFile));
            Environment.SetEnvironmentVariable("DIRECTSOUND_SPEAKER_DIR", speaker);
            return speaker;
        }
    }
}
