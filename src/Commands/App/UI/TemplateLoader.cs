/*
 * Keeps the add-in folder stocked with the lookup table archive and the cable tray template
 * archive for the running Revit version. Each archive is downloaded and unzipped when missing, and
 * the template is replaced when the server copy is newer. Load is the entry point: it prepares the
 * folders, then CheckTemplate and CheckNewTemplate use static paths and URLs built once.
 * UserStatus keeps email, password and login flag in static properties and mirrors them to three
 * files.
 */
using Autodesk.Revit.UI;
using System;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Forms;


    namespace ZalraRel.Commands.App.UI
{
    public static class TemplateLoader
    {
         /// <summary>
         /// Built once, when the class is first used, so later changes to the version are not
         /// picked up. The server name and the local zip name follow the same "Cable
         /// Trays_Template_&lt;version&gt;.zip" pattern.
         /// </summary>
         private static string templateUrl = PlugIn_Info.Server_Url + "/cabletray/files/revit_templates/Cable Trays_Template_" + ZalraRel.App.revitversion + ".zip";
         private static string localPath = Files.Addin_path;
         private static string lookUpTablesUrl = PlugIn_Info.Server_Url + "/cabletray/structures/documents/excels/LookUpTables.zip";
         private static string excelpath = Files.Addin_path + "Excel" + System.IO.Path.DirectorySeparatorChar;
         private static string firstPath = Files.Addin_path;

        private static WebRequest request = null;
        /// <summary>
        /// Folders are created first because the downloads and extraction write into them.
        /// parameterSS.txt is removed on every load.
        /// </summary>
        public static void Load()
        {
            if (!System.IO.Directory.Exists(firstPath))
            {
                System.IO.Directory.CreateDirectory(firstPath);
            }


            if (!System.IO.Directory.Exists(firstPath + "Excel"))
            {
                System.IO.Directory.CreateDirectory(firstPath + "Excel");
            }



            if (System.IO.File.Exists(firstPath + "parameterSS.txt"))
            {
                System.IO.File.Delete(firstPath + "parameterSS.txt");
            }
     

            CheckTemplate();
        }

