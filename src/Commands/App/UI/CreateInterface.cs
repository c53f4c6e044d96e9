/*
 * Builds the add-in's ribbon tab and panel from a JSON button list and provides the command that
 * edits a picked cable tray run. CreateInterface.CreateI creates the tab and panel if they are
 * missing and then adds a ribbon button for each entry in ImportantJsons.interfacebuttons. It
 * registers each top-level button in Buttons.AllButtons, styles the panel and hooks ribbon
 * activation so InterfaceItems.ClickedButtonsName tracks the last clicked item. EditLineSelection
 * later reads that name for its usage log. It gathers every tray and fitting that shares the
 * picked element's "kontrol" value into the static EditSizeValues lists before opening the
 * modeless EditSize form.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using ZalraRel.Commands.App.UI;
using ZalraRel.Forms;
using ZalraRel.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows;

namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// Owns ribbon construction for one UIControlledApplication; call CreateI once the application
    /// and the button JSON are available.
    /// </summary>
    internal class CreateInterface
    {
        /// <summary>
        /// Ribbon captured during CreateI and handed to ColoriseTab; it stays null until CreateI
        /// runs.
        /// </summary>
        RibbonControl rb { get; set; }
        UIControlledApplication application { get; set; }

        /// <summary>
        /// Localised text of the first top-level push button created, passed to
        /// Helper.CloseInterface; being static, it keeps its value across instances, so only the
        /// first button ever created sets it.
        /// </summary>
        public static string first_item = string.Empty;
        /// <summary>
        /// Static copy of ComponentManager.Ribbon, set at the start of CreateI.
        /// </summary>
        public static RibbonControl _ribbon_control = null;
        /// <summary>
        /// Only stores the application; nothing is built until CreateI is called.
        /// </summary>
        public CreateInterface(UIControlledApplication _application)
        {
            this.application = _application;

        }

        /// <summary>
        /// Turns the escaped line-break text stored in the JSON into a real line break so button
        /// captions can span two lines, e.g. the literal characters "Cable\r\nTray" become "Cable",
        /// newline, "Tray"; other text is returned unchanged.
        /// </summary>
        private string CheckItemLenght(string input)
        {
            string result = string.Empty;
            // The pattern is a verbatim string, so it matches the four characters backslash, r,
            // backslash, n, not an actual carriage return and line feed.
            if (input.Contains(@"\r\n"))
            {
                result = input.Replace(@"\r\n", Environment.NewLine);
            }
            else
            {
                result = input;
            }
            return result;
        }

        /// <summary>
        /// Creates the tab if absent, then builds the panel and its buttons only if no panel of
        /// that name exists on the tab, so repeated calls do not add duplicate buttons;
        /// Helper.CloseInterface runs at the end in every case.
        /// </summary>
        public void CreateI()
        {
            #region TRYING TO FIND OUR RIBBON TAB AV
             try
              {
                #region Ayarlar Sekmesi
                RibbonControl _rc = ComponentManager.Ribbon;
                _ribbon_control = _rc;
                rb = _rc;
                // The tab is looked up on the Windows ribbon first because the Revit API rejects
                // creating a tab whose name is already in use.
                if (_rc.FindTab(PlugIn_Info.Tab_Name) == null)
                {
                    application.CreateRibbonTab(PlugIn_Info.Tab_Name);
                }

                #endregion


                // Stays true only when no existing panel on the tab carries the configured panel
                // name; the first match ends the scan.
                bool panel_statu = true;
                var panel_lst = ZalraRel.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name);
                foreach (var item in panel_lst)
                {
                    if (item.Name == PlugIn_Info.Panel_Name)
                    {
                        panel_statu = false;
                        break;
                    }
                }

                if (panel_statu)
                {
                    Autodesk.Revit.UI.RibbonPanel panel = application.CreateRibbonPanel(PlugIn_Info.Tab_Name, PlugIn_Info.Panel_Name);

                    // Entries are processed in array order, which fixes the left-to-right order of
                    // buttons on the panel; each entry must supply button_constructor,
                    // button_name, button_text, button_picture, ContextualHelpUrl, ToolTip,
                    // LongDescription and enable, or its lookup throws.
                    foreach (var item_ in ImportantJsons.interfacebuttons["CableTray_PlugIn_Buttons"])
                    {
                        if (item_["button_constructor"].ToString().Equals("PushButtonData"))
                        {
                            try
                            {
                                // Only entries with an empty buttons_parent_id go straight onto
                                // the panel; entries with a parent id are added later as members
                                // of the matching pulldown.
                                if (item_["buttons_parent_id"].ToString().Length.Equals(0))
                                {
                                    // The command class is resolved by name from this assembly, so
                                    // button_cs must be a class name inside
                                    // ZalraRel.Commands.App.UI, such as "EditLineSelection".
                                    PushButtonData pb = new PushButtonData(item_["button_name"].ToString(),
                                                                               Language.Query(CheckItemLenght(item_["button_text"].ToString())),
                                                                               typeof(ZalraRel.App).Assembly.Location,
                                                                               "ZalraRel.Commands.App.UI." + item_["button_cs"]);

                                    // Both the large and the small image are built from the same
                                    // button_picture value.
                                    pb.LargeImage = BitmapSourceConverter.ConvertFromImage(InterfacePictures.InterfaceWebRequest(item_["button_picture"].ToString()));
                                    pb.Image = BitmapSourceConverter.ConvertFromImage(InterfacePictures.InterfaceWebRequest(item_["button_picture"].ToString()));
                                    // The help link comes straight from the entry, so each entry
                                    // needs a URL there.
                                    ContextualHelp contextualHelp = new ContextualHelp(ContextualHelpType.Url, item_["ContextualHelpUrl"].ToString());
                                    pb.SetContextualHelp(contextualHelp);
                                    pb.ToolTip = Language.Query(item_["ToolTip"].ToString());
                                    pb.LongDescription = Language.Query(item_["LongDescription"].ToString());
                                    panel.AddItem(pb);
                                    bool current_enable = false;
                                    // Only the exact string "1" enables the button; any other
                                    // value, including "true", leaves currentstatus false.
                                    if (item_["enable"].ToString().Equals("1"))
                                    {
                                        current_enable = true;
                                    }
                                    // panel.GetItems().Last() is used because the button just
                                    // added is the last item on the panel.
                                    PlugInButtons btn = new PlugInButtons
                                    {
                                        PushButton = (panel.GetItems().Last() as PushButton),
                                        Constructer = item_["button_constructor"].ToString(),
                                        name = item_["button_name"].ToString(),
                                        text = Language.Query(CheckItemLenght(item_["button_text"].ToString())),
                                        is_enabled = item_["enable"].ToString(),
                                        currentstatus = current_enable
                                    };
                                    // Registered buttons are the ones
                                    // Buttons.Close_or_Open_Buttons later acts on.
                                    Buttons.AllButtons.Add(btn);

                                    if (first_item.Length.Equals(0))
                                    {
                                        first_item = Language.Query(CheckItemLenght(item_["button_text"].ToString()));
                                    }
                                }

                            }
                            catch (Exception ex)
                            {

                                // A failing entry is reported with its full exception text and
                                // skipped, so the remaining buttons are still created.
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                                    ex.ToString(),
                                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            }
                        }
                        else if (item_["button_constructor"].ToString().Equals("PulldownButtonData"))
                        {
                            try
                            {

                                // Pulldowns get only a large image; their help, tooltip and
                                // description come from the same fields as push buttons.
                                PulldownButtonData pb = new PulldownButtonData(item_["button_name"].ToString(),
                                                                               Language.Query(CheckItemLenght(item_["button_text"].ToString())));
                                pb.LargeImage = BitmapSourceConverter.ConvertFromImage(InterfacePictures.InterfaceWebRequest(item_["button_picture"].ToString()));

                                ContextualHelp contextualHelp = new ContextualHelp(ContextualHelpType.Url, item_["ContextualHelpUrl"].ToString());
                                pb.SetContextualHelp(contextualHelp);
                                pb.ToolTip = Language.Query(item_["ToolTip"].ToString());
                                pb.LongDescription = Language.Query(item_["LongDescription"].ToString());

                                // The whole button list is scanned again to find children of this
                                // pulldown, so a child appearing before its parent in the array is
                                // still attached.
                                PulldownButton psb = panel.AddItem(pb) as PulldownButton;
                                foreach (var item2_ in ImportantJsons.interfacebuttons["CableTray_PlugIn_Buttons"])
                                {
                                    // A child belongs to this pulldown when its buttons_parent_id
                                    // equals the pulldown's id, compared as text.
                                    if (item_["id"].ToString().Equals(item2_["buttons_parent_id"].ToString()))
                                    {
                                        // Child captions replace the escaped line break with a
                                        // space instead of a newline, keeping each pulldown row on
                                        // one line.
                                        PushButtonData sb = new PushButtonData(item2_["button_name"].ToString(),
                                                                               Language.Query(item2_["button_text"].ToString().Replace(@"\r\n", " ")),
                                                                               typeof(ZalraRel.App).Assembly.Location,
                                                                               "ZalraRel.Commands.App.UI." + item2_["button_cs"]);

                                        PushButton button = psb.AddPushButton(sb) as PushButton;
                                        button.Image = BitmapSourceConverter.ConvertFromImage(InterfacePictures.InterfaceWebRequest(item2_["button_picture"].ToString()));
                                        button.LargeImage = BitmapSourceConverter.ConvertFromImage(InterfacePictures.InterfaceWebRequest(item2_["button_picture"].ToString()));
                                        ContextualHelp contextualHelp3 = new ContextualHelp(ContextualHelpType.Url, item2_["ContextualHelpUrl"].ToString());
                                        button.SetContextualHelp(contextualHelp3);
                                        button.ToolTip = Language.Query(item2_["ToolTip"].ToString());
                                        button.LongDescription = Language.Query(item2_["LongDescription"].ToString());

                                        // Only child buttons feed GetUrls, so a Video or Pdf link
                                        // on a top-level entry is never recorded.
                                        GetUrls(item2_);
                                    }
                                }
                                bool current_enable = false;
                                if (item_["enable"].ToString().Equals("1"))
                                {
                                    current_enable = true;
                                }
                                // Child push buttons are not registered here; only the pulldown
                                // itself enters Buttons.AllButtons.
                                PlugInButtons btn = new PlugInButtons
                                {
                                    pulldownButton = psb,
                                    Constructer = item_["button_constructor"].ToString(),
                                    name = item_["button_name"].ToString(),
                                    text = Language.Query(CheckItemLenght(item_["button_text"].ToString())),
                                    is_enabled = item_["enable"].ToString(),
                                    currentstatus = current_enable
                                };
                                Buttons.AllButtons.Add(btn);

                            }
                            catch (Exception ex)
                            {

                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                                    ex.ToString(),
                                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            }
                        }

                    }
                    // Runs after every button is registered so the state change reaches all of
                    // them.
                    Buttons.Close_or_Open_Buttons(false);
                    // Registered only when the panel is newly built, so the handler is not
                    // attached twice when the panel already exists.
                    ComponentManager.UIElementActivated += new System.EventHandler<UIElementActivatedEventArgs>(ComponentManager_UIElementActivated);
                    // Styling runs last because it looks up the panel on the ribbon by name, and
                    // that panel only exists after CreateRibbonPanel.
                    ColoriseTab(PlugIn_Info.Tab_Name, PlugIn_Info.Panel_Name, rb);
                }

            }
            catch (Exception ex)
            {
                // Covers failures outside the per-button blocks, such as tab or panel creation;
                // Helper.CloseInterface still runs afterwards.
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                                    ex.ToString(),
                                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            #endregion
            Helper.CloseInterface(first_item);
        }
        /// <summary>
        /// Applies a horizontal grey-white-grey title bar, allows orientation toggling and turns
        /// off animation for every panel named panelname inside the tab named tabname.
        /// </summary>
        static void ColoriseTab(string tabname, string panelname, RibbonControl rb)
        {
            #region Setting Theme
            // Gradient runs left to right from (0,0) to (1,0): RGB 224 grey at both ends and 254
            // near-white at the midpoint 0.5.
            System.Windows.Media.LinearGradientBrush brush_2 = new System.Windows.Media.LinearGradientBrush();
            brush_2.StartPoint = new System.Windows.Point(0, 0);
            brush_2.EndPoint = new System.Windows.Point(1, 0);
            brush_2.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Color.FromRgb(224, 224, 224), 0));
            brush_2.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Color.FromRgb(254, 254, 254), 0.5));
            brush_2.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Color.FromRgb(224, 224, 224), 1));
            foreach (RibbonTab tab in rb.Tabs)
            {
                if (tab.Name == tabname)
                {
                    foreach (Autodesk.Windows.RibbonPanel pnl in tab.Panels)
                    {
                        // Panels are matched through Source.Name, the name the panel was created
                        // with.
                        if (pnl.Source.Name.ToString() == panelname)
                        {
                            pnl.CustomPanelTitleBarBackground = brush_2;
                            pnl.CanToggleOrientation = true;
                            pnl.AnimationMode = Autodesk.Internal.Windows.RibbonPanelAnimationMode.None;
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Records help links from child entries: a non-empty button_url whose raw, untranslated
        /// button_text is exactly "Video" goes to App.Video, and "Pdf" goes to App.Guide; a later
        /// matching entry overwrites an earlier one.
        /// </summary>
        void GetUrls(JToken btn)
        {
            if (btn["button_url"].ToString().Length > 0)
            {
                switch (btn["button_text"].ToString())
                {


                    case "Video":
                        ZalraRel.App.Video = btn["button_url"].ToString();
                        break;
                    case "Pdf":
                        ZalraRel.App.Guide = btn["button_url"].ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps InterfaceItems.ClickedButtonsName equal to the text of the last activated ribbon
        /// item so commands can tell which caption launched them.
        /// </summary>
        void ComponentManager_UIElementActivated(object sender, UIElementActivatedEventArgs e)
        {
            if (e != null && e.Item != null && e.Item.Id != null)
            {
                try
                {
                    // Split buttons are skipped so that opening one does not overwrite the name of
                    // the button inside it that is actually clicked.
                    if (!e.Item.GetType().Name.Equals("RibbonSplitButton"))
                    {
                        // Any exception, such as an item without text, is swallowed so ribbon
                        // activation is never interrupted.
                        InterfaceItems.ClickedButtonsName = e.Item.Text.ToString();
                    }
                }
                catch
                {
                }
            }
        }

    }

    /// <summary>
    /// Holds the caption of the last activated ribbon item, shared between the ribbon handler and
    /// the commands.
    /// </summary>
    static class InterfaceItems
    {
        public static string ClickedButtonsName = string.Empty;
    }

    #region NAME DEGISTIRME
    /// <summary>
    /// Manual transaction mode means this command opens no transaction itself; model edits are left
    /// to the external event handlers it creates.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    internal class EditLineSelection : IExternalCommand
    {
        /// <summary>
        /// Requires a project document and a logged-in user, then lets the user pick one element
        /// and opens EditSize for the run that shares its "kontrol" value; it returns Failed only
        /// when an unexpected exception occurs.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            UIApplication uiapp = commandData.Application;
            Document doc = uidoc.Document;
            UsageCalculater click_calculator = new UsageCalculater();
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // Counts open EditForm windows so a second edit session is not started while one
                // is open.
                var form_counter = System.Windows.Forms.Application.OpenForms.OfType<EditForm>().Count();


                NameController2 nameController2 = new NameController2();
                List<string> cableExistingList = nameController2.CableNames();


                // "1" is the only value treated as logged in; anything else shows a login prompt
                // and opens or focuses LoginForm.
                if (Helper.Query_of_User() == "1")
                {
                    if (form_counter == 0)
                    {
                        try
                        {
                            #region Edit_Real_time_Form
                            // The static lists are cleared before the pick so a previous session's
                            // elements do not leak into this one.
                            EditSizeValues.cableList.Clear();
                            EditSizeValues.instances.Clear();

                            // PickObject throws OperationCanceledException when the user presses
                            // Esc, and that is caught below.
                            Element ele = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                            // The click is logged with the last ribbon caption, with its line
                            // breaks turned into spaces to match the single-line form.
                            click_calculator.ClickLog(ZalraRel.App.Client_Name, Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0), "", PlugIn_Info.Panel_Name);
                            // Elements that fail Helper.ElementControl get an information dialog
                            // and the command ends as succeeded.
                            if (Helper.ElementControl(ele))
                            {
                                // A run is every cable tray whose "kontrol" value equals that of
                                // the picked element; a tray without a "kontrol" parameter would
                                // throw here, and the catch below reports the command as failed.
                                var query = from element in new FilteredElementCollector(doc).OfClass(typeof(CableTray))
                                            where element.LookupParameter("kontrol").AsString() == ele.LookupParameter("kontrol").AsString()
                                            select element;

                                foreach (Element x in query)
                                {
                                    EditSizeValues.cableList.Add(x);
                                }

                                // Fittings are matched through CheckParameter, so family instances
                                // without a "kontrol" parameter are skipped instead of throwing.
                                var instances = from element in new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance))
                                                where CheckParameter(element, ele.LookupParameter("kontrol").AsString())
                                                == true
                                                select element;
                                foreach (Element x in instances)
                                {
                                    EditSizeValues.instances.Add(x as FamilyInstance);
                                }

                                // Trays come before fittings in the combined list handed to
                                // NameController.FindName.
                                List<Element> concatAll = new List<Element>();
                                concatAll.AddRange(EditSizeValues.cableList);
                                concatAll.AddRange(EditSizeValues.instances);


                                NameController nameController = new NameController(cableExistingList, doc);
                                // EditSize is modeless, so its changes reach the model through the
                                // EditEventLine external event instead of this command's context.
                                EditSize _editsize = new EditSize(ExternalEvent.Create(new EditEventLine()), uiapp, nameController.FindName(concatAll));
                                _editsize.Show();

                                // A second modeless form is opened alongside EditSize with its own
                                // external event handler.
                                new empty_form(ExternalEvent.Create(new ExHandlerGenericForm()), uiapp, commandData).Show();
                            #endregion
                            }
                            else
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                                        Language.Query("Please Select an Element which created by the VELVEREN Cable Tray PlugIn!"),
                                                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                return Result.Succeeded;
                            }

                        }
                        // Esc during the pick ends the command without a message.
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException) { }
                        catch (Exception ex)
                        {
                            // The exception message is passed back to Revit through the ref
                            // parameter, which Revit shows when Failed is returned.
                            message = ex.Message;
                            return Result.Failed;
                        }
                    }
                    else
                    {
                        // Brings the open EditSize window to the front and shows a notice instead
                        // of starting a second session.
                        System.Windows.Forms.Application.OpenForms.OfType<EditSize>().First().BringToFront();

                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        Language.Query("Please create account or Login"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    var frm = Helper.IsFormOpen("LoginForm");
                    if (frm is null)
                    {
                        LoginForm log = new LoginForm();
                        log.Show();
                    }
                    else
                    {
                        frm.BringToFront();
                    }
                }
            }
            // Reached also when the document is not a project, on cancel, and after the login
            // prompt.
            return Result.Succeeded;
        }

        /// <summary>
        /// Returns true only when element a has a "kontrol" value equal to parameter;
        /// LookupParameter returns null for a missing parameter, and the resulting exception is
        /// caught and turned into false.
        /// </summary>
        public bool CheckParameter(Element a, string parameter)
        {
            bool isok = false;
            try
            {

                // Plain string equality, so two null values also count as a match.
                if (a.LookupParameter("kontrol").AsString() == parameter)
                {
                    isok = true;
                    return true;
                }
            }
            catch
            {
                return false;
            }
            if (isok)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }

    #endregion
}
