using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// The tables the maker's server sends, each a JObject keyed by its table name.
    /// </summary>
    public static class ImportantJsons
    {
        public static JObject interfacebuttons;
        public static JObject product_groups;
        public static JObject dimensions;
        public static JObject productListForm;
        public static JObject cabletray_plugin_supportTypes;
        public static JObject material_types;
        public static JObject cable_tray_types;
        public static JObject service_types;

        public static void GetInformations()
        {
            interfacebuttons = Get("CableTray_PlugIn_Buttons");
            product_groups = Get("CableTray_PlugIn_Product_Groups");
            dimensions = Get("CableTray_PlugIn_Dimensions");
            productListForm = Get("CableTray_PlugIn_Product_List_Form");
            cabletray_plugin_supportTypes = Get("Busbar_CableTray_SupportTypes");
            material_types = Get("CableTray_PlugIn_MaterialTypes");
            cable_tray_types = Get("CableTray_PlugIn_CableTrayTypes");
            service_types = Get("CableTray_PlugIn_Service_Types");
        }

        public static JObject Get(string table)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return JObject.Parse(client.DownloadString(PlugIn_Info.Server_Url + "/cabletray/structures/plugin/jsons/" + table + ".json"));
            }
        }
    }
}
