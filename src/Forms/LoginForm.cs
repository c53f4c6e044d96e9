/*
 * Signs the user in by sending the entered e-mail and password to the login address. Only a reply
 * of "1" stores them through UserStatus, opens the plug-in's buttons and closes the window; any
 * other reply shows a message and keeps the window open.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using MaterialSkin.Controls;
using ZalraRel.Commands;
using ZalraRel.Commands.App.UI;
using ZalraRel.Forms.Components;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Sign-in window: the server checks the e-mail and password; a right pair is stored and
    /// enables the plug-in's buttons.
    /// </summary>
    public class LoginForm : MaterialForm
    {
        private System.ComponentModel.IContainer components;
        private VELVERENHeader velverenHeader1;
        private MaterialCard materialCard1;
        private MaterialTextBox2 emailTextBox;
        private MaterialTextBox2 passwordTextBox;
        private MaterialButton loginButton;
        private MaterialLabel messageLabel;
        private LinkLabel registerLink;
        private LinkLabel forgotPasswordLink;

        public LoginForm()
        {
            InitializeComponent();
            var initializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new Size(550, 450));
            initializer.Initialize();
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            // Empty fields are rejected here, before anything is sent to the server.
            if (emailTextBox.Text.Length == 0 || passwordTextBox.Text.Length == 0)
            {
                messageLabel.Text = Language.Query("Please enter your e-mail and password!");
                return;
            }
            // Escaping both values keeps an & or = typed in them from splitting the form body into
            // extra fields.
            string answer = Helper.Sorgu(PlugIn_Info.Server_Url + "/cabletray/structures/plugin/login.php",
                "email=" + Uri.EscapeDataString(emailTextBox.Text) + "&password=" + Uri.EscapeDataString(passwordTextBox.Text));
            // Trim lets a reply that carries surrounding whitespace or a line break still count as
            // "1".
            if (answer.Trim() != "1")
            {
                messageLabel.Text = Language.Query("Wrong e-mail or password!");
                return;
            }
            UserStatus.SetValues(emailTextBox.Text, passwordTextBox.Text, "1");
            Buttons.Close_or_Open_Buttons(true);
            Close();
        }

        private void registerLink_Click(object sender, EventArgs e)
        {
            // UseShellExecute = true makes Process.Start open the address with the system's
            // default handler, such as the browser, instead of trying to run it as a program file.
            Process.Start(new ProcessStartInfo { FileName = PlugIn_Info.registrationUrl, UseShellExecute = true });
        }

        private void forgotPasswordLink_Click(object sender, EventArgs e)
        {
            Process.Start(new ProcessStartInfo { FileName = PlugIn_Info.forgotPasswordUrl, UseShellExecute = true });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.velverenHeader1 = new VELVERENHeader();
            this.materialCard1 = new MaterialCard();
            this.emailTextBox = new MaterialTextBox2();
            this.passwordTextBox = new MaterialTextBox2();
            this.loginButton = new MaterialButton();
            this.messageLabel = new MaterialLabel();
            this.registerLink = new LinkLabel();
            this.forgotPasswordLink = new LinkLabel();
            this.materialCard1.SuspendLayout();
            this.SuspendLayout();
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Login";
            this.velverenHeader1.Location = new Point(3, 21);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Cable Tray Plug-In 1.0.1.4";
            this.velverenHeader1.Size = new Size(544, 110);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://www.vendor.example/";
            // 
            // materialCard1
            // 
            this.materialCard1.Controls.Add(this.emailTextBox);
            this.materialCard1.Controls.Add(this.passwordTextBox);
            this.materialCard1.Controls.Add(this.loginButton);
            this.materialCard1.Controls.Add(this.messageLabel);
            this.materialCard1.Controls.Add(this.registerLink);
            this.materialCard1.Controls.Add(this.forgotPasswordLink);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = DockStyle.Fill;
            this.materialCard1.Location = new Point(3, 131);
            this.materialCard1.Margin = new Padding(12);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new Padding(12);
            this.materialCard1.Size = new Size(544, 316);
            this.materialCard1.TabIndex = 1;
            // 
            // emailTextBox
            // 
            this.emailTextBox.Depth = 0;
            this.emailTextBox.Hint = "E-mail";
            this.emailTextBox.Location = new Point(15, 20);
            this.emailTextBox.Name = "emailTextBox";
            this.emailTextBox.Size = new Size(500, 48);
            this.emailTextBox.TabIndex = 0;
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Depth = 0;
            this.passwordTextBox.Hint = "Password";
            this.passwordTextBox.Location = new Point(15, 80);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Password = true;
            this.passwordTextBox.Size = new Size(500, 48);
            this.passwordTextBox.TabIndex = 1;
            // 
            // loginButton
            // 
            this.loginButton.AutoSize = false;
            this.loginButton.Cursor = Cursors.Hand;
            this.loginButton.Depth = 0;
            this.loginButton.HighEmphasis = true;
            this.loginButton.Location = new Point(15, 140);
            this.loginButton.Name = "loginButton";
            this.loginButton.Size = new Size(500, 36);
            this.loginButton.TabIndex = 2;
            this.loginButton.Text = "LOGIN";
            this.loginButton.Type = MaterialButton.MaterialButtonType.Contained;
            this.loginButton.Click += new EventHandler(this.loginButton_Click);
            // 
            // messageLabel
            // 
            this.messageLabel.Depth = 0;
            this.messageLabel.Location = new Point(15, 185);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new Size(500, 24);
            this.messageLabel.TabIndex = 3;
            // 
            // registerLink
            // 
            this.registerLink.AutoSize = true;
            this.registerLink.Location = new Point(15, 225);
            this.registerLink.Name = "registerLink";
            this.registerLink.TabIndex = 4;
            this.registerLink.Text = "Create an account";
            this.registerLink.Click += new EventHandler(this.registerLink_Click);
            // 
            // forgotPasswordLink
            // 
            this.forgotPasswordLink.AutoSize = true;
            this.forgotPasswordLink.Location = new Point(300, 225);
            this.forgotPasswordLink.Name = "forgotPasswordLink";
            this.forgotPasswordLink.TabIndex = 5;
            this.forgotPasswordLink.Text = "Forgot password?";
            this.forgotPasswordLink.Click += new EventHandler(this.forgotPasswordLink_Click);
            // 
            // LoginForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(550, 450);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            this.Name = "LoginForm";
            this.Padding = new Padding(3, 21, 3, 3);
            this.materialCard1.ResumeLayout(false);
            this.materialCard1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
