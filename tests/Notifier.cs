/*
 * Runs one shared notifier for every test in the "notifier" collection. The constructor copies the
 * sample data and starts the service program from stubs/bin. Start runs Form1 on its own STA
 * thread and logs each balloon, and Dispose kills the service and deletes every temporary folder.
 * Tests talk to it through Send, NextBalloon, Records and OnUi, and reach private members with
 * Field and Call. WaitFor is the polling loop under all of them, treating a default value or an
 * InvalidOperationException as not ready yet.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PRIDEVIO;
using Xunit;

namespace SiENotifier.Tests
{
    [CollectionDefinition("notifier")]
    public class NotifierCollection : ICollectionFixture<Notifier> { }

    /// <summary>
    /// The notifier as Program.Main starts it (with Program's mutex name), on a thread of its own, beside the service
    /// stand-in of stubs/ serving a copy of its sample data. The registry and the pipes live in
    /// temporary folders.
    /// </summary>
    public class Notifier : IDisposable
    {
        /// <summary>
        /// Root must stay above Data: static initializers run in text order and TempFolder builds
        /// on Root, so a null Root would make Path.Combine throw.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "sie-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Data = TempFolder();
        readonly Process service;
        Thread ui;
        Mutex mutex;
        public volatile Form1 Form;
        readonly List<string> balloons = new List<string>();

        /// <summary>
        /// The static constructor runs before any instance is built, so the registry and pipe
        /// folders are set before the service or a form starts.
        /// </summary>
        static Notifier()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", TempFolder());
            Environment.SetEnvironmentVariable("SIE_PIPE_DIR", TempFolder());
        }

        public Notifier()
        {
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until a folder holding stubs appears; TrimEnd('/')
            // keeps GetDirectoryName from returning the same folder for a path ending in a slash.
            while (!Directory.Exists(Path.Combine(stubs, "stubs")))
                stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
            stubs = Path.Combine(stubs, "stubs");
            foreach (string file in Directory.GetFiles(Path.Combine(stubs, "data"), "*.txt"))
                File.Copy(file, Path.Combine(Data, Path.GetFileName(file)));
            service = Process.Start(new ProcessStartInfo(Path.Combine(stubs, "bin", "eppservice"), "serve " + Data) { UseShellExecute = false });
            // The service counts as ready once GET:SYSTEMINFO gets a non-empty reply.
            WaitFor(() => new SieServiceCommunicator().GetReplyTo("GET:SYSTEMINFO") != "");
        }

        public static string TempFolder()
        {
            string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Writes an executable shell script.</summary>
        public static void WriteScript(string path, string body)
        {
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            // Waiting for chmod lets the script be run as soon as this returns.
            Process.Start("chmod", "+x " + path).WaitForExit();
        }

        public static void Main()
        {
            // Program.Main is private and static, so it is invoked by reflection with an empty
            // argument array.
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
        }

        /// <summary>Starts the notifier unless it runs, and records the balloons it shows.</summary>
        public Form1 Start()
        {
            // A living UI thread means the form still runs and is reused; after a close broadcast
            // ended it, a new form and mutex are made.
            if (ui != null && ui.IsAlive)
                return Form;
            if (mutex != null)
                mutex.Dispose();
            mutex = new Mutex(false, @"Local\SiENotifier.EE50E11E-A9C6-4039-AE26-1E9B24A372C9");
            // Form is reset so the wait below cannot accept the previous, ended form.
            Form = null;
            // A background thread does not keep the test process alive once the tests finish.
            ui = new Thread(() => Application.Run(Form = new Form1(mutex))) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Invoke needs the window handle, so nothing is sent to the form before the handle
            // exists.
            WaitFor(() => Form != null && Form.IsHandleCreated);
            NotifyIcon icon = Icon;
            // Raised on the form's thread; Mono paints the balloon's window only when that thread made it.
            OnUi(() => icon.BalloonTipShown += (s, e) =>
            {
                // The newest BalloonWindow counts as the one just shown; if none exists or another
                // thread made it, the entry gets an "(unpainted) " prefix and tests comparing
                // titles fail on it.
                Form window = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "BalloonWindow");
                lock (balloons) balloons.Add((window == null || window.InvokeRequired ? "(unpainted) " : "") + icon.BalloonTipTitle + "|" + icon.BalloonTipText);
            });
            Clear();
            return Form;
        }

        public bool Ended(int milliseconds)
        {
            return ui.Join(milliseconds);
        }

        public NotifyIcon Icon
        {
            get { return (NotifyIcon)Field(Form, "notifyIcon1"); }
        }

        /// <summary>Sends a notification as the service does; it is handled when this returns.</summary>
        public void Send(string message)
        {
            new SieServiceCommunicator().SendMessageToNotifier(message);
            // The empty Invoke returns only after the UI thread has handled the messages queued
            // ahead of it.
            OnUi(() => { });
        }

        public void Clear()
        {
            lock (balloons) balloons.Clear();
        }

        /// <summary>"title|text" of the next balloon shown.</summary>
        public string NextBalloon(int milliseconds = 15000)
        {
            return WaitFor(() =>
            {
                lock (balloons)
                {
                    // The list works as a queue: the oldest balloon is taken and removed, and null
                    // keeps WaitFor polling until one arrives or time runs out.
                    string next = balloons.FirstOrDefault();
                    if (next != null)
                        balloons.RemoveAt(0);
                    return next;
                }
            }, milliseconds);
        }

        public string[] Records()
        {
            string log = Path.Combine(Data, "records.log");
            // A missing log means nothing has been recorded yet, and an empty array is returned.
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        public void OnUi(Action action)
        {
            Form.Invoke(action);
        }

        public T OnUi<T>(Func<T> function)
        {
            return (T)Form.Invoke(function);
        }

        /// <summary>
        /// Looks up a non-public instance field on the object's runtime type; a name not found
        /// there gives null from GetField and then a NullReferenceException.
        /// </summary>
        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Invokes a non-public instance method looked up on the given type, which lets callers
        /// name the type that declares it.
        /// </summary>
        public static void Call(object owner, Type type, string name, params object[] arguments)
        {
            type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, arguments);
        }

        public static T WaitFor<T>(Func<T> probe, int milliseconds = 15000)
        {
            // Polls every 50 ms; a default result counts as not ready, so a probe whose real
            // answer is false, 0 or null never succeeds, and an InvalidOperationException, as
            // Invoke throws before a handle exists, is retried.
            for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < milliseconds; Thread.Sleep(50))
            {
                try
                {
                    T value = probe();
                    if (!EqualityComparer<T>.Default.Equals(value, default(T)))
                        return value;
                }
                catch (InvalidOperationException)
                {
                }
            }
            // After the limit, for example 15000 ms by default, the TimeoutException names the
            // time waited.
            throw new TimeoutException("nothing came in " + milliseconds + " ms");
        }

        public void Dispose()
        {
            // The service is killed, then Root, holding the data, registry and pipe folders, is
            // deleted with everything under it.
            service.Kill();
            Directory.Delete(Root, true);
        }
    }
}
