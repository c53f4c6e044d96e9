using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using ZalraRel.Commands.App.UI;

namespace ZalraRel.Commands
{
    /// <summary>
    /// Checks and small services shared by the commands and forms.
    /// </summary>
    class Helper
    {
        /// <summary>
        /// Set once draw_cabletray has created a tray, so the lookup tables' date is checked once a session.
        /// </summary>
        public static bool flag = false;

        public static bool DocumentIsRevitProject(ExternalCommandData commandData)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            return uidoc != null && !uidoc.Document.IsFamilyDocument;
        }

        /// <summary>
        /// "1" once the user has signed in (UserStatus), else "0".
        /// </summary>
        public static string Query_of_User()
        {
            return UserStatus.user_logined == "1" ? "1" : "0";
        }

        public static System.Windows.Forms.Form IsFormOpen(string formName)
        {
            return System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.Name == formName);
        }

        /// <summary>
        /// True for the add-in's own trays and fittings: their type or family is named VELVEREN.
        /// </summary>
        public static bool ElementControl(Element element)
        {
            ElementType type = element.Document.GetElement(element.GetTypeId()) as ElementType;
            return (element is CableTray || element is FamilyInstance) && type != null
                && (type.Name + type.FamilyName).ToUpper().Contains("VELVEREN");
        }

        public static ConnectorSet GetConnectors(Element element)
        {
            if (element is MEPCurve curve)
            {
                return curve.ConnectorManager.Connectors;
            }
            return (element as FamilyInstance).MEPModel.ConnectorManager.Connectors;
        }

        /// <summary>
        /// Leaves only the item with the given text visible on the add-in's panel.
        /// </summary>
        public static void CloseInterface(string itemText)
        {
            foreach (RibbonPanel panel in ZalraRel.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name).Where(p => p.Name == PlugIn_Info.Panel_Name))
            {
                foreach (RibbonItem item in panel.GetItems())
                {
                    item.Visible = item.ItemText == itemText;
                }
            }
        }

        public static string VersionLabel()
        {
            return "VELVEREN Cable Tray Plug-In " + Version.current_version;
        }

        /// <summary>
        /// Posts the form fields to the address and returns the server's answer.
        /// </summary>
        public static string Sorgu(string url, string parameters)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return client.UploadString(url, parameters);
            }
        }

        public static void ClearDirectory(string directoryPath)
        {
            foreach (string file in Directory.GetFiles(directoryPath))
            {
                File.Delete(file);
            }
            foreach (string directory in Directory.GetDirectories(directoryPath))
            {
                Directory.Delete(directory, true);
            }
        }
    }
}
