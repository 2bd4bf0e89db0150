using System;
using System.Drawing;
using System.Windows.Forms;
using BraveRen;

namespace FenteRel
{
    partial class Form1
    {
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
            this.components = new System.ComponentModel.Container();
            this.pnlHeader = new PanelEx();
            this.label2 = new Label();
            this.lblVer = new Label();
            this.btnPathSettings = new Button();
            this.btnProxySettings = new Button();
            this.pnlViewPlaceHolder = new Panel();
            this.pnlLogin = new Panel();
            this.label1 = new Label();
            this.usernameFieldControlEmail = new UsernameFieldControl();
            this.pnlEmptyEmailError = new Panel();
            this.label18 = new Label();
            this.usernameFieldControlPassword = new UsernameFieldControl();
            this.pnlEmptyPasswordField = new Panel();
            this.label19 = new Label();
            this.pnlRememberPanel = new Panel();
            this.pnlLoginFailed = new Panel();
            this.lblLoginFailedError = new Label();
            this.btnLogin = new Button();
            this.label14 = new Label();
            this.btnSignInWithGoogle = new Button();
            this.btnSignInWithApple = new Button();
            this.btnSSOSign = new Button();
            this.pnlLoginSSO = new Panel();
            this.label12 = new Label();
            this.usernameFieldControlSSO = new UsernameFieldControl();
            this.pnlEmptyEmailAddressSSO = new Panel();
            this.label23 = new Label();
            this.pnlErrorLoginSSO = new Panel();
            this.lblLoginFailedErrorSSO = new Label();
            this.btnSSOLogin = new Button();
            this.pnlConnectionStatus = new Panel();
            this.label13 = new Label();
            this.pnlConnected = new Panel();
            this.lblMachineName = new Label();
            this.lblEmailAddress = new Label();
            this.lblReadyToConnectStatus = new Label();
            this.lblAccessDescription = new Label();
            this.rbEnableDisableAccess = new RadioButton();
            this.lbCancelRegisterRequest = new LinkLabel();
            this.pnlGLoading = new PanelEx();
            this.pictureBox4 = new PictureBox();
            this.pnlUpgrading = new PanelEx();
            this.pbUpdatingStatus = new PictureBox();
            this.lblUpdateStatus = new Label();
            this.pnlUpdateBanner = new PanelEx();
            this.label4 = new Label();
            this.btnUpdate = new Button();
            this.btnRemindLater = new Button();
            this.pnlTrailExpirationTicker = new Panel();
            this.lblLicExpireMsg = new Label();
            this.lblLicRemainingDays = new Label();
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.tsm_open = new ToolStripMenuItem();
            this.tsmPauseAccess = new ToolStripMenuItem();
            this.logoutToolStripMenuItem1 = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.pnlHeader.SuspendLayout();
            this.pnlViewPlaceHolder.SuspendLayout();
            this.pnlLogin.SuspendLayout();
            this.pnlEmptyEmailError.SuspendLayout();
            this.pnlEmptyPasswordField.SuspendLayout();
            this.pnlRememberPanel.SuspendLayout();
            this.pnlLoginFailed.SuspendLayout();
            this.pnlLoginSSO.SuspendLayout();
            this.pnlEmptyEmailAddressSSO.SuspendLayout();
            this.pnlErrorLoginSSO.SuspendLayout();
            this.pnlConnectionStatus.SuspendLayout();
            this.pnlConnected.SuspendLayout();
            this.pnlGLoading.SuspendLayout();
            this.pnlUpgrading.SuspendLayout();
            this.pnlUpdateBanner.SuspendLayout();
            this.pnlTrailExpirationTicker.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.label2);
            this.pnlHeader.Controls.Add(this.lblVer);
            this.pnlHeader.Controls.Add(this.btnPathSettings);
            this.pnlHeader.Controls.Add(this.btnProxySettings);
            this.pnlHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlHeader.BackColor = Color.FromArgb(0, 113, 188);
            this.pnlHeader.Location = new Point(0, 0);
            this.pnlHeader.Size = new Size(349, 50);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.MouseDown += new MouseEventHandler(this.Form1_MouseDown);
            // 
            // label2
            // 
            this.label2.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(10, 14);
            this.label2.Size = new Size(176, 22);
            this.label2.Text = "RemoteDesktop Agent";
            this.label2.Name = "label2";
            this.label2.MouseDown += new MouseEventHandler(this.Form1_MouseDown);
            // 
            // lblVer
            // 
            this.lblVer.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblVer.ForeColor = Color.White;
            this.lblVer.Location = new Point(170, 17);
            this.lblVer.Size = new Size(55, 18);
            this.lblVer.Text = "";
            this.lblVer.TextAlign = ContentAlignment.MiddleRight;
            this.lblVer.Name = "lblVer";
            // 
            // btnPathSettings
            // 
            this.btnPathSettings.BackColor = Color.FromArgb(20, 148, 206);
            this.btnPathSettings.FlatStyle = FlatStyle.Flat;
            this.btnPathSettings.ForeColor = Color.White;
            this.btnPathSettings.Location = new Point(228, 12);
            this.btnPathSettings.Size = new Size(55, 26);
            this.btnPathSettings.Text = "Paths";
            this.btnPathSettings.UseVisualStyleBackColor = false;
            this.btnPathSettings.Name = "btnPathSettings";
            this.btnPathSettings.Click += new EventHandler(this.BtnPathSettings_Click);
            // 
            // btnProxySettings
            // 
            this.btnProxySettings.BackColor = Color.FromArgb(20, 148, 206);
            this.btnProxySettings.FlatStyle = FlatStyle.Flat;
            this.btnProxySettings.ForeColor = Color.White;
            this.btnProxySettings.Location = new Point(287, 12);
            this.btnProxySettings.Size = new Size(55, 26);
            this.btnProxySettings.Text = "Proxy";
            this.btnProxySettings.UseVisualStyleBackColor = false;
            this.btnProxySettings.Name = "btnProxySettings";
            this.btnProxySettings.Click += new EventHandler(this.BtnProxySettings_Click);
            // 
            // pnlViewPlaceHolder
            // 
            this.pnlViewPlaceHolder.Controls.Add(this.pnlLogin);
            this.pnlViewPlaceHolder.Controls.Add(this.pnlLoginSSO);
            this.pnlViewPlaceHolder.Controls.Add(this.pnlConnectionStatus);
            this.pnlViewPlaceHolder.Controls.Add(this.pnlConnected);
            this.pnlViewPlaceHolder.Controls.Add(this.lbCancelRegisterRequest);
            this.pnlViewPlaceHolder.Controls.Add(this.pnlGLoading);
            this.pnlViewPlaceHolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlViewPlaceHolder.Location = new Point(0, 50);
            this.pnlViewPlaceHolder.Size = new Size(349, 461);
            this.pnlViewPlaceHolder.Name = "pnlViewPlaceHolder";
            // 
            // pnlLogin
            // 
            this.pnlLogin.Controls.Add(this.label1);
            this.pnlLogin.Controls.Add(this.usernameFieldControlEmail);
            this.pnlLogin.Controls.Add(this.pnlEmptyEmailError);
            this.pnlLogin.Controls.Add(this.usernameFieldControlPassword);
            this.pnlLogin.Controls.Add(this.pnlEmptyPasswordField);
            this.pnlLogin.Controls.Add(this.pnlRememberPanel);
            this.pnlLogin.Location = new Point(0, 0);
            this.pnlLogin.Size = new Size(349, 461);
            this.pnlLogin.Name = "pnlLogin";
            // 
            // label1
            // 
            this.label1.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(22, 15);
            this.label1.Size = new Size(300, 30);
            this.label1.Text = "Sign in to RemoteDesktop";
            this.label1.Name = "label1";
            // 
            // usernameFieldControlEmail
            // 
            this.usernameFieldControlEmail.Caption = "Email";
            this.usernameFieldControlEmail.Location = new Point(25, 60);
            this.usernameFieldControlEmail.Size = new Size(300, 30);
            this.usernameFieldControlEmail.Name = "usernameFieldControlEmail";
            this.usernameFieldControlEmail.LostFocusEvent += new EventHandler(this.UsernameFieldControlEmail_LostFocusEvent);
            // 
            // pnlEmptyEmailError
            // 
            this.pnlEmptyEmailError.Controls.Add(this.label18);
            this.pnlEmptyEmailError.Location = new Point(25, 92);
            this.pnlEmptyEmailError.Size = new Size(300, 20);
            this.pnlEmptyEmailError.Visible = false;
            this.pnlEmptyEmailError.Name = "pnlEmptyEmailError";
            // 
            // label18
            // 
            this.label18.ForeColor = Color.FromArgb(232, 17, 35);
            this.label18.Location = new Point(0, 0);
            this.label18.Size = new Size(300, 20);
            this.label18.Text = "Please enter your email address";
            this.label18.Name = "label18";
            // 
            // usernameFieldControlPassword
            // 
            this.usernameFieldControlPassword.Caption = "Password";
            this.usernameFieldControlPassword.Location = new Point(25, 115);
            this.usernameFieldControlPassword.Size = new Size(300, 30);
            this.usernameFieldControlPassword.UseSystemPasswordChar = true;
            this.usernameFieldControlPassword.Name = "usernameFieldControlPassword";
            this.usernameFieldControlPassword.LostFocusEvent += new EventHandler(this.UsernameFieldControlPassword_LostFocusEvent);
            // 
            // pnlEmptyPasswordField
            // 
            this.pnlEmptyPasswordField.Controls.Add(this.label19);
            this.pnlEmptyPasswordField.Location = new Point(25, 147);
            this.pnlEmptyPasswordField.Size = new Size(300, 20);
            this.pnlEmptyPasswordField.Visible = false;
            this.pnlEmptyPasswordField.Name = "pnlEmptyPasswordField";
            // 
            // label19
            // 
            this.label19.ForeColor = Color.FromArgb(232, 17, 35);
            this.label19.Location = new Point(0, 0);
            this.label19.Size = new Size(300, 20);
            this.label19.Text = "Please enter your password";
            this.label19.Name = "label19";
            // 
            // pnlRememberPanel
            // 
            this.pnlRememberPanel.Controls.Add(this.pnlLoginFailed);
            this.pnlRememberPanel.Controls.Add(this.btnLogin);
            this.pnlRememberPanel.Controls.Add(this.label14);
            this.pnlRememberPanel.Controls.Add(this.btnSignInWithGoogle);
            this.pnlRememberPanel.Controls.Add(this.btnSignInWithApple);
            this.pnlRememberPanel.Controls.Add(this.btnSSOSign);
            this.pnlRememberPanel.Location = new Point(25, 150);
            this.pnlRememberPanel.Size = new Size(300, 250);
            this.pnlRememberPanel.Name = "pnlRememberPanel";
            // 
            // pnlLoginFailed
            // 
            this.pnlLoginFailed.Controls.Add(this.lblLoginFailedError);
            this.pnlLoginFailed.Location = new Point(0, 0);
            this.pnlLoginFailed.Size = new Size(300, 40);
            this.pnlLoginFailed.Visible = false;
            this.pnlLoginFailed.Name = "pnlLoginFailed";
            // 
            // lblLoginFailedError
            // 
            this.lblLoginFailedError.ForeColor = Color.FromArgb(232, 17, 35);
            this.lblLoginFailedError.Location = new Point(0, 0);
            this.lblLoginFailedError.Size = new Size(300, 40);
            this.lblLoginFailedError.Text = "";
            this.lblLoginFailedError.Name = "lblLoginFailedError";
            // 
            // btnLogin
            // 
            this.btnLogin.BackColor = Color.FromArgb(0, 113, 188);
            this.btnLogin.FlatStyle = FlatStyle.Flat;
            this.btnLogin.ForeColor = Color.White;
            this.btnLogin.Location = new Point(0, 45);
            this.btnLogin.Size = new Size(300, 34);
            this.btnLogin.Text = "Sign in";
            this.btnLogin.UseVisualStyleBackColor = false;
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Click += new EventHandler(this.BtnLogin_Click);
            // 
            // label14
            // 
            this.label14.Location = new Point(0, 85);
            this.label14.Size = new Size(300, 22);
            this.label14.Text = "or";
            this.label14.TextAlign = ContentAlignment.MiddleCenter;
            this.label14.Name = "label14";
            // 
            // btnSignInWithGoogle
            // 
            this.btnSignInWithGoogle.BackColor = Color.White;
            this.btnSignInWithGoogle.FlatStyle = FlatStyle.Flat;
            this.btnSignInWithGoogle.ForeColor = Color.FromArgb(64, 64, 64);
            this.btnSignInWithGoogle.Location = new Point(0, 112);
            this.btnSignInWithGoogle.Size = new Size(300, 34);
            this.btnSignInWithGoogle.Text = "Sign in with Google";
            this.btnSignInWithGoogle.UseVisualStyleBackColor = false;
            this.btnSignInWithGoogle.Name = "btnSignInWithGoogle";
            this.btnSignInWithGoogle.Click += new EventHandler(this.BtnSignInWithGoogle_Click);
            // 
            // btnSignInWithApple
            // 
            this.btnSignInWithApple.BackColor = Color.Black;
            this.btnSignInWithApple.FlatStyle = FlatStyle.Flat;
            this.btnSignInWithApple.ForeColor = Color.White;
            this.btnSignInWithApple.Location = new Point(0, 152);
            this.btnSignInWithApple.Size = new Size(300, 34);
            this.btnSignInWithApple.Text = "Sign in with Apple";
            this.btnSignInWithApple.UseVisualStyleBackColor = false;
            this.btnSignInWithApple.Name = "btnSignInWithApple";
            this.btnSignInWithApple.Click += new EventHandler(this.BtnSignInWithApple_Click);
            // 
            // btnSSOSign
            // 
            this.btnSSOSign.BackColor = Color.White;
            this.btnSSOSign.FlatStyle = FlatStyle.Flat;
            this.btnSSOSign.ForeColor = Color.FromArgb(64, 64, 64);
            this.btnSSOSign.Location = new Point(0, 192);
            this.btnSSOSign.Size = new Size(300, 34);
            this.btnSSOSign.Text = "Sign in with SSO";
            this.btnSSOSign.UseVisualStyleBackColor = false;
            this.btnSSOSign.Name = "btnSSOSign";
            this.btnSSOSign.Click += new EventHandler(this.BtnSSOSign_Click);
            // 
            // pnlLoginSSO
            // 
            this.pnlLoginSSO.Controls.Add(this.label12);
            this.pnlLoginSSO.Controls.Add(this.usernameFieldControlSSO);
            this.pnlLoginSSO.Controls.Add(this.pnlEmptyEmailAddressSSO);
            this.pnlLoginSSO.Controls.Add(this.pnlErrorLoginSSO);
            this.pnlLoginSSO.Controls.Add(this.btnSSOLogin);
            this.pnlLoginSSO.Location = new Point(0, 0);
            this.pnlLoginSSO.Size = new Size(349, 461);
            this.pnlLoginSSO.Visible = false;
            this.pnlLoginSSO.Name = "pnlLoginSSO";
            // 
            // label12
            // 
            this.label12.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new Point(22, 15);
            this.label12.Size = new Size(300, 30);
            this.label12.Text = "Sign in with SSO";
            this.label12.Name = "label12";
            // 
            // usernameFieldControlSSO
            // 
            this.usernameFieldControlSSO.Caption = "Work email";
            this.usernameFieldControlSSO.Location = new Point(25, 60);
            this.usernameFieldControlSSO.Size = new Size(300, 30);
            this.usernameFieldControlSSO.Name = "usernameFieldControlSSO";
            // 
            // pnlEmptyEmailAddressSSO
            // 
            this.pnlEmptyEmailAddressSSO.Controls.Add(this.label23);
            this.pnlEmptyEmailAddressSSO.Location = new Point(25, 92);
            this.pnlEmptyEmailAddressSSO.Size = new Size(300, 20);
            this.pnlEmptyEmailAddressSSO.Visible = false;
            this.pnlEmptyEmailAddressSSO.Name = "pnlEmptyEmailAddressSSO";
            // 
            // label23
            // 
            this.label23.ForeColor = Color.FromArgb(232, 17, 35);
            this.label23.Location = new Point(0, 0);
            this.label23.Size = new Size(300, 20);
            this.label23.Text = "Please enter your email address";
            this.label23.Name = "label23";
            // 
            // pnlErrorLoginSSO
            // 
            this.pnlErrorLoginSSO.Controls.Add(this.lblLoginFailedErrorSSO);
            this.pnlErrorLoginSSO.Location = new Point(25, 115);
            this.pnlErrorLoginSSO.Size = new Size(300, 40);
            this.pnlErrorLoginSSO.Visible = false;
            this.pnlErrorLoginSSO.Name = "pnlErrorLoginSSO";
            // 
            // lblLoginFailedErrorSSO
            // 
            this.lblLoginFailedErrorSSO.ForeColor = Color.FromArgb(232, 17, 35);
            this.lblLoginFailedErrorSSO.Location = new Point(0, 0);
            this.lblLoginFailedErrorSSO.Size = new Size(300, 40);
            this.lblLoginFailedErrorSSO.Text = "";
            this.lblLoginFailedErrorSSO.Name = "lblLoginFailedErrorSSO";
            // 
            // btnSSOLogin
            // 
            this.btnSSOLogin.BackColor = Color.FromArgb(0, 113, 188);
            this.btnSSOLogin.FlatStyle = FlatStyle.Flat;
            this.btnSSOLogin.ForeColor = Color.White;
            this.btnSSOLogin.Location = new Point(25, 160);
            this.btnSSOLogin.Size = new Size(300, 34);
            this.btnSSOLogin.Text = "Continue";
            this.btnSSOLogin.UseVisualStyleBackColor = false;
            this.btnSSOLogin.Name = "btnSSOLogin";
            this.btnSSOLogin.Click += new EventHandler(this.BtnSSOLogin_Click);
            // 
            // pnlConnectionStatus
            // 
            this.pnlConnectionStatus.Controls.Add(this.label13);
            this.pnlConnectionStatus.Location = new Point(0, 0);
            this.pnlConnectionStatus.Size = new Size(349, 461);
            this.pnlConnectionStatus.Visible = false;
            this.pnlConnectionStatus.Name = "pnlConnectionStatus";
            // 
            // label13
            // 
            this.label13.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new Point(22, 180);
            this.label13.Size = new Size(305, 60);
            this.label13.Text = "Connecting to the RemoteDesktop service...";
            this.label13.TextAlign = ContentAlignment.MiddleCenter;
            this.label13.Name = "label13";
            // 
            // pnlConnected
            // 
            this.pnlConnected.Controls.Add(this.lblMachineName);
            this.pnlConnected.Controls.Add(this.lblEmailAddress);
            this.pnlConnected.Controls.Add(this.lblReadyToConnectStatus);
            this.pnlConnected.Controls.Add(this.lblAccessDescription);
            this.pnlConnected.Controls.Add(this.rbEnableDisableAccess);
            this.pnlConnected.Location = new Point(0, 0);
            this.pnlConnected.Size = new Size(349, 461);
            this.pnlConnected.Visible = false;
            this.pnlConnected.Name = "pnlConnected";
            // 
            // lblMachineName
            // 
            this.lblMachineName.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblMachineName.Location = new Point(22, 40);
            this.lblMachineName.Size = new Size(305, 30);
            this.lblMachineName.Text = "";
            this.lblMachineName.Name = "lblMachineName";
            // 
            // lblEmailAddress
            // 
            this.lblEmailAddress.Location = new Point(22, 75);
            this.lblEmailAddress.Size = new Size(305, 22);
            this.lblEmailAddress.Text = "";
            this.lblEmailAddress.Name = "lblEmailAddress";
            // 
            // lblReadyToConnectStatus
            // 
            this.lblReadyToConnectStatus.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblReadyToConnectStatus.Image = global::FenteRel_Temp.Properties.Resources.Ellipse_1;
            this.lblReadyToConnectStatus.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblReadyToConnectStatus.Location = new Point(22, 120);
            this.lblReadyToConnectStatus.Size = new Size(305, 30);
            this.lblReadyToConnectStatus.Text = "     Ready to Connect";
            this.lblReadyToConnectStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.lblReadyToConnectStatus.Name = "lblReadyToConnectStatus";
            // 
            // lblAccessDescription
            // 
            this.lblAccessDescription.Location = new Point(22, 160);
            this.lblAccessDescription.Size = new Size(305, 40);
            this.lblAccessDescription.Text = "Your computer is enabled for secure remote access";
            this.lblAccessDescription.Name = "lblAccessDescription";
            // 
            // rbEnableDisableAccess
            // 
            this.rbEnableDisableAccess.Appearance = Appearance.Button;
            this.rbEnableDisableAccess.AutoCheck = false;
            this.rbEnableDisableAccess.BackColor = Color.FromArgb(0, 113, 188);
            this.rbEnableDisableAccess.FlatStyle = FlatStyle.Flat;
            this.rbEnableDisableAccess.ForeColor = Color.White;
            this.rbEnableDisableAccess.Location = new Point(22, 215);
            this.rbEnableDisableAccess.Size = new Size(305, 34);
            this.rbEnableDisableAccess.Text = "Disable Remote Access";
            this.rbEnableDisableAccess.TextAlign = ContentAlignment.MiddleCenter;
            this.rbEnableDisableAccess.UseVisualStyleBackColor = false;
            this.rbEnableDisableAccess.Name = "rbEnableDisableAccess";
            this.rbEnableDisableAccess.Click += new EventHandler(this.EnableDisableAccess_Click);
            // 
            // lbCancelRegisterRequest
            // 
            this.lbCancelRegisterRequest.Location = new Point(25, 420);
            this.lbCancelRegisterRequest.Size = new Size(300, 22);
            this.lbCancelRegisterRequest.TabStop = true;
            this.lbCancelRegisterRequest.Text = "Cancel sign-in request";
            this.lbCancelRegisterRequest.TextAlign = ContentAlignment.MiddleLeft;
            this.lbCancelRegisterRequest.Visible = false;
            this.lbCancelRegisterRequest.Name = "lbCancelRegisterRequest";
            this.lbCancelRegisterRequest.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LbCancelRegisterRequest_LinkClicked);
            // 
            // pnlGLoading
            // 
            this.pnlGLoading.Controls.Add(this.pictureBox4);
            this.pnlGLoading.BackColor = Color.White;
            this.pnlGLoading.Location = new Point(0, 0);
            this.pnlGLoading.Size = new Size(349, 461);
            this.pnlGLoading.Visible = false;
            this.pnlGLoading.Name = "pnlGLoading";
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = global::FenteRel_Temp.Properties.Resources.bx_loader;
            this.pictureBox4.Location = new Point(142, 198);
            this.pictureBox4.Size = new Size(64, 64);
            this.pictureBox4.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox4.TabStop = false;
            this.pictureBox4.Name = "pictureBox4";
            // 
            // pnlUpgrading
            // 
            this.pnlUpgrading.Controls.Add(this.pbUpdatingStatus);
            this.pnlUpgrading.Controls.Add(this.lblUpdateStatus);
            this.pnlUpgrading.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlUpgrading.BackColor = Color.FromArgb(240, 246, 250);
            this.pnlUpgrading.Location = new Point(0, 511);
            this.pnlUpgrading.Size = new Size(349, 50);
            this.pnlUpgrading.Visible = false;
            this.pnlUpgrading.Name = "pnlUpgrading";
            // 
            // pbUpdatingStatus
            // 
            this.pbUpdatingStatus.Location = new Point(12, 13);
            this.pbUpdatingStatus.Size = new Size(24, 24);
            this.pbUpdatingStatus.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbUpdatingStatus.TabStop = false;
            this.pbUpdatingStatus.Name = "pbUpdatingStatus";
            // 
            // lblUpdateStatus
            // 
            this.lblUpdateStatus.Location = new Point(42, 10);
            this.lblUpdateStatus.Size = new Size(300, 30);
            this.lblUpdateStatus.Text = "";
            this.lblUpdateStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.lblUpdateStatus.Name = "lblUpdateStatus";
            // 
            // pnlUpdateBanner
            // 
            this.pnlUpdateBanner.Controls.Add(this.label4);
            this.pnlUpdateBanner.Controls.Add(this.btnUpdate);
            this.pnlUpdateBanner.Controls.Add(this.btnRemindLater);
            this.pnlUpdateBanner.BackColor = Color.FromArgb(255, 248, 225);
            this.pnlUpdateBanner.Dock = DockStyle.Bottom;
            this.pnlUpdateBanner.Location = new Point(0, 473);
            this.pnlUpdateBanner.Size = new Size(349, 88);
            this.pnlUpdateBanner.Visible = false;
            this.pnlUpdateBanner.Name = "pnlUpdateBanner";
            // 
            // label4
            // 
            this.label4.Location = new Point(12, 8);
            this.label4.Size = new Size(325, 36);
            this.label4.Text = "A new version of RemoteDesktop Agent is available.";
            this.label4.Name = "label4";
            // 
            // btnUpdate
            // 
            this.btnUpdate.BackColor = Color.FromArgb(0, 113, 188);
            this.btnUpdate.FlatStyle = FlatStyle.Flat;
            this.btnUpdate.ForeColor = Color.White;
            this.btnUpdate.Location = new Point(12, 48);
            this.btnUpdate.Size = new Size(150, 30);
            this.btnUpdate.Text = "Update now";
            this.btnUpdate.UseVisualStyleBackColor = false;
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Click += new EventHandler(this.BtnUpdate_Click);
            // 
            // btnRemindLater
            // 
            this.btnRemindLater.BackColor = Color.White;
            this.btnRemindLater.FlatStyle = FlatStyle.Flat;
            this.btnRemindLater.ForeColor = Color.FromArgb(64, 64, 64);
            this.btnRemindLater.Location = new Point(175, 48);
            this.btnRemindLater.Size = new Size(160, 30);
            this.btnRemindLater.Text = "Remind me later";
            this.btnRemindLater.UseVisualStyleBackColor = false;
            this.btnRemindLater.Name = "btnRemindLater";
            this.btnRemindLater.Click += new EventHandler(this.BtnRemindLater_Click);
            // 
            // pnlTrailExpirationTicker
            // 
            this.pnlTrailExpirationTicker.Controls.Add(this.lblLicExpireMsg);
            this.pnlTrailExpirationTicker.Controls.Add(this.lblLicRemainingDays);
            this.pnlTrailExpirationTicker.BackColor = Color.FromArgb(255, 248, 225);
            this.pnlTrailExpirationTicker.Dock = DockStyle.Bottom;
            this.pnlTrailExpirationTicker.Location = new Point(0, 473);
            this.pnlTrailExpirationTicker.Size = new Size(349, 88);
            this.pnlTrailExpirationTicker.Visible = false;
            this.pnlTrailExpirationTicker.Name = "pnlTrailExpirationTicker";
            // 
            // lblLicExpireMsg
            // 
            this.lblLicExpireMsg.Location = new Point(12, 8);
            this.lblLicExpireMsg.Size = new Size(325, 40);
            this.lblLicExpireMsg.Text = "";
            this.lblLicExpireMsg.Name = "lblLicExpireMsg";
            // 
            // lblLicRemainingDays
            // 
            this.lblLicRemainingDays.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblLicRemainingDays.Location = new Point(12, 50);
            this.lblLicRemainingDays.Size = new Size(325, 30);
            this.lblLicRemainingDays.Text = "";
            this.lblLicRemainingDays.Name = "lblLicRemainingDays";
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = global::FenteRel_Temp.Properties.Resources.RemoteDesktop;
            this.notifyIcon1.Text = "RemoteDesktop Agent";
            this.notifyIcon1.Visible = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.tsm_open,
            this.tsmPauseAccess,
            this.logoutToolStripMenuItem1,
            this.exitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            // 
            // tsm_open
            // 
            this.tsm_open.Name = "tsm_open";
            this.tsm_open.Text = "Open";
            this.tsm_open.Click += new EventHandler(this.Tsm_open_Click);
            // 
            // tsmPauseAccess
            // 
            this.tsmPauseAccess.Name = "tsmPauseAccess";
            this.tsmPauseAccess.Text = "Disable Remote Access";
            this.tsmPauseAccess.Click += new EventHandler(this.EnableDisableAccess_Click);
            // 
            // logoutToolStripMenuItem1
            // 
            this.logoutToolStripMenuItem1.Name = "logoutToolStripMenuItem1";
            this.logoutToolStripMenuItem1.Text = "Sign out";
            this.logoutToolStripMenuItem1.Click += new EventHandler(this.LogoutToolStripMenuItem1_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.ExitToolStripMenuItem_Click);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker_DoWork);
            // 
            // Form1
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.ClientSize = new Size(349, 561);
            this.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = Color.FromArgb(64, 64, 64);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.pnlViewPlaceHolder);
            this.Controls.Add(this.pnlUpgrading);
            this.Controls.Add(this.pnlUpdateBanner);
            this.Controls.Add(this.pnlTrailExpirationTicker);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = global::FenteRel_Temp.Properties.Resources.RemoteDesktop;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "RemoteDesktop Agent";
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            this.pnlHeader.ResumeLayout(false);
            this.pnlViewPlaceHolder.ResumeLayout(false);
            this.pnlLogin.ResumeLayout(false);
            this.pnlEmptyEmailError.ResumeLayout(false);
            this.pnlEmptyPasswordField.ResumeLayout(false);
            this.pnlRememberPanel.ResumeLayout(false);
            this.pnlLoginFailed.ResumeLayout(false);
            this.pnlLoginSSO.ResumeLayout(false);
            this.pnlEmptyEmailAddressSSO.ResumeLayout(false);
            this.pnlErrorLoginSSO.ResumeLayout(false);
            this.pnlConnectionStatus.ResumeLayout(false);
            this.pnlConnected.ResumeLayout(false);
            this.pnlGLoading.ResumeLayout(false);
            this.pnlUpgrading.ResumeLayout(false);
            this.pnlUpdateBanner.ResumeLayout(false);
            this.pnlTrailExpirationTicker.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
