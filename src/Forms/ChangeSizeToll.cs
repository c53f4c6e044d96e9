/*
 * Static mode and millimetre sizes passed from the form to the edit handler.
 */
namespace ZalraRel.Forms
{
    class ChangeSizeToll
    {
        public static bool flag { get; set; }
        public static double width { get; set; }
        public static double height { get; set; }
        public static double tickhness { get; set; }


    }
}
