using System;
using System.IO;

namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// The add-in's folder under the roaming Revit add-ins folder, and the stored sign-in files in it.
    /// </summary>
    public static class Files
    {
        public static string Addin_path => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", "Revit", "Addins", ZalraRel.App.revitversion, "EAE_Cable_Tray") + Path.DirectorySeparatorChar;
        public static string User_path => Addin_path + "user.txt";
        public static string Pass_path => Addin_path + "pass.txt";
        public static string Login_path => Addin_path + "login.txt";
    }
}
