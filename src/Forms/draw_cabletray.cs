/*
 * Runs as a Revit external event. It keeps a local folder of lookup-table files unpacked from a
 * server zip, and refreshes them when the server copy is newer. After a refresh it imports the
 * tables into the size tables of the matching families. It then creates one reference cable tray
 * of the selected type and size and selects it. Finally it posts Revit's Cable Tray command.
 * Helper.flag is shared state: once a tray is created, later runs skip the server check and the
 * import. RefElement.refEle and DrawController.drawId hand the tray and the command id to other
 * code.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;



namespace ZalraRel.Forms
{

    /// <summary>
    /// Revit calls Execute when the external event is raised, so the model can be changed inside
    /// it.
    /// </summary>
    public class draw_cabletray : IExternalEventHandler
    {

        UIDocument uiDoc;
        Document doc;
        Autodesk.Revit.ApplicationServices.Application app;
        readonly List<ElementId> _addedElementIds = new List<ElementId>();
        /// <summary>
        /// 3000 mm in internal feet, used with a divisor of 3000 to turn the selected width and
        /// height into internal units; a size of 300 gives 300 * 9.8425 / 3000 = 0.98425.
        /// </summary>
        double threeMetresInFeet = 9.84251968503937;
        List<FamilyInstance> newfittings;
        List<Autodesk.Revit.DB.Element> newducts = new List<Autodesk.Revit.DB.Element>();

        public void Execute(UIApplication ap)
        {
            Autodesk.Revit.DB.Document document = ap.ActiveUIDocument.Document;
            uiDoc = ap.ActiveUIDocument;
            app = ap.Application;
            doc = uiDoc.Document;
            string lookUpTablesUrl = ZalraRel.Commands.PlugIn_Info.Server_Url + "/cabletray/structures/documents/excels/LookUpTables.zip";
            // localPath ends with a separator so file names can be appended to it. path has none
            // and is passed to Directory calls. The Excel folder must already exist, because
            // GetFiles throws otherwise and nothing below runs.
            string localPath = ZalraRel.Commands.App.UI.Files.Addin_path + "Excel" + Path.DirectorySeparatorChar;
            string path = ZalraRel.Commands.App.UI.Files.Addin_path + "Excel";
            // The list is taken before any download, so its count reflects the folder's state on
            // entry.
            List<string> items = Directory.GetFiles(path).ToList();
            if (File.Exists(localPath + "LookUpTables.zip") == false)
            {
                DownladExcels(lookUpTablesUrl, localPath);

            }
            // A folder that held exactly one file on entry, such as the zip with no extracted
            // tables, is emptied and filled again.
            if (items.Count.Equals(1))
            {
                ZalraRel.Commands.Helper.ClearDirectory(path);
                DownladExcels(lookUpTablesUrl, localPath);
            }

            if (!ZalraRel.Commands.Helper.flag)
            {
                // MinValue stays in place when the request fails. The newer-than test below is
                // then false, so the local tables are kept.
                DateTime lastModified = DateTime.MinValue;
                try
                {
                    WebRequest request = WebRequest.Create(lookUpTablesUrl);
                    request.Credentials = CredentialCache.DefaultCredentials;
                    // One second timeout; a slow or failed response keeps the local tables and
                    // the tray is still created.
                    request.Timeout = 1000;
                    WebResponse response = request.GetResponse();
                    lastModified = ((HttpWebResponse)response).LastModified;
                    response.Close();
                }
                catch (WebException)
                {
                }
                FileInfo fileInfo = new FileInfo(localPath + "LookUpTables.zip");
                DateTime localFileTime = fileInfo.LastWriteTime;
                // A refresh happens only when the server copy is strictly newer than the local
                // zip's last write time.
                if (lastModified > localFileTime)
                {

                    // The folder is emptied first because ExtractToDirectory does not overwrite
                    // existing files. Deleting the zip again after this does not throw, because
                    // File.Delete ignores a missing file.
                    foreach (var file in Directory.GetFiles(localPath))
                    {
                        File.Delete(file);
                    }
                    File.Delete(localPath + "LookUpTables.zip");
                    try
                    {
                        // Uses a ten-second timeout. On success an information dialog follows. On
                        // failure the exception text is shown instead, and the family import still
                        // runs on whatever files are present.
                        DowloadFile(lookUpTablesUrl, localPath + "LookUpTables.zip", localPath);
                        ZalraRel.Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, ZalraRel.Commands.Language.Query("Information"), ZalraRel.Commands.Language.Query("Please don't close Revit, product informations updating"),
                                   ZalraRel.Commands.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                    }
                    catch (Exception ex)
                    {
                        ZalraRel.Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, ZalraRel.Commands.Language.Query("Information"), ex.ToString(),
                                   ZalraRel.Commands.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }




                    // Every family in the model is tried; ImportSizeTable only edits those whose
                    // name contains a table file's name.
                    Element[] families = new FilteredElementCollector(document)
                 .OfClass(typeof(Family)).ToArray();
                    // Each family has its own try, so one failing family shows a dialog and the
                    // rest are still processed.
                    for (int i = 0; i < families.Count(); i++)
                    {
                        try
                        {
                            ImportSizeTable(document, localPath, families[i] as Family);
                        }
                        catch (Exception ex)
                        {
                            ZalraRel.Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, ZalraRel.Commands.Language.Query("Information"), ex.ToString(),
                                   ZalraRel.Commands.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }
                    }

                }
            }

            Transaction tr1 = null;
            try
            {

                CableTrayType getTrayType = null;
                CableTray newCableTray;
                int i = 0;
                // Scans the tray types by index, querying them again on each pass, and stops at
                // the first match. For example, type "ABC-100" becomes "ABC100", and a panel named
                // "X|E-LINE ABC100" gives the key "ABC100", which matches. Any exception ends the
                // scan with getTrayType still null.
                while (true)
                {
                    try
                    {
                        List<CableTrayType> trayTypes = new FilteredElementCollector(document).OfClass(typeof(CableTrayType)).Cast<CableTrayType>().Where(a => a.Category.Id.Equals(new ElementId(BuiltInCategory.OST_CableTray))).ToList();
                        if (i >= trayTypes.Count())
                        {
                            break;
                        }
                        var trayType = trayTypes.ElementAtOrDefault(i);

                        if (trayType == null)
                        {
                            break;
                        }
                        var name = trayType.Name;

                        var namesplit1 = name.Split('-');
                        // Only names with exactly one hyphen are joined; "A-B-C" is compared as it
                        // is.
                        if (namesplit1.Length == 2)
                        {
                            name = namesplit1[0] + namesplit1[1];
                        }

                        if (name.Contains(PROGRESS_OF_SELECTIONS.selected_panel.AccessibleName.Split('|').Last().Replace("E-LINE ", "")))
                        {
                            getTrayType = trayType;
                            PROGRESS_OF_SELECTIONS.SelectedProductName = name;
                            break;

                        }
                    }
                    catch
                    { break; }
                    i++;
                }



                // The tray creation and the parameter changes must happen inside a transaction.
                // The catch checks for null in case tr1 was never assigned.
                tr1 = new Transaction(document, $"22");
                tr1.Start();



                // The first level the collector returns hosts the tray. With no levels, First
                // throws and the creation is rolled back.
                Level level = new FilteredElementCollector(document)
         .OfClass(typeof(Level))
         .First() as Level;

                // If no type matched, getTrayType is null and this throws; the catch below then
                // rolls back, tells the user and posts no draw command.
                newCableTray = CableTray.Create(document, getTrayType.Id, new XYZ(0, 0, 0), new XYZ(1, 0, 0), level.Id);
                RefElement.refEle = newCableTray;
                // The width text is scaled by threeMetresInFeet / 3000, so a value in the
                // selection becomes internal feet.
                newCableTray.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).Set(Convert.ToDouble(PROGRESS_OF_SELECTIONS.SelectedProduct_Width) * threeMetresInFeet / 3000);
                newCableTray.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).Set(Convert.ToDouble(PROGRESS_OF_SELECTIONS.SelectedProduct_Hight) * threeMetresInFeet / 3000);
                uiDoc.Selection.SetElementIds(new List<ElementId>() { newCableTray.Id });
                // Setting the flag makes later runs skip the freshness check and the family
                // import.
                ZalraRel.Commands.Helper.flag = true;
                tr1.Commit();
            }
            catch
            {
                // The transaction is rolled back only if it was started; a failure before Start
                // leaves nothing to undo.
                if (tr1 != null && tr1.GetStatus() == TransactionStatus.Started)
                {
                    tr1.RollBack();
                }
                ZalraRel.Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, ZalraRel.Commands.Language.Query("Information"), ZalraRel.Commands.Language.Query("Cable tray could not be created! Please check that the selected product's cable tray type and a level exist in the project."),
                           ZalraRel.Commands.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                // Returning here means no draw command is posted after a failure.
                return;
            }



            // Posted only once the reference tray is created.
            RevitCommandId commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.CableTray);

            // DrawController receives the numeric id of the posted command.
            DrawController.drawId = commandId.Id;

            // Revit runs a posted command after this handler returns, not during the call.
            ap.PostCommand(commandId);

        }

        private void applicationOnDocumentChanged(object sender, Autodesk.Revit.DB.Events.DocumentChangedEventArgs documentChangedEventArgs)
        {
            _addedElementIds.AddRange(documentChangedEventArgs.GetAddedElementIds());
           
        }



        /// <summary>
        /// Returns a fixed name for this handler.
        /// </summary>
        public string GetName()
        {
            return "Form1";
        }


        /// <summary>
        /// Goes through the folder's files and cuts each name at its first dot, so "Tray.Sizes.csv"
        /// gives "Tray". The first file whose key appears in the family name is imported into that
        /// family's size table. The family is then loaded back into doc, and the loop stops, so
        /// each family gets at most one import. EditFamily is called with no project transaction
        /// open, which Revit requires. It throws for families that cannot be edited, and the caller
        /// catches that.
        /// </summary>
        public void ImportSizeTable(Document doc, string localPath, Family CurrentFamily)
        {
            foreach (var file in Directory.GetFiles(localPath))
            {

                string fileName = Path.GetFileName(file);
                string fileNameWithNoExtension = fileName.Split('.').First();
                if (CurrentFamily.Name.Contains(fileNameWithNoExtension))
                {

                    Document familyDoc = doc.EditFamily(CurrentFamily);
                    FamilySizeTableManager manager =
              FamilySizeTableManager
                  .GetFamilySizeTableManager(familyDoc,
                      familyDoc.OwnerFamily.Id);
                    // With an invalid manager, the family document is closed unsaved and this
                    // family is skipped.
                    if (!manager.IsValidObject)
                    {
                        familyDoc.Close(false);
                        break;
                    }
                    // The import edits the family document, so the transaction is opened there.
                    Transaction familyTransaction =
                     new Transaction(familyDoc, "New Sizelist");
                    familyTransaction.Start("New Sizelist");
                    FamilySizeTableErrorInfo err = new FamilySizeTableErrorInfo();
                    manager.ImportSizeTable(familyDoc, file, err);
                    familyTransaction.Commit();
                    



                    ZalraRel.Commands.App.UI.FamilyOption fo = new ZalraRel.Commands.App.UI.FamilyOption();
                    // Loads the edited family back into the project using the options in fo; the
                    // change lives in doc from here on.
                    familyDoc.LoadFamily(doc, fo);
                    // Closes the family document without saving, since the project now holds the
                    // updated family.
                    familyDoc.Close(false);


                    break;
                }
            }
        }



        /// <summary>
        /// Uses a WebClient with no timeout set to download the zip next to the tables, then
        /// extracts every entry into the same folder.
        /// </summary>
        private void DownladExcels(string url, string localPath)

        {
            using (WebClient webClient = new WebClient())
            {
                webClient.DownloadFile(url, localPath + "LookUpTables.zip");
            }
            ZipFile.ExtractToDirectory(localPath + "LookUpTables.zip", localPath);

        }


        /// <summary>
        /// Same as DownladExcels, but the download request times out after ten seconds.
        /// </summary>
        private void DowloadFile(string url, string filePath, string extractPath)
        {
            using (WebClientWithTimeout webClient = new WebClientWithTimeout())
            {
                webClient.Timeout = 10000;
                webClient.DownloadFile(url, filePath);
            }
            ZipFile.ExtractToDirectory(filePath, extractPath);
        }





    }


    /// <summary>
    /// A WebClient that applies its Timeout, in milliseconds, to each request it creates; the
    /// constructor sets it to ten seconds.
    /// </summary>
    public class WebClientWithTimeout : WebClient
    {
        public int Timeout { get; set; }

        public WebClientWithTimeout()
        {
            this.Timeout = 10000;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var result = base.GetWebRequest(address);
            // The base method can return null, in which case no timeout is set.
            if (result != null)
            {
                result.Timeout = this.Timeout;
            }
            return result;
        }
    }
}
