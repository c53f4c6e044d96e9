using MaterialSkin;

namespace ZalraRel.Commands
{
    /// <summary>
    /// The theme last chosen with a form's switch, kept for the session so every form opens in it.
    /// </summary>
    public static class FormTheme
    {
        private static MaterialSkinManager.Themes theme = MaterialSkinManager.Themes.LIGHT;

        public static void SetLightFormTheme()
        {
            theme = MaterialSkinManager.Themes.LIGHT;
        }

        public static void SetDarkFormTheme()
        {
            theme = MaterialSkinManager.Themes.DARK;
        }

        public static MaterialSkinManager.Themes GetTheme()
        {
            return theme;
        }
    }
}
