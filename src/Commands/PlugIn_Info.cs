/*
 * Static settings for the add-in's ribbon tab, panel, setup path, web links and server, each
 * starting empty. Version builds its download URLs on Server_Url.
 */
namespace ZalraRel.Commands
{
    class PlugIn_Info
    {
        public static string Tab_Name = string.Empty;
        public static string Panel_Name = string.Empty;
        public static string Setup_Path = string.Empty;
        public static string registrationUrl = string.Empty;
        public static string forgotPasswordUrl = string.Empty;
        public static string showUpdateInfo = string.Empty;
        public static string Server_Url = string.Empty;

    }
}
