using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;
using ZalraRel.Commands;
using ZalraRel.Commands.App.UI;
using ZalraRel.Forms;

namespace ZalraRel
{
    /// <summary>
    /// The add-in's start: reads the settings beside the assembly, the stored sign-in and the
    /// server's tables, checks the version, and builds the ribbon once Revit is ready.
    /// </summary>
    public class App : IExternalApplication
    {
        public static string Client_Name = string.Empty;
        public static UIApplication uiapp2;
        public static Document doc;
        public static string userName_ = Environment.UserName;
        public static string revitversion = string.Empty;
        public static string selectedproduct = string.Empty;
        public static string Video = string.Empty;
        public static string Guide = string.Empty;

        public Result OnStartup(UIControlledApplication application)
        {
            revitversion = application.ControlledApplication.VersionNumber;
            JObject settings = JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location), "settings.json")));
            foreach (var field in typeof(PlugIn_Info).GetFields())
            {
                field.SetValue(null, (string)settings[field.Name] ?? string.Empty);
            }
            Directory.CreateDirectory(Files.Addin_path);
            foreach (string file in new[] { Files.User_path, Files.Pass_path, Files.Login_path })
            {
                if (!File.Exists(file)) File.WriteAllText(file, string.Empty);
            }
            UserStatus.InitializeValuesByReading();
            ImportantJsons.GetInformations();
            Language.Load();
            TemplateLoader.Load();
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                Commands.Version.latest_version = client.DownloadString(PlugIn_Info.Server_Url + "/cabletray/structures/plugin/installation_files/" + revitversion + "/version.txt").Trim();
            }
            Commands.Version.VersionCheck();
            Commands.Version.HaveAOldVersionDllFilesControl();

            application.ViewActivated += (sender, e) => doc = e.Document;
            application.ControlledApplication.DocumentChanged += DrawController.OnDocumentChanged;
            application.ControlledApplication.ApplicationInitialized += (sender, e) =>
            {
                uiapp2 = new UIApplication(sender as Autodesk.Revit.ApplicationServices.Application);
                new CreateInterface(application).CreateI();
            };
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
