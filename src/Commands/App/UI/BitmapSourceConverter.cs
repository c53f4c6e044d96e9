using System;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using System.Windows;
using System.Drawing;
using System.Windows.Interop;

namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// Converts a GDI+ bitmap to a WPF bitmap source.
    /// </summary>
    public static class BitmapSourceConverter
    {
        public static BitmapSource ConvertFromImage(Bitmap image)
        {

            
            // IntPtr.Zero means no palette is passed. Int32Rect.Empty converts the whole bitmap,
            // and the empty size options keep its pixel size. The GDI bitmap is copied, so it is
            // deleted afterwards.
            IntPtr hBitmap = image.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);


    }
}
