/*
 * Times an operation with a per-instance Stopwatch and posts usage events to the plug-in server's
 * log endpoint. Callers start, stop and then read or show the elapsed time, and ClearTime resets
 * it for the next run. The three log methods send the same form-encoded POST, differing only in
 * fields and the case number: 1 for click, 2 for draw time, 3 for inserted element.
 */
using Autodesk.Revit.UI;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Security.Policy;
using System.Text;
namespace ZalraRel.Commands.App.UI
{
    public class Tracking
    {
        public string Main_Group_Name { get; set; }
        public string Plug_In_Name { get; set; }
        public string Email { get; set; }
        public TimeSpan Proces_Time { get; set; }
        public string Button_Name { get; set; }
    }
    public class UsageCalculater
    {
        /// <summary>
        /// Shared by all instances, so repeated log posts reuse one client.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Each instance owns its stopwatch. Calling Start after Stop resumes and adds to the
        /// earlier elapsed time rather than restarting.
        /// </summary>
        Stopwatch stopwatch = new Stopwatch();
        public void StartTracking()
        {
      stopwatch.Start();
        }
        public void StopTracking()
        {
            stopwatch.Stop();
        }
        public void ShowTime()
        {

            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Process Time : " + stopwatch.Elapsed.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

        }

        /// <summary>
        /// Readable while running or stopped; after ClearTime it returns zero.
        /// </summary>
        public TimeSpan Process_Time()
        {
           return stopwatch.Elapsed;
        }


        public void ClearTime()
        {
            stopwatch.Reset();

        }



        /// <summary>
        /// Each value is URL-encoded, so "A&amp;B" goes out as "A%26B" and cannot split the form.
        /// </summary>
        public void DrawLog(string email, string product_group, string plugin_name,string process_Time)
        {
            var url = PlugIn_Info.Server_Url + "/cabletray/structures/plugin/cabletray_plugin_post_log.php";

             var POSTString = "key=YOUR_API_KEY&log=log_info&"
                              + "email=" + WebUtility.UrlEncode(email)
                             + "&productGroupName=" + WebUtility.UrlEncode(product_group)
                             + "&pluginName=" + WebUtility.UrlEncode(plugin_name)
                             + "&drawTime=" + WebUtility.UrlEncode(process_Time)
                              + "&case=2";

            var content = new StringContent(POSTString, Encoding.UTF8, "application/x-www-form-urlencoded");
            // The task is not awaited, so the method returns once the send starts and never sees
            // the reply or a send error.
            httpClient.PostAsync(url, content);
        }

        /// <summary>
        /// Same request as DrawLog, but it carries productName instead of drawTime and uses case 3.
        /// </summary>
        public void InsertElementLog(string email, string product_group, string plugin_name, string productname)
        {
            var url = PlugIn_Info.Server_Url + "/cabletray/structures/plugin/cabletray_plugin_post_log.php";

             var POSTString = "key=YOUR_API_KEY&log=log_info&"
                              + "email=" + WebUtility.UrlEncode(email)
                             + "&productGroupName=" + WebUtility.UrlEncode(product_group)
                             + "&productName=" + WebUtility.UrlEncode(productname)
                             + "&pluginName=" + WebUtility.UrlEncode(plugin_name)
                              + "&case=3";

            var content = new StringContent(POSTString, Encoding.UTF8, "application/x-www-form-urlencoded");
            httpClient.PostAsync(url, content);


        
        }

        /// <summary>
        /// Case 1 marks a button click; the button name takes the place of a product or time.
        /// </summary>
        public void ClickLog(string email, string btn_name, string product_group, string plugin_name)
        {
            var url = PlugIn_Info.Server_Url + "/cabletray/structures/plugin/cabletray_plugin_post_log.php";

             var POSTString = "key=YOUR_API_KEY&log=log_info&"
                              + "email=" + WebUtility.UrlEncode(email)
                             + "&buttonName=" + WebUtility.UrlEncode(btn_name)
                             + "&productGroupName=" + WebUtility.UrlEncode(product_group)
                             + "&pluginName=" + WebUtility.UrlEncode(plugin_name)
                              + "&case=1";

           

            var content = new StringContent(POSTString, Encoding.UTF8, "application/x-www-form-urlencoded");
            httpClient.PostAsync(url, content);
       
        }
    }
}
