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
            // and the empty size options keep its pixel size.
            return Imaging.CreateBitmapSourceFromHBitmap(
                image.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }


    }
}
