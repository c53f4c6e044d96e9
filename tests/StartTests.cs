/*
 * Covers the add-in's start, sign-in, log-out, ribbon buttons, click logging and version update,
 * driving its forms and ribbon through Harness and checking the files, static state and server
 * records each step leaves. Panel builds the ribbon panel once and reuses it afterwards, recording
 * each button in Buttons.AllButtons. Tests that change static settings such as URLs or the latest
 * version restore them in finally blocks, because those values outlive a single test. Browser and
 * Waited let a test see that an outside process was started, by polling for the file it writes.
 */
using Autodesk.Revit.UI;
using RevitHost;
using StandIn;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using ZalraRel.Commands;
using ZalraRel.Commands.App.UI;
using Version = ZalraRel.Commands.Version;

public class StartTests
{
    /// <summary>
    /// The launcher's button text, which includes a line break;
    /// OpenInterface_ShowsThePanel_Back_LeavesTheLauncher identifies the launcher by this text.
    /// </summary>
    const string Launcher = "VELVEREN Cable Tray\r\nPlug-In";

    /// <summary>
    /// The add-in's panel as CreateInterface builds it (CreateI cannot run under Mono): the launcher,
    /// Log Out (enabled after sign-in) and Back, registered in Buttons.AllButtons.
    /// </summary>
    static RibbonPanel Panel()
    {
        UIApplication app = StandInHost.UIApplication;
        // Creates the tab only when it is missing, so repeated calls across tests reuse it.
        if (!StandInHost.GetRibbonTabs().Contains(PlugIn_Info.Tab_Name)) app.CreateRibbonTab(PlugIn_Info.Tab_Name);
        RibbonPanel panel = app.GetRibbonPanels(PlugIn_Info.Tab_Name).FirstOrDefault(p => p.Name == PlugIn_Info.Panel_Name);
        // An existing panel is returned unchanged, so the buttons are added only once.
        if (panel != null) return panel;
        panel = app.CreateRibbonPanel(PlugIn_Info.Tab_Name, PlugIn_Info.Panel_Name);
        // Each tuple is the button name (also the command class name under
        // ZalraRel.Commands.App.UI), its text, and whether it starts enabled, as "1" or "0".
        foreach (var b in new[] { ("Open_Interface", Launcher, "1"), ("Log_Out", "Log Out", "0"), ("Back", "Back", "1") })
        {
            var item = (PushButton)panel.AddItem(new PushButtonData(b.Item1, b.Item2, typeof(ZalraRel.App).Assembly.Location, "ZalraRel.Commands.App.UI." + b.Item1));
            // The record ties the created PushButton to its name, text and starting enabled flag.
            Buttons.AllButtons.Add(new PlugInButtons { PushButton = item, Constructer = "PushButtonData", name = b.Item1, text = b.Item2, is_enabled = b.Item3 });
        }
        return panel;
    }

    /// <summary>
    /// Finds a button by name, building the panel first if needed.
    /// </summary>
    static RibbonItem Item(string name) => Panel().GetItems().First(i => i.Name == name);

    static void SignedOut()
    {
        Harness.NewModel();
        Panel();
        // Clears the stored user values and disables the buttons, so the test starts signed out
        // whatever an earlier test left behind.
        UserStatus.SetEmptyAllValues();
        Buttons.Close_or_Open_Buttons(false);
    }

    static string Text(string control) => Session.FindControl(control).Text;

    /// <summary>
    /// An executable that records what it is started with, standing for the browser.
    /// </summary>
    public static string Browser(out string record)
    {
        // A unique file name for each call, so several scripts can exist within one test.
        string script = Path.Combine(Harness.Temp, "browser-" + Guid.NewGuid().ToString("N") + ".sh");
        record = script + ".txt";
        // When run, the script writes a marker into the record file; the file's existence is the
        // only signal the tests check.
        File.WriteAllText(script, "#!/bin/sh\necho started > '" + record + "'\n");
        // Waiting for chmod to finish makes sure the script is executable before any link is
        // pressed.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("chmod", "+x " + script) { UseShellExecute = false }).WaitForExit();
        return script;
    }

    public static bool Waited(Func<bool> done)
    {
        // Polls up to 50 times at 100 ms, about five seconds, and stops early once done holds.
        for (int i = 0; i < 50 && !done(); i++) Thread.Sleep(100);
        // A final check decides the result, so a condition met during the last sleep still counts.
        return done();
    }

    [Fact]
    public void Start_LoadsTables_UnpacksLookupTablesAndTemplate_FailsOnlyInCreateI()
    {
        Harness.Start();
        // Exactly one start dialog is raised, and it names ApplicationInitialized.
        Assert.Contains("ApplicationInitialized", Assert.Single(Harness.StartDialogs));
        Assert.NotEmpty(ImportantJsons.interfacebuttons["CableTray_PlugIn_Buttons"]);
        // The lookup table and template files are unpacked into the add-in folder.
        Assert.True(File.Exists(Path.Combine(Files.Addin_path, "Excel", "cables.txt")));
        Assert.True(File.Exists(Files.Addin_path + "Cable Trays_Template_2024.rte"));
        // The installed version is the latest, so no update is flagged.
        Assert.False(Version.isupdatenessesary);
    }

