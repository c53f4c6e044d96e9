// Stand-in for the MaterialSkin library: its controls as plain Windows Forms controls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MaterialSkin.Controls
{
    public class MaterialForm : Form
    {
        public enum FormStyles { ActionBar_None, ActionBar_40, ActionBar_48, ActionBar_56, ActionBar_64, StatusAndActionBar_None }
        static readonly int[] actionBarHeights = { 0, 40, 48, 56, 64, 0 };
        FormStyles formStyle;
        public FormStyles FormStyle { get => formStyle; set { formStyle = value; Invalidate(); } }
        public bool Sizable
        {
            get => FormBorderStyle == FormBorderStyle.Sizable;
            set => FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
        }
        public MaterialForm() { DoubleBuffered = true; ResizeRedraw = true; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (formStyle == FormStyles.StatusAndActionBar_None) return;
            var cs = MaterialSkinManager.Instance.ColorScheme;
            int bar = actionBarHeights[(int)formStyle];
            using (var b = new SolidBrush(cs.DarkPrimaryColor)) e.Graphics.FillRectangle(b, 0, 0, ClientSize.Width, 24);
            if (bar == 0) return;
            using (var b = new SolidBrush(cs.PrimaryColor)) e.Graphics.FillRectangle(b, 0, 24, ClientSize.Width, bar);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(16, 24, ClientSize.Width - 32, bar), cs.TextColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }

    public class MaterialCard : Panel, IMaterialControl
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
    }

    public class MaterialLabel : Label, IMaterialControl
    {
        static readonly float[] sizes = { 96, 60, 48, 34, 24, 20, 16, 14, 14, 14, 14, 12, 12 };
        MaterialSkinManager.fontType fontType = MaterialSkinManager.fontType.Body1;
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public MaterialSkinManager.fontType FontType
        {
            get => fontType;
            set
            {
                fontType = value;
                bool bold = value >= MaterialSkinManager.fontType.H4 && value <= MaterialSkinManager.fontType.H6
                    || value == MaterialSkinManager.fontType.Subtitle2 || value == MaterialSkinManager.fontType.Button;
                Font = new Font("Roboto", sizes[(int)value], bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            }
        }
    }

    public class MaterialButton : Button, IMaterialControl
    {
        public enum MaterialButtonDensity { Default, Dense }
        public enum MaterialButtonType { Text, Outlined, Contained }
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public MaterialButtonDensity Density { get; set; }
        public MaterialButtonType Type { get; set; } = MaterialButtonType.Contained;
        public bool HighEmphasis { get; set; } = true;
        public bool UseAccentColor { get; set; }
        public Color NoAccentTextColor { get; set; }
        public Image Icon { get => Image; set { Image = value; ImageAlign = ContentAlignment.MiddleLeft; } }
        public MaterialButton() { FlatStyle = FlatStyle.Flat; FlatAppearance.BorderSize = 0; }
    }

    public class MaterialComboBox : ComboBox, IMaterialControl
    {
        int startIndex;
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public string Hint { get; set; } = "";
        public bool AutoResize { get; set; }
        public int StartIndex
        {
            get => startIndex;
            set { startIndex = value; if (value >= 0 && value < Items.Count) SelectedIndex = value; }
        }
        public MaterialComboBox() { DropDownStyle = ComboBoxStyle.DropDownList; DrawMode = DrawMode.OwnerDrawVariable; }

        protected override void OnMeasureItem(MeasureItemEventArgs e) { e.ItemHeight = ItemHeight; base.OnMeasureItem(e); }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            bool item = e.Index >= 0 && e.Index < Items.Count;
            TextRenderer.DrawText(e.Graphics, item ? GetItemText(Items[e.Index]) : Hint, Font, e.Bounds,
                item ? e.ForeColor : Color.Gray, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            base.OnDrawItem(e);
        }

        protected override void OnDropDown(EventArgs e)
        {
            if (AutoResize)
                foreach (object o in Items) DropDownWidth = Math.Max(DropDownWidth, TextRenderer.MeasureText(GetItemText(o), Font).Width + 24);
            base.OnDropDown(e);
        }
    }

    public class MaterialRadioButton : RadioButton, IMaterialControl
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public Point MouseLocation { get; set; }
        public bool Ripple { get; set; }
    }

    public class MaterialCheckbox : CheckBox, IMaterialControl
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public Point MouseLocation { get; set; }
        public bool Ripple { get; set; }
    }

    public class MaterialSwitch : CheckBox, IMaterialControl
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public Point MouseLocation { get; set; }
        public bool Ripple { get; set; }
    }

    // Text box with a hint shown while it is empty and unfocused.
    public class MaterialTextBoxBase : TextBox, IMaterialControl
    {
        readonly Label hint = new Label { ForeColor = Color.Gray, AutoSize = true, Location = new Point(1, 1), Visible = false };
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public bool AnimateReadOnly { get; set; }
        public string Hint { get => hint.Text; set { hint.Text = value; UpdateHint(); } }
        public bool Password { get => UseSystemPasswordChar; set => UseSystemPasswordChar = value; }
        public MaterialTextBoxBase() { Controls.Add(hint); hint.Click += (s, e) => Focus(); }

        void UpdateHint()
        {
            hint.Font = Font;
            hint.BackColor = BackColor;
            hint.Visible = TextLength == 0 && !Focused && hint.Text.Length > 0;
        }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); UpdateHint(); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); UpdateHint(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); UpdateHint(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); UpdateHint(); }
        protected override void OnBackColorChanged(EventArgs e) { base.OnBackColorChanged(e); UpdateHint(); }
    }

    public class MaterialTextBox : MaterialTextBoxBase { }

    public class MaterialTextBox2 : MaterialTextBoxBase
    {
        public Image LeadingIcon { get; set; }
        public Image TrailingIcon { get; set; }
        public string PrefixSuffixText { get; set; }
    }

    public class MaterialMultiLineTextBox2 : MaterialTextBoxBase
    {
        public MaterialMultiLineTextBox2() { Multiline = true; }
    }

    // Shows its text at the bottom of a form for its duration, and prints it.
    public class MaterialSnackBar : Label
    {
        readonly Timer timer = new Timer();
        public MaterialSnackBar(string text, int duration = 3000)
        {
            Text = text;
            timer.Interval = Math.Max(1, duration);
            timer.Tick += (s, e) => Close();
            BackColor = Color.FromArgb(50, 50, 50);
            ForeColor = Color.White;
            TextAlign = ContentAlignment.MiddleLeft;
            AutoEllipsis = true;
        }

        public void Show(Form form)
        {
            Console.WriteLine("SnackBar: " + Text);
            if (form == null || form.IsDisposed) return;
            Size = new Size(Math.Max(100, form.ClientSize.Width - 48), 48);
            Location = new Point(24, form.ClientSize.Height - Height - 16);
            Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            form.Controls.Add(this);
            BringToFront();
            timer.Start();
        }

        public void Close()
        {
            timer.Stop();
            timer.Dispose();
            Parent?.Controls.Remove(this);
            Dispose();
        }
    }
}
