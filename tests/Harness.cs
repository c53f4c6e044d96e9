using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using RevitHost;
using StandIn;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;
using ZalraRel.Commands.App.UI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One stand-in server and one host with the add-in started, shared by every test.
/// </summary>
public static class Harness
{
    public static string Repo, Temp;
    public static StandInServer Server;
    public static Session Session;
    public static string[] StartDialogs;

    public static string Model => Path.Combine(Repo, "stubs", "RevitHost", "sample_model.json");

    public static void Start()
    {
        // Later calls return at once, because the first call leaves Session set.
        if (Session != null) return;
        Repo = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(Repo, "stubs"))) Repo = Path.GetDirectoryName(Repo);
        Temp = Path.Combine(Path.GetTempPath(), "velveren-tests-" + Guid.NewGuid().ToString("N"));
        // The config folder lives in the per-run temp folder, and the add-in manifest below is
        // written beneath it.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Temp, "config"));
        Server = new StandInServer(Path.Combine(Repo, "stubs", "Server", "data"), Path.Combine(Temp, "server"), FreePort());
        Server.Start();
        string addInFolder = Path.GetDirectoryName(typeof(ZalraRel.App).Assembly.Location);
        JObject settings = JObject.Parse(File.ReadAllText(Path.Combine(addInFolder, "settings.json")));
        settings["Server_Url"] = Server.BaseUrl;
        File.WriteAllText(Path.Combine(addInFolder, "settings.json"), settings.ToString());
        string addins = Path.Combine(Temp, "config", "Autodesk", "Revit", "Addins", "2024");
        Directory.CreateDirectory(addins);
        string manifest = Path.Combine(addins, "VELVEREN_Cable_Tray_1.0.1.4.addin");
        // The manifest's relative assembly path is replaced by the full location of the assembly
        // under test.
        File.WriteAllText(manifest, File.ReadAllText(Path.Combine(addInFolder, "VELVEREN_Cable_Tray_1.0.1.4.addin"))
            .Replace(@"EAE_Cable_Tray\VELVEREN_Cable_Tray_1.0.1.4.dll", typeof(ZalraRel.App).Assembly.Location));
        Session = new Session();
        Session.Start(manifest, Model);
        // Start-up dialogs are copied here, before NewModel clears the shared list.
        StartDialogs = StandInHost.Dialogs.ToArray();
    }

    /// <summary>
    /// A loopback port that nothing listens on.
    /// </summary>
    public static int FreePort()
    {
        // Port 0 lets the system choose a free port. It is released at once, so another process
        // could take it before it is used.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Closes the open windows and opens a fresh copy of the sample model.
    /// </summary>
    public static void NewModel()
    {
        Start();
        // ToList copies the forms first, because closing one changes Application.OpenForms while
        // it is being enumerated.
        foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
        StandInHost.Picks.Clear();
        StandInHost.DrawQueue.Clear();
        StandInHost.Dialogs.Clear();
        Session.Open(Model);
    }

    public static void SignIn()
    {
        // The first account in the server's accounts.json is written straight into UserStatus
        // after clearing it, without any login request, and "1" is passed as the third value.
        JToken account = JObject.Parse(File.ReadAllText(Path.Combine(Repo, "stubs", "Server", "data", "accounts.json")))["accounts"][0];
        UserStatus.SetEmptyAllValues();
        UserStatus.SetValues((string)account["email"], (string)account["password"], "1");
    }

    /// <summary>
    /// Plays the host actions and returns what was printed meanwhile.
    /// </summary>
    public static string Do(params string[] lines)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { Session.Do(lines); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
