// Stand-in for the maker's web server (a small HttpListener server on 127.0.0.1): serves the files under
// its data folder (tables, pictures, version files; each folder named *.zip is served as that archive),
// records usage logs, signs in the accounts of accounts.json and writes the quantity spreadsheets.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using MiniExcelLibs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public class StandInServer
    {
        const string Plugin = "/cabletray/structures/plugin/";
        const string Quantities = "/cabletray/files/quantities/";
        readonly string dataDir, workDir;
        readonly HttpListener listener = new HttpListener();
        int fileCount;

        public string BaseUrl { get; }
        public List<Dictionary<string, string>> Logs { get; } = new List<Dictionary<string, string>>();
        public List<Dictionary<string, string>> Offers { get; } = new List<Dictionary<string, string>>();

        public StandInServer(string dataDir, string workDir, int port)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            this.workDir = Path.GetFullPath(workDir);
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
        }

        public void Start()
        {
            Directory.CreateDirectory(Path.Combine(workDir, "files"));
            foreach (string folder in Directory.GetDirectories(dataDir, "*.zip", SearchOption.AllDirectories))
            {
                string zip = workDir + folder.Substring(dataDir.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(zip));
                File.Delete(zip);
                ZipFile.CreateFromDirectory(folder, zip);
                File.SetLastWriteTimeUtc(zip, Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(File.GetLastWriteTimeUtc).DefaultIfEmpty(DateTime.UtcNow).Max());
            }
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch { return; }
                try { Handle(context); }
                catch (Exception ex) { Console.WriteLine(ex); context.Response.StatusCode = 500; }
                finally { context.Response.Close(); }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            Console.WriteLine(request.HttpMethod + " " + path);
            if (request.HttpMethod == "POST")
            {
                Dictionary<string, string> form = ReadForm(request);
                if (path == Plugin + "cabletray_plugin_post_log.php") Answer(context, Log(form));
                else if (path == Plugin + "login.php") Answer(context, Login(form));
                else if (path == Plugin + "quantity.php") Answer(context, Quantity(form));
                else context.Response.StatusCode = 404;
                return;
            }
            string file = path.StartsWith(Quantities) ? Inside(Path.Combine(workDir, "files"), path.Substring(Quantities.Length))
                : path.StartsWith("/cabletray/") ? Inside(workDir, path.Substring(1)) ?? Inside(dataDir, path.Substring(1)) : null;
            if (file == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = ContentType(file);
            context.Response.Headers.Set(HttpResponseHeader.LastModified, File.GetLastWriteTimeUtc(file).ToString("R"));
            byte[] body = File.ReadAllBytes(file);
            context.Response.ContentLength64 = body.Length;
            if (request.HttpMethod != "HEAD") context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// The existing file at the relative path under the folder, or null (also for paths leading out of it).
        /// </summary>
        static string Inside(string folder, string relative)
        {
            string full = Path.GetFullPath(Path.Combine(folder, relative));
            return full.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(full) ? full : null;
        }

        static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json": return "application/json; charset=utf-8";
                case ".png": return "image/png";
                case ".zip": return "application/zip";
                case ".xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case ".addin": return "application/xml; charset=utf-8";
                default: return "text/plain; charset=utf-8";
            }
        }

        /// <summary>
        /// Form fields as PHP reads them: pairs split at '&' and the first '=', then URL-decoded.
        /// </summary>
        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&').Where(p => p.Length > 0))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        static void Answer(HttpListenerContext context, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        string Record(List<Dictionary<string, string>> list, string fileName, Dictionary<string, string> form)
        {
            form.Remove("key");
            form["time"] = DateTime.Now.ToString("s");
            lock (list) list.Add(form);
            File.AppendAllText(Path.Combine(workDir, fileName), JsonConvert.SerializeObject(form) + Environment.NewLine);
            return "1";
        }

        string Log(Dictionary<string, string> form)
        {
            return Record(Logs, "logs.txt", form);
        }

        string Login(Dictionary<string, string> form)
        {
            JArray accounts = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "accounts.json")))["accounts"];
            string email, password;
            form.TryGetValue("email", out email);
            form.TryGetValue("password", out password);
            return accounts.Any(a => (string)a["email"] == email && (string)a["password"] == password) ? "1" : "0";
        }

        /// <summary>
        /// Columns are '|' separated; rows are "**" separated and their cells '|' separated. An offer request is
        /// recorded; otherwise the rows become an .xlsx (products sheet, supports sheet when sent) and its address is the answer.
        /// </summary>
        string Quantity(Dictionary<string, string> form)
        {
            if (Field(form, "forOffer") == "True")
            {
                Record(Offers, "offers.txt", form);
                return "Your offer request has been received.";
            }
            var sheets = new Dictionary<string, object> { ["Products"] = Table(Field(form, "columnContents"), Field(form, "rowContents")) };
            if (Field(form, "supportColumnContent").Length > 0)
            {
                sheets["Supports"] = Table(Field(form, "supportColumnContent"), Field(form, "supportRowContents"));
            }
            string name = "Quantity_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + Interlocked.Increment(ref fileCount) + ".xlsx";
            MiniExcel.SaveAs(Path.Combine(workDir, "files", name), sheets);
            return BaseUrl + Quantities + name;
        }

        static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : string.Empty;
        }

        static DataTable Table(string columns, string rows)
        {
            var table = new DataTable();
            foreach (string column in columns.Split('|'))
            {
                string name = column;
                for (int n = 2; table.Columns.Contains(name); n++) name = column + " (" + n + ")";
                table.Columns.Add(name, typeof(object));
            }
            foreach (string row in rows.Split(new[] { "**" }, StringSplitOptions.RemoveEmptyEntries))
            {
                double number;
                table.Rows.Add(row.Split('|').Take(table.Columns.Count)
                    .Select(cell => double.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : cell).ToArray());
            }
            return table;
        }
    }
}
