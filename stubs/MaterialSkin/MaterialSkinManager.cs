// Stand-in for the MaterialSkin library: skin manager, colour scheme and palette enums.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace MaterialSkin
{
    public enum MouseState { HOVER, DOWN, OUT }
    public enum Primary { Red600 = 0xE53935, Red900 = 0xB71C1C, Indigo100 = 0xC5CAE9, Indigo500 = 0x3F51B5, Indigo700 = 0x303F9F }
    public enum Accent { Red200 = 0xFF5252, Pink200 = 0xFF4081 }
    public enum TextShade { WHITE = 0xFFFFFF, BLACK = 0x212121 }

    public interface IMaterialControl
    {
        int Depth { get; set; }
        MouseState MouseState { get; set; }
    }

    public class ColorScheme
    {
        public readonly Color PrimaryColor, DarkPrimaryColor, LightPrimaryColor, AccentColor, TextColor;
        public ColorScheme(Primary primary, Primary darkPrimary, Primary lightPrimary, Accent accent, TextShade textShade)
        {
            PrimaryColor = ToColor((int)primary);
            DarkPrimaryColor = ToColor((int)darkPrimary);
            LightPrimaryColor = ToColor((int)lightPrimary);
            AccentColor = ToColor((int)accent);
            TextColor = ToColor((int)textShade);
        }
        static Color ToColor(int rgb) => Color.FromArgb(255, Color.FromArgb(rgb));
    }

    public class MaterialSkinManager
    {
        public enum Themes { LIGHT, DARK }
        public enum fontType { H1, H2, H3, H4, H5, H6, Subtitle1, Subtitle2, Body1, Body2, Button, Caption, Overline }

        public static MaterialSkinManager Instance { get; } = new MaterialSkinManager();
        readonly List<MaterialForm> forms = new List<MaterialForm>();
        Themes theme = Themes.LIGHT;
        ColorScheme colorScheme = new ColorScheme(Primary.Indigo500, Primary.Indigo700, Primary.Indigo100, Accent.Pink200, TextShade.WHITE);

        public bool EnforceBackcolorOnAllComponents { get; set; }
        public Themes Theme { get => theme; set { theme = value; UpdateForms(); } }
        public ColorScheme ColorScheme { get => colorScheme; set { colorScheme = value; UpdateForms(); } }
        public Color BackgroundColor => theme == Themes.LIGHT ? Color.FromArgb(242, 242, 242) : Color.FromArgb(50, 50, 50);
        public Color CardColor => theme == Themes.LIGHT ? Color.White : Color.FromArgb(66, 66, 66);
        public Color TextColor => theme == Themes.LIGHT ? Color.FromArgb(33, 33, 33) : Color.White;

        public void AddFormToManage(MaterialForm form)
        {
            if (!forms.Contains(form)) forms.Add(form);
            Recolor(form);
        }

        void UpdateForms()
        {
            forms.RemoveAll(f => f.IsDisposed);
            foreach (var f in forms) Recolor(f);
        }

        void Recolor(MaterialForm form)
        {
            form.BackColor = BackgroundColor;
            form.ForeColor = TextColor;
            RecolorChildren(form, BackgroundColor);
            form.Invalidate(true);
        }

        void RecolorChildren(Control parent, Color back)
        {
            foreach (Control c in parent.Controls)
            {
                Color own = c is MaterialCard ? CardColor : back;
                if (c is MaterialButton b)
                {
                    bool filled = b.Type == MaterialButton.MaterialButtonType.Contained && b.HighEmphasis;
                    Color tone = b.UseAccentColor ? colorScheme.AccentColor : colorScheme.PrimaryColor;
                    b.BackColor = filled ? tone : back;
                    b.ForeColor = filled ? colorScheme.TextColor : b.UseAccentColor || b.NoAccentTextColor.IsEmpty ? tone : b.NoAccentTextColor;
                }
                else if (c is IMaterialControl)
                {
                    c.BackColor = own;
                    c.ForeColor = TextColor;
                }
                else if (EnforceBackcolorOnAllComponents && !(c is MaterialSnackBar))
                    c.BackColor = own;
                if (!(c is TextBoxBase) && !(c is ComboBox)) RecolorChildren(c, own);
            }
        }
    }
}

namespace MaterialSkin.Animations
{
    public enum AnimationType { Linear, EaseInOut, EaseOut, CustomQuadratic }
}
