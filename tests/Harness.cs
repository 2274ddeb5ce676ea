using System;
using System.CodeDom.Compiler;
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
    [CollectionDefinition("Installer")]
    public class InstallerCollection : ICollectionFixture<StubServer>
    {
    }

    /// <summary>The stub server from stubs/, on the address in this project's App.config, serving a copy of stubs/data.</summary>
    public sealed class StubServer : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "installer-stub-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        public StubServer()
        {
            Reset();
            server = Process.Start(new ProcessStartInfo("dotnet",
                "\"" + Root + "/stubs/Server/bin/Debug/net10.0/StubServer.dll\" --urls http://127.0.0.1:5091 " +
                "--Logging:LogLevel:Default Warning \"" + DataDir + "\"") { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 5091)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(200);
                }
            }
            throw new InvalidOperationException("The stub server did not start.");
        }

        /// <summary>Serves the default data again.</summary>
        public void Reset()
        {
            if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
            foreach (string file in Directory.EnumerateFiles(Root + "/stubs/data", "*", SearchOption.AllDirectories))
            {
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
            JToken component = components.First(c => (string)c["name"] == name);
            component["version"] = version;
            if (fileName != null) component["fileName"] = fileName;
            File.WriteAllText(path, components.ToString());
        }

        public string FilePath(string relative)
        {
            return Path.Combine(DataDir, "files", relative);
        }

        public void Dispose()
        {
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
            Environment.CurrentDirectory = run;
            string bin = StubServer.Root + "/stubs/bin";
            string path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(bin)) Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            Environment.SetEnvironmentVariable("CMD_EXE_LOG", Path.Combine(run, "cmd.log"));
            return run + "/";
        }

        public static void SignIn(string run)
        {
            File.WriteAllText(run + SyncConfigurations + "UserResponse.json", "[{\"UserId\":101}]");
        }

        public static string[] CommandLines(string run)
        {
            return File.Exists(run + "cmd.log") ? File.ReadAllLines(run + "cmd.log") : new string[0];
        }

        /// <summary>Builds a managed .dll or .exe with the given FileVersion; an exe runs mainBody.</summary>
        public static void Compile(string path, string fileVersion, string mainBody = "", int padding = 0)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var parameters = new CompilerParameters { GenerateExecutable = path.EndsWith(".exe"), OutputAssembly = path };
            string source = "[assembly: System.Reflection.AssemblyFileVersion(\"" + fileVersion + "\")]\n" +
                            "class Payload { static string pad = \"" + new string('x', padding) + "\";\n" +
                            "static void Main(string[] args) { " + mainBody + " } }";
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>()));
        }
    }

    /// <summary>Runs a form as Program does (Application.Run on an STA thread) and answers the dialogs that it opens.</summary>
    public static class Ui
    {
        /// <param name="onDialog">Called on the UI thread each time another form becomes visible.</param>
        /// <param name="done">Called on the UI thread every 100 ms; the main form is closed once it holds.</param>
        /// <returns>The main form's controls by name, to read what it showed last.</returns>
        public static Dictionary<string, Control> Run(Func<Form> create, Action<Form> onDialog, Func<Form, bool> done, int seconds = 90)
        {
            var controls = new Dictionary<string, Control>();
            Exception error = null;
            bool timedOut = false;
            var thread = new Thread(() =>
            {
                try
                {
                    Form main = create();
                    Collect(main, controls);
                    var seen = new HashSet<Form>();
                    DateTime deadline = DateTime.Now.AddSeconds(seconds);
                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (sender, e) =>
                    {
                        try
                        {
                            List<Form> visible = Application.OpenForms.Cast<Form>().Where(f => f != main && f.Visible).ToList();
                            seen.RemoveWhere(f => !visible.Contains(f));
                            foreach (Form dialog in visible.Where(f => seen.Add(f)))
                                onDialog(dialog);
                            if (DateTime.Now > deadline)
                            {
                                timedOut = true;
                                foreach (Form dialog in visible) dialog.Close();
                            }
                            if (timedOut || done(main))
                            {
                                timer.Stop();
                                main.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            error = error ?? ex;
                            timedOut = true;
                        }
                    };
                    timer.Start();
                    Application.Run(main);
                    timer.Stop();
                }
                catch (Exception ex)
                {
                    error = error ?? ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) throw new Exception("UI step failed", error);
            Assert.False(timedOut, "The form did not reach the expected state in time.");
            return controls;
        }

        private static void Collect(Control parent, Dictionary<string, Control> controls)
        {
            foreach (Control control in parent.Controls)
            {
                controls[control.Name] = control;
                Collect(control, controls);
            }
        }

        /// <summary>The text of a MessageBox, or null for another form.</summary>
        public static string MessageText(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? null : (string)text.GetValue(form);
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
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
            Click(login, "buttonLogin");
        }
    }
}
