/*
 * Test fixtures for driving the installer against the stub server. StubServer starts the stub
 * process once for the "Installer" collection on port 5091, serving a temporary copy of stubs/data
 * that tests reset and edit between runs. Drive makes a fresh working folder through a bash
 * script, makes it the current folder, puts stubs/bin first on PATH and reads back the logged
 * command lines. Ui runs a form on one shared STA thread while the test thread polls it every 100
 * ms, answers each dialog as it appears and closes the main form once a done check holds. Prepare
 * must run before the form is created, because it changes the current folder and PATH for the
 * whole process.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using Newtonsoft.Json.Linq;
using Xunit;

namespace galvaRio.Tests
{
    /// <summary>
    /// With ICollectionFixture, xUnit makes one StubServer for every test class marked
    /// [Collection("Installer")] and disposes it after them, and the tests of that collection do
    /// not run in parallel.
    /// </summary>
    [CollectionDefinition("Installer")]
    public class InstallerCollection : ICollectionFixture<StubServer>
    {
    }

    /// <summary>The stub server from stubs/, on the address in this project's App.config, serving a copy of stubs/data.</summary>
    public sealed class StubServer : IDisposable
    {
        public static readonly string Root = FindRoot();
        /// <summary>
        /// A GUID per fixture keeps each run's data apart. The stub reads components.json and
        /// users.json again on each request, so Reset and Publish take effect without a restart.
        /// </summary>
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "installer-stub-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        public StubServer()
        {
            Reset();
            // If another process already answers on the port, the tests would reach it instead of
            // this data, so the fixture refuses to start.
            if (Listening()) throw new InvalidOperationException("Port 5091 is taken: stop the server that holds it.");
            // The stub takes each "--" argument together with the value after it as a host
            // setting, and the last plain argument as its data folder.
            server = Process.Start(new ProcessStartInfo("dotnet",
                "\"" + Root + "/stubs/Server/bin/Debug/net10.0/StubServer.dll\" --urls http://127.0.0.1:5091 " +
                "--Logging:LogLevel:Default Warning \"" + DataDir + "\"") { UseShellExecute = false });
            // Waits at most 100 × 200 ms = 20 s and raises no error if the port never opens; the
            // tests then fail on their first request.
            for (int i = 0; i < 100 && !Listening(); i++) Thread.Sleep(200);
        }

        private static bool Listening()
        {
            try
            {
                using (new TcpClient("127.0.0.1", 5091)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>Serves the default data again.</summary>
        public void Reset()
        {
            // The whole copy is deleted first, so files that a test added (a compiled exe,
            // evil.zip) or folders it renamed do not carry over to the next test.
            if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
            foreach (string file in Directory.EnumerateFiles(Root + "/stubs/data", "*", SearchOption.AllDirectories))
            {
                // The path relative to stubs/data is kept: for a root of /r, the file
                // /r/stubs/data/files/a.zip goes to DataDir + "/files/a.zip". Only files are
                // copied, so empty folders are not.
                string target = DataDir + file.Substring((Root + "/stubs/data").Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        /// <summary>Changes one published component.</summary>
        public void Publish(string name, string version, string fileName = null)
        {
            string path = Path.Combine(DataDir, "components.json");
            JArray components = JArray.Parse(File.ReadAllText(path));
            // First throws InvalidOperationException when no component has the name. When several
            // entries share a name, only the first one changes.
            JToken component = components.First(c => (string)c["name"] == name);
            component["version"] = version;
            // A null fileName keeps the published file; the version is always replaced, and an
            // empty string is allowed.
            if (fileName != null) component["fileName"] = fileName;
            File.WriteAllText(path, components.ToString());
        }

        public string FilePath(string relative)
        {
            // The stub's /files/{fileName} route reads from this folder, and a folder X here is
            // served, zipped, as X.zip.
            return Path.Combine(DataDir, "files", relative);
        }

        public void Dispose()
        {
            // Kill throws if the process has already exited, and that case is ignored; the wait is
            // capped at 5 s before the data copy is removed.
            try { server.Kill(); } catch { }
            server.WaitForExit(5000);
            Directory.Delete(DataDir, true);
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }

    /// <summary>A working folder prepared by stubs/prepare-drive.sh, made the current folder, with cmd.exe stand-in on PATH.</summary>
    public static class Drive
    {
        /// <summary>
        /// Relative to the run folder that Prepare returns, which ends in "/" so these constants
        /// can be appended.
        /// </summary>
        public const string Plugins = "C/ProgramData/Autodesk/ApplicationPlugins/";
        public const string SyncConfigurations = "C/ProgramData/IFBIMDeskSync/SyncConfigurations/";

        public static string Prepare()
        {
            string run = Path.Combine(Path.GetTempPath(), "installer-run-" + Guid.NewGuid().ToString("N"));
            using (Process prepare = Process.Start(new ProcessStartInfo("bash",
                "\"" + StubServer.Root + "/stubs/prepare-drive.sh\" \"" + run + "\"") { UseShellExecute = false }))
            {
                prepare.WaitForExit();
            }
            // Changing the current folder is process-wide, so relative paths now resolve inside
            // this run folder until the next Prepare.
            Environment.CurrentDirectory = run;
            string bin = StubServer.Root + "/stubs/bin";
            string path = Environment.GetEnvironmentVariable("PATH");
            // The StartsWith check adds stubs/bin only once, however many tests call Prepare; ':'
            // is the Unix PATH separator.
            if (!path.StartsWith(bin)) Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            // CommandLines reads this same file, cmd.log in the run folder.
            Environment.SetEnvironmentVariable("CMD_EXE_LOG", Path.Combine(run, "cmd.log"));
            return run + "/";
        }

        public static void SignIn(string run)
        {
            // Writes a one-element array of user rows, the shape the stub's login reply has.
            File.WriteAllText(run + SyncConfigurations + "UserResponse.json", "[{\"UserId\":101}]");
        }

        public static string[] CommandLines(string run)
        {
            // Gives an empty array when no command has been logged yet.
            return File.Exists(run + "cmd.log") ? File.ReadAllLines(run + "cmd.log") : new string[0];
        }

        /// <summary>Builds a managed .dll or .exe with the given FileVersion; an exe runs mainBody.</summary>
        public static void Compile(string path, string fileVersion, string mainBody = "", int padding = 0)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var parameters = new CompilerParameters { GenerateExecutable = path.EndsWith(".exe"), OutputAssembly = path };
            // The fileVersion and mainBody are pasted into the source unescaped, so any quotes in
            // them must already be C# syntax. The padding field adds that many 'x' characters to
            // make the file bigger.
            string source = "[assembly: System.Reflection.AssemblyFileVersion(\"" + fileVersion + "\")]\n" +
                            "class Payload { static string pad = \"" + new string('x', padding) + "\";\n" +
                            "static void Main(string[] args) { " + mainBody + " } }";
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            // On failure, the assertion message lists every compiler error.
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>()));
        }
    }

    /// <summary>Runs a form as Program does (Application.Run on the STA thread) and answers the dialogs that it opens.</summary>
    public static class Ui
    {
        // One UI thread for all the tests: Mono's WindowsFormsSynchronizationContext posts every await's
        // continuation to a control of the first thread that made one.
        private static readonly BlockingCollection<Action> Work = StartUiThread();

        /// <summary>
        /// A background thread, so it never keeps the test process alive. It runs queued actions
        /// one at a time, so Application.Run of one test blocks the next until the form closes.
        /// </summary>
        private static BlockingCollection<Action> StartUiThread()
        {
            var work = new BlockingCollection<Action>();
            var thread = new Thread(() => { foreach (Action run in work.GetConsumingEnumerable()) run(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return work;
        }

        /// <param name="onDialog">Called on the UI thread each time another form becomes visible.</param>
        /// <param name="done">Called on the UI thread every 100 ms while no dialog is open; the main form is closed once it holds.</param>
        /// <returns>The main form's controls by name, to read what it showed last.</returns>
        public static Dictionary<string, Control> Run(Func<Form> create, Action<Form> onDialog, Func<Form, bool> done, int seconds = 60)
        {
            var controls = new Dictionary<string, Control>();
            Exception error = null;
            Form main = null;
            var finished = new ManualResetEventSlim();
            // Runs on the UI thread: creates the form, gathers its controls, then stays in
            // Application.Run until the form closes.
            Work.Add(() =>
            {
                try
                {
                    main = create();
                    // Controls are gathered before the form runs, so the dictionary stays usable
                    // after closing, but controls added later are not in it.
                    Collect(main, controls);
                    Application.Run(main);
                }
                catch (Exception ex)
                {
                    // Only the first exception is kept; after the loop it is rethrown as the inner
                    // exception.
                    error = error ?? ex;
                }
                finally
                {
                    finished.Set();
                }
            });

            // The steps are posted from this thread, so that a step that opens a modal dialog leaves the
            // UI thread free to run the step that answers it.
            Action<Action> post = step => main.BeginInvoke(new Action(() =>
            {
                // A failing step is recorded rather than thrown on the UI thread, and the next
                // poll treats it like a timeout.
                try { step(); }
                catch (Exception ex) { error = error ?? ex; }
            }));
            var shows = new Dictionary<Form, int>();     // times each dialog was shown; kept on the UI thread
            // The show count at which each dialog was last answered. A reused form that is shown
            // again gets a higher count (1, then 2 via VisibleChanged) and is answered again.
            var handled = new Dictionary<Form, int>();
            // 1 while a done check is queued. Interlocked.Exchange keeps it at one pending check,
            // and the queued step sets it back to 0.
            int checking = 0;
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            bool timedOut = false;
            while (!finished.Wait(100))
            {
                // A recorded error also sets timedOut, so the forms get closed and the loop ends;
                // the error is then thrown ahead of the timeout assertion.
                timedOut = DateTime.Now > deadline || error != null;
                // When the form never appeared, there is nothing to close, so polling stops at the
                // deadline.
                if (main == null && timedOut) break;
                // Invoke needs a window handle; until one exists, the poll just waits.
                if (main == null || !main.IsHandleCreated) continue;
                try
                {
                    // Invoke runs synchronously on the UI thread, so shows is only touched there.
                    // Each new form gets its VisibleChanged handler once, and starts at 1 if
                    // already visible, else 0.
                    var visible = (List<KeyValuePair<Form, int>>)main.Invoke(new Func<List<KeyValuePair<Form, int>>>(() =>
                    {
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != main && !shows.ContainsKey(f)))
                        {
                            shows[f] = f.Visible ? 1 : 0;
                            f.VisibleChanged += (sender, e) => { if (f.Visible) shows[f]++; };
                        }
                        return shows.Where(s => s.Key.Visible).ToList();
                    }));
                    foreach (KeyValuePair<Form, int> dialog in visible)
                    {
                        // Skips a dialog already answered for this showing, since it may still be
                        // visible at the next 100 ms poll.
                        if (handled.TryGetValue(dialog.Key, out int count) && count == dialog.Value) continue;
                        handled[dialog.Key] = dialog.Value;
                        post(() => onDialog(dialog.Key));
                    }
                    // On timeout or error, open dialogs are closed first, then the main form,
                    // which ends Application.Run and sets finished.
                    if (timedOut)
                        post(() => { foreach (var dialog in visible) dialog.Key.Close(); main.Close(); });
                    else if (visible.Count == 0 && Interlocked.Exchange(ref checking, 1) == 0)
                        post(() => { if (done(main)) main.Close(); checking = 0; });
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                    // the window closed meanwhile
                }
            }
            if (error != null) throw new Exception("UI step failed", error);
            Assert.False(timedOut, "The form did not reach the expected state in time.");
            // The controls hold whatever the form showed last before it closed.
            return controls;
        }

        private static void Collect(Control parent, Dictionary<string, Control> controls)
        {
            foreach (Control control in parent.Controls)
            {
                // Keyed by Name, so a later control with the same name replaces an earlier one;
                // children are added after their parent.
                controls[control.Name] = control;
                Collect(control, controls);
            }
        }

        /// <summary>The text of a MessageBox, or null for another form.</summary>
        public static string MessageText(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            // Reads the non-public instance field msgbox_text by reflection; forms without that
            // field, such as Login, give null.
            return text == null ? null : (string)text.GetValue(form);
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls at every depth. [0] throws when no match exists, and the
            // cast throws when the control has another type.
            return (T)form.Controls.Find(name, true)[0];
        }

        public static void Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
        }

        public static void SignInWith(Form login, string email, string password)
        {
            Find<TextBox>(login, "textBoxEmail").Text = email;
            Find<TextBox>(login, "textBoxPassword").Text = password;
            // The Login handler is async, so this returns at its first await, before the reply
            // arrives.
            Click(login, "buttonLogin");
        }
    }
}
