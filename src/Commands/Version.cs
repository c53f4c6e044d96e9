/*
 * Compares the running assembly's version with the latest one, and downloads and unpacks updates.
 * VersionCheck records current_version and sets the update flag. HaveAOldVersionDllFilesControl
 * then uses current_version to remove files of other versions, so it must run after VersionCheck.
 * The two download methods build URLs from PlugIn_Info.Server_Url, App.revitversion and
 * latest_version, which must be set before either is called.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;

namespace ZalraRel.Commands
{
    class Version
    {
        public static string current_version { get; set; }
        /// <summary>
        /// Assigned from outside this class; VersionCheck only compares against it.
        /// </summary>
        public static string latest_version { get; set; }
        public static bool isupdatenessesary { get; set; }

        private static string GetAssemblyVersion()
        {
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            string version = info.ProductVersion;
            return version;
        }
        /// <summary>
        /// Any string difference flags an update, including a latest_version that was never set.
        /// </summary>
        public static void VersionCheck()
        {
            current_version = GetAssemblyVersion();

            if (current_version != latest_version)
            {
                isupdatenessesary = true;
            }
            else
            {
                isupdatenessesary = false;
            }
        }

        /// <summary>
        /// Looks only at files directly in the add-in folder. Each matching file whose path
        /// contains neither current_version nor "MaterialSkin" is deleted, and then a leftover
        /// Version.zip is removed. If current_version is unset, the Contains call throws and the
        /// error appears in a task dialog.
        /// </summary>
        public static void HaveAOldVersionDllFilesControl()
        {
            string[] extensions = new string[] { "*.dll", "*.pdb", "*.xml", "*.config" };
            try
            {
                var path = App.UI.Files.Addin_path;
                List<string> files = new List<string>();
                foreach (string ext in extensions)
                {
                    files.AddRange(Directory.GetFiles(path, ext));
                }
                if (files.Count() > 0)
                {
                    foreach (string item in files)
                    {
                        if (!item.Contains(current_version) && !item.Contains("MaterialSkin"))
                        {
                            System.IO.File.Delete(item);
                        }
                    }
                }

                // The path is built by plain concatenation, so Addin_path must end with a
                // separator for this to find the archive.
                if (System.IO.File.Exists(path + @"Version.zip"))
                {
                    System.IO.File.Delete(path + @"Version.zip");
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        /// <summary>
        /// The manifest is saved in the folder above the add-in folder, under a name carrying
        /// latest_version.
        /// </summary>
        public static void AddinUpdate()
        {
            string url = PlugIn_Info.Server_Url + @"/cabletray/structures/plugin/installation_files/" + ZalraRel.App.revitversion+ @"/VELVEREN_Cable_Tray_" + latest_version + ".addin";
            var path = Path.GetFullPath(Path.Combine(App.UI.Files.Addin_path, "..")) + Path.DirectorySeparatorChar;
            var filename = "VELVEREN_Cable_Tray_" + latest_version + ".addin";
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, path + filename);
                }
                // The old manifest goes only once the new one is there.
                if (System.IO.File.Exists(path + @"VELVEREN_Cable_Tray_" + current_version + ".addin"))
                {
                    System.IO.File.Delete(path + @"VELVEREN_Cable_Tray_" + current_version + ".addin");
                }
            }
            catch (Exception)
            {
                // PVers shows the error, and no success follows.
                throw;
            }
        }
        /// <summary>
        /// Downloads the archive into the add-in folder and extracts it there. Download failures
        /// are rethrown, while any failure during unpacking is silently ignored.
        /// </summary>
        public static void DownloadNewVersionFiles(string fileName = "Version.zip")
        {
            string url = PlugIn_Info.Server_Url + @"/cabletray/structures/plugin/installation_files/" + ZalraRel.App.revitversion+ @"/Version.zip";
            var path = App.UI.Files.Addin_path;
            // Any earlier Version.zip is removed before downloading.
            if (System.IO.File.Exists(path + @"Version.zip"))
            {
                System.IO.File.Delete(path + @"Version.zip");
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, path + fileName);
                }
                try
                {
                    // Files the archive holds replace those of the same name already in the folder.
                    using (ZipArchive archive = ZipFile.OpenRead(path + fileName))
                    {
                        // Entries with an empty name are folder entries and are skipped.
                        foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name.Length > 0))
                        {
                            string file = Path.GetFullPath(Path.Combine(path, entry.FullName));
                            // An entry whose resolved path does not start with the add-in folder's
                            // full path is not extracted.
                            if (file.StartsWith(Path.GetFullPath(path)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(file));
                                entry.ExtractToFile(file, true);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            catch (Exception)
            {
                // PVers shows the error, and no success follows.
                throw;
            }
        }

    }
}
