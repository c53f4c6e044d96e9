using System.Drawing;
using System.IO;
using System.Net;

namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// Pictures of the buttons and product cards; a table holds a full address or a path under the server's address.
    /// </summary>
    public static class InterfacePictures
    {
        public static Bitmap InterfaceWebRequest(string pictureUrl)
        {
            string url = pictureUrl.StartsWith("http") ? pictureUrl : PlugIn_Info.Server_Url + pictureUrl;
            using (WebClient client = new WebClient())
            {
                return new Bitmap(new MemoryStream(client.DownloadData(url)));
            }
        }
    }
}