        private static void CheckTemplate()
        {
            try 
            {
                // The zip itself marks a finished download, so nothing is fetched while it is
                // present. The folder is emptied first because ZipFile.ExtractToDirectory throws
                // when a file it would write already exists.
                if (!System.IO.File.Exists(excelpath + "LookUpTables.zip"))
                {
                    ClearDirectory(excelpath);
                    DownladExcels(lookUpTablesUrl, excelpath);
                }

                // Only fetched when the zip is absent; whether it is current is checked by
                // CheckNewTemplate right after.
                if (!System.IO.File.Exists(localPath + "Cable Trays_Template_" + ZalraRel.App.revitversion + ".zip"))
                {
                    DownladTemplate(templateUrl, localPath, ZalraRel.App.revitversion);
                }

                CheckNewTemplate();
            }
            catch (Exception ex)
            {
                // Any download or extraction failure ends up here as a dialog, so Load does not
                // throw for these.
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

        private static void CheckNewTemplate()
        {
            try
            {
                request = WebRequest.Create(templateUrl);
                request.Credentials = CredentialCache.DefaultCredentials;
                // The 2000 ms timeout keeps startup short when the server is unreachable; the
                // exception is swallowed below and the local template is kept.
                request.Timeout = 2000;
                WebResponse response = request.GetResponse();
                DateTime lastModificationDate = ((HttpWebResponse)response).LastModified;
                response.Close();

                System.IO.FileInfo myFile = new System.IO.FileInfo(localPath + "Cable Trays_Template_" + ZalraRel.App.revitversion + ".zip");
                DateTime lastModificationDateLocal = myFile.LastWriteTime;

                // The local write time is when DownladTemplate saved the zip, so a later server
                // Last-Modified means a newer template. The extracted .rte goes with the zip so
                // that re-extraction does not collide with it.
                if (lastModificationDate > lastModificationDateLocal)
                {
                    System.IO.File.Delete(localPath + "Cable Trays_Template_" + ZalraRel.App.revitversion + ".rte");
                    System.IO.File.Delete(localPath + "Cable Trays_Template_" + ZalraRel.App.revitversion + ".zip");
                    DownladTemplate(templateUrl, localPath, ZalraRel.App.revitversion);
                }


            }
            catch
            {


            }
        }
        /// <summary>
        /// localPath must end with a separator, because file names are appended to it directly.
        /// </summary>
        private static void DownladExcels(string url, string localPath)
        {
            using (WebClient r = new WebClient())
            {
                r.DownloadFile(url, localPath + "LookUpTables.zip");
            }
            ZipFile.ExtractToDirectory(localPath + "LookUpTables.zip", localPath);
        }
        private static void DownladTemplate(string url, string localPath, string revitVersion)
        {
            using (WebClient r = new WebClient())
            {
                r.DownloadFile(url, localPath + "Cable Trays_Template_" + revitVersion + ".zip");
            }
            ZipFile.ExtractToDirectory(localPath + "Cable Trays_Template_" + revitVersion + ".zip", localPath);

        }

        /// <summary>
        /// Removes the folder's contents but keeps the folder; the first failing delete stops the
        /// rest and is ignored.
        /// </summary>
        private static void ClearDirectory(string directoryPath)
        {
            try 
            {
                if (System.IO.Directory.Exists(directoryPath))
                {
                    // Delete all files in folder
                    foreach (string file in System.IO.Directory.GetFiles(directoryPath))
                    {
                        System.IO.File.Delete(file);
                    }

                    // Recursively delete all subfolders and their files
                    foreach (string directory in System.IO.Directory.GetDirectories(directoryPath))
                    {
                        System.IO.Directory.Delete(directory, true);
                    }
                }
            }
            catch
            {
                
            }
        }

    }
    /// <summary>
    /// Credential state is shared through static properties, with the files at Files.User_path,
    /// Pass_path and Login_path as backing store.
    /// </summary>
    public class UserStatus
    {
        public static string user_email { get; set; }
        public static string user_pass { get; set; }
        public static string user_logined { get; set; }

        /// <summary>
        /// Fills only properties that are still null or empty, so values already in memory win over
        /// the files. ReadAllText exceptions, such as a missing file, are not caught.
        /// </summary>
        public static void InitializeValuesByReading()
        {

            if (string.IsNullOrEmpty(user_email))
            {
                user_email = System.IO.File.ReadAllText(Commands.App.UI.Files.User_path, Encoding.UTF8);
                ZalraRel.App.Client_Name = user_email;
            }
            if (string.IsNullOrEmpty(user_pass))
            {
                user_pass = System.IO.File.ReadAllText(Commands.App.UI.Files.Pass_path, Encoding.UTF8);
                // The password is kept encrypted for the current Windows user; a file that an
                // earlier version wrote in plain text keeps its value until the next sign-in.
                try
                {
                    // The stored text is Base64 of DPAPI-protected UTF-8 bytes; an empty file
                    // stays empty without decrypting.
                    user_pass = user_pass.Length == 0 ? user_pass : Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(user_pass), null, DataProtectionScope.CurrentUser));
                }
                catch (Exception)
                {

                }
            }

            if (string.IsNullOrEmpty(user_logined))
            {
                user_logined = System.IO.File.ReadAllText(Commands.App.UI.Files.Login_path, Encoding.UTF8);
            }


        }


        /// <summary>
        /// Only empty properties are set, so replacing a stored value needs SetEmptyAllValues
        /// first. All three values are then written to disk.
        /// </summary>
        public static void SetValues(string email, string password, string islogined)
        {

            if (string.IsNullOrEmpty(user_email))
            {
                user_email = email;
                ZalraRel.App.Client_Name = user_email;
            }
            if (string.IsNullOrEmpty(user_pass))
            {
                user_pass = password;
            }

            if (string.IsNullOrEmpty(user_logined))
            {
                user_logined = islogined;
            }

            WriteValues();


        }

        private static void WriteValues()
        {
            System.IO.File.WriteAllText(Commands.App.UI.Files.Login_path, user_logined);
            System.IO.File.WriteAllText(Commands.App.UI.Files.User_path, user_email);
            // A null user_pass makes GetBytes throw here.
            System.IO.File.WriteAllText(Commands.App.UI.Files.Pass_path, Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(user_pass), null, DataProtectionScope.CurrentUser)));
        }

        /// <summary>
        /// Clears memory only; the files keep their contents until the next WriteValues.
        /// </summary>
        public static void SetEmptyAllValues()
        {
            user_email = String.Empty;
            user_pass = String.Empty;
            user_logined = String.Empty;
        }


    }
}