    [Fact]
    public void SignIn_ThroughLoginForm()
    {
        SignedOut();
        Harness.Do("click List_Opener");
        // Opening the list while signed out asks the user to log in, and the next step shows the
        // login form is already open.
        Assert.Contains(StandInHost.Dialogs, d => d.Contains("Please create account or Login"));
        Harness.Do("click Account_Form_Opener");
        Assert.Contains(StandInHost.Dialogs, d => d.Contains("Form already opened!"));
        // The credentials of the first account in the server's data file.
        var account = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(Harness.Repo, "stubs", "Server", "data", "accounts.json")))["accounts"][0];
        Harness.Do("set LoginForm.emailTextBox " + account["email"], "set LoginForm.passwordTextBox " + account["password"], "press LoginForm.loginButton");
        Assert.Null(Helper.IsFormOpen("LoginForm"));
        Assert.Equal("1", Helper.Query_of_User());
        // The user file stores the e-mail as plain text.
        Assert.Equal((string)account["email"], File.ReadAllText(Files.User_path));
        Assert.True(Item("Log_Out").Enabled);
        // The password file is not plain text, and the start reads the password back from it.
        Assert.DoesNotContain((string)account["password"], File.ReadAllText(Files.Pass_path));
        // Clearing and then rereading the stored values shows that the saved password reads back
        // unchanged.
        UserStatus.SetEmptyAllValues();
        UserStatus.InitializeValuesByReading();
        Assert.Equal((string)account["password"], UserStatus.user_pass);
    }

    [Fact]
    public void SignIn_EmptyFieldOrWrongPassword_SaysSoOnTheForm()
    {
        SignedOut();
        // Only the e-mail is filled in, so the empty-field message appears.
        Harness.Do("click Account_Form_Opener", "set LoginForm.emailTextBox demo@vendor.example", "press LoginForm.loginButton");
        Assert.Equal("Please enter your e-mail and password!", Text("LoginForm.messageLabel"));
        Harness.Do("set LoginForm.passwordTextBox wrong", "press LoginForm.loginButton");
        Assert.Equal("Wrong e-mail or password!", Text("LoginForm.messageLabel"));
        // A failed login leaves the user signed out with Log Out disabled.
        Assert.Equal("0", Helper.Query_of_User());
        Assert.False(Item("Log_Out").Enabled);
    }

    [Fact]
    public void SignIn_LinksOpenRegisterAndForgottenPasswordPages()
    {
        SignedOut();
        // The original URLs are kept so finally can restore them, because PlugIn_Info's fields are
        // static and shared across tests.
        string registration = PlugIn_Info.registrationUrl, forgot = PlugIn_Info.forgotPasswordUrl;
        // Each link target becomes a script whose record file shows that it was started.
        PlugIn_Info.registrationUrl = Browser(out string registered);
        PlugIn_Info.forgotPasswordUrl = Browser(out string reminded);
        try
        {
            Harness.Do("click Account_Form_Opener", "press LoginForm.registerLink", "press LoginForm.forgotPasswordLink");
            // The record files appear only once the processes have run, so the test polls for
            // both.
            Assert.True(Waited(() => File.Exists(registered) && File.Exists(reminded)));
        }
        finally { PlugIn_Info.registrationUrl = registration; PlugIn_Info.forgotPasswordUrl = forgot; }
    }

    [Fact]
    public void LogOut_ClearsStoredSignInAndDisablesButtons()
    {
        Harness.NewModel();
        Panel();
        Harness.SignIn();
        // Enables the buttons first, so that Log Out's disabling can be observed.
        Buttons.Close_or_Open_Buttons(true);
        Harness.Do("click Log_Out");
        // Log Out empties the login and user files instead of deleting them.
        Assert.Equal("", File.ReadAllText(Files.Login_path));
        Assert.Equal("", File.ReadAllText(Files.User_path));
        Assert.Equal("0", Helper.Query_of_User());
        Assert.False(Item("Log_Out").Enabled);
    }

    [Fact]
    public void OpenInterface_ShowsThePanel_Back_LeavesTheLauncher()
    {
        Harness.NewModel();
        Panel();
        Harness.Do("click Open_Interface");
        Assert.All(Panel().GetItems(), i => Assert.True(i.Visible));
        Harness.Do("click Back");
        // Back hides every item except the one whose text is Launcher.
        Assert.All(Panel().GetItems(), i => Assert.Equal(i.ItemText == Launcher, i.Visible));
    }

    [Fact]
    public void ClickLog_ReachesTheServer()
    {
        Harness.NewModel();
        Panel();
        int before = Harness.Server.Logs.Count;
        // The log this click sends is checked only by polling, so the test waits for the server's
        // count to grow.
        Harness.Do("click Back");
        Assert.True(Waited(() => Harness.Server.Logs.Count > before));
        var log = Harness.Server.Logs.Last();
        // Back's log carries case 1 and the panel name as the plugin name.
        Assert.Equal("1", log["case"]);
        Assert.Equal(PlugIn_Info.Panel_Name, log["pluginName"]);
    }

    [Fact]
    public void PVers_LatestVersion_NeedsNoUpdate()
    {
        Harness.NewModel();
        Assert.False(Version.isupdatenessesary);
        // With the latest version equal to the current one, PVers only reports that there is
        // nothing to update.
        Harness.Do("click PVers");
        Assert.Contains(StandInHost.Dialogs, d => d.Contains("You have the latest version. No need to update!"));
    }

    /// <summary>
    /// Clicks PVers with 1.0.1.5 offered by a second stand-in server holding the data folder, runs the
    /// check with the current manifest and its text before, then puts the installed add-in back.
    /// </summary>
    static void Update(string data, Action<string, string> check)
    {
        // A second server on a free port serves the given data folder, with data + "-work" as its
        // work folder.
        var server = new StandInServer(data, data + "-work", Harness.FreePort());
        server.Start();
        // The manifests sit in the folder above Addin_path; TrimEnd drops the trailing separator
        // so that GetDirectoryName returns that parent and not Addin_path itself.
        string addins = Path.GetDirectoryName(Files.Addin_path.TrimEnd(Path.DirectorySeparatorChar)), manifest = Path.Combine(addins, "VELVEREN_Cable_Tray_1.0.1.4.addin");
        // The saved values let finally restore the server URL and the manifest's text.
        string url = PlugIn_Info.Server_Url, kept = File.ReadAllText(manifest);
        PlugIn_Info.Server_Url = server.BaseUrl;
        Version.latest_version = "1.0.1.5";
        Version.VersionCheck();
        try
        {
            Harness.Do("click PVers");
            check(manifest, kept);
        }
        finally
        {
            server.Stop();
            PlugIn_Info.Server_Url = url;
            Version.latest_version = Version.current_version;
            Version.VersionCheck();
            File.WriteAllText(manifest, kept);
            // Removes whatever an update may have written; File.Delete does not throw for a
            // missing file, so this also covers runs that wrote none of them.
            foreach (string file in new[] { Path.Combine(addins, "VELVEREN_Cable_Tray_1.0.1.5.addin"), Files.Addin_path + "VELVEREN_Cable_Tray_1.0.1.5.dll", Files.Addin_path + "Version.zip" }) File.Delete(file);
        }
    }

    [Fact]
    public void PVers_NewerVersionOnServer_InstallsItAndAsksForRestart()
    {
        Harness.NewModel();
        string data = Path.Combine(Harness.Temp, "newer"), plugin = "cabletray/structures/plugin/installation_files/2024";
        string from = Path.Combine(Harness.Repo, "stubs", "Server", "data", plugin), to = Path.Combine(data, plugin);
        // Copies the server's 2024 installation files into the new data folder, keeping their
        // relative paths.
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(to + file.Substring(from.Length)));
            File.Copy(file, to + file.Substring(from.Length), true);
        }
        File.WriteAllText(Path.Combine(to, "version.txt"), "1.0.1.5");
        File.WriteAllText(Path.Combine(to, "Version.zip", "VELVEREN_Cable_Tray_1.0.1.5.dll"), "new");
        File.WriteAllText(Path.Combine(to, "VELVEREN_Cable_Tray_1.0.1.5.addin"), "<RevitAddIns />");
        Update(data, (manifest, kept) =>
        {
            Assert.True(File.Exists(Files.Addin_path + "VELVEREN_Cable_Tray_1.0.1.5.dll"));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(manifest), "VELVEREN_Cable_Tray_1.0.1.5.addin")));
            Assert.False(File.Exists(manifest));
            Assert.Contains(StandInHost.Dialogs, d => d.Contains("New version of plugin downloaded, plase restart Revit."));
        });
    }

    [Fact]
    public void PVers_ManifestMissingOnServer_KeepsTheOldOne_ArchiveReplacesAnEarlierFile()
    {
        Harness.NewModel();
        string data = Path.Combine(Harness.Temp, "partial"), to = Path.Combine(data, "cabletray/structures/plugin/installation_files/2024");
        Directory.CreateDirectory(Path.Combine(to, "Version.zip"));
        File.WriteAllText(Path.Combine(to, "version.txt"), "1.0.1.5");
        File.WriteAllText(Path.Combine(to, "Version.zip", "VELVEREN_Cable_Tray_1.0.1.5.dll"), "new");
        string dll = Files.Addin_path + "VELVEREN_Cable_Tray_1.0.1.5.dll";
        // An earlier download left a file of the same name.
        File.WriteAllText(dll, "old");
        Update(data, (manifest, kept) =>
        {
            // The dll from the archive overwrote the earlier file of the same name.
            Assert.Equal("new", File.ReadAllText(dll));
            Assert.Equal(kept, File.ReadAllText(manifest));
            Assert.DoesNotContain(StandInHost.Dialogs, d => d.Contains("New version of plugin downloaded"));
        });
    }
}
