/*
 * Sign-in dialog that collects a user id, password and server URL, and fills in the id and server
 * from saved settings when it loads. OK is enabled only while all three fields are non-blank and
 * the server passes IsValidUrl. Clicking OK saves the id and server, but not the password. Setup
 * and Reset sit in the same spot, and the saved Id decides which one is shown. Setup runs
 * FormInitSystem and copies its server URL in, while Reset clears the settings and every field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AgileTimeTrackingCore.Properties;
using static Shared.Support;

namespace AgileTimeTrackingCore
{
    public class FormCredentials : Form
    {
        private IContainer components = null;
        private Label label1;
        private Label label2;
        private Button btnOK;
        private Button btnCancel;
        public TextBox txtUserId;
        public TextBox txtPassword;
        public TextBox txtServer;
        private Label label3;
        private Button btnSetup;
        private Button btnReset;

        public FormCredentials()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by all three text boxes, so each keystroke rechecks every field. Because
        /// &amp;&amp; stops at the first false, IsValidUrl is only reached when the server text is
        /// non-blank.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            btnOK.Enabled =
                txtUserId.Text.Trim() != "" &&
                txtPassword.Text.Trim() != "" &&
                txtServer.Text.Trim() != "" && IsValidUrl(txtServer.Text.Trim());
        }

        private void frmCredentials_Load(object sender, EventArgs e)
        {
            txtUserId.Text = Settings.Default.LastUserId;
            txtServer.Text = Settings.Default.ServerURL;
            btnSetup.Visible = Settings.Default.Id == 0;
            btnReset.Visible = !btnSetup.Visible;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Settings.Default.LastUserId = txtUserId.Text.Trim();
            Settings.Default.ServerURL = txtServer.Text.Trim();
            Settings.Default.Save();
        }

        private void btnSetup_Click(object sender, EventArgs e)
        {
            using FormInitSystem f = new FormInitSystem();
            f.ShowDialog();
            if (f.DialogResult == DialogResult.OK)
            {
                txtServer.Text = f.txtServerUrl.Text.Trim();
                txtUserId.Text = "admin";
                txtPassword.Focus();
            }
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            Settings.Default.Reset();
            txtPassword.Text = "";
            txtUserId.Text = "";
            txtServer.Text = "";
            btnSetup.Visible = true;
            btnReset.Visible = false;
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
            label1 = new Label();
            txtUserId = new TextBox();
            txtPassword = new TextBox();
            label2 = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            txtServer = new TextBox();
            label3 = new Label();
            btnSetup = new Button();
            btnReset = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(25, 27);
            label1.Name = "label1";
            label1.Size = new Size(64, 21);
            label1.TabIndex = 0;
            label1.Text = "User Id";
            // 
            // txtUserId
            // 
            txtUserId.Location = new Point(134, 24);
            txtUserId.MaxLength = 100;
            txtUserId.Name = "txtUserId";
            txtUserId.Size = new Size(285, 28);
            txtUserId.TabIndex = 0;
            txtUserId.TextChanged += OnTextChanged;
            // 
            // txtPassword
            // 
            txtPassword.Location = new Point(134, 68);
            txtPassword.MaxLength = 100;
            txtPassword.Name = "txtPassword";
            txtPassword.Size = new Size(285, 28);
            txtPassword.TabIndex = 1;
            txtPassword.UseSystemPasswordChar = true;
            txtPassword.TextChanged += OnTextChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(25, 71);
            label2.Name = "label2";
            label2.Size = new Size(81, 21);
            label2.TabIndex = 2;
            label2.Text = "Password";
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Enabled = false;
            btnOK.Location = new Point(209, 177);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(102, 35);
            btnOK.TabIndex = 2;
            btnOK.Text = "&OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(317, 177);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(102, 35);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // txtServer
            // 
            txtServer.Location = new Point(134, 116);
            txtServer.MaxLength = 100;
            txtServer.Name = "txtServer";
            txtServer.Size = new Size(285, 28);
            txtServer.TabIndex = 2;
            txtServer.TextChanged += OnTextChanged;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(25, 119);
            label3.Name = "label3";
            label3.Size = new Size(57, 21);
            label3.TabIndex = 5;
            label3.Text = "Server";
            // 
            // btnSetup
            // 
            btnSetup.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnSetup.Location = new Point(25, 177);
            btnSetup.Name = "btnSetup";
            btnSetup.Size = new Size(102, 35);
            btnSetup.TabIndex = 6;
            btnSetup.Text = "&Setup";
            btnSetup.UseVisualStyleBackColor = true;
            btnSetup.Click += btnSetup_Click;
            // 
            // btnReset
            // 
            btnReset.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnReset.Location = new Point(25, 177);
            btnReset.Name = "btnReset";
            btnReset.Size = new Size(102, 35);
            btnReset.TabIndex = 7;
            btnReset.Text = "&Reset";
            btnReset.UseVisualStyleBackColor = true;
            btnReset.Visible = false;
            btnReset.Click += btnReset_Click;
            // 
            // FormCredentials
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(9F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(447, 230);
            Controls.Add(btnReset);
            Controls.Add(btnSetup);
            Controls.Add(txtServer);
            Controls.Add(label3);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(txtPassword);
            Controls.Add(label2);
            Controls.Add(txtUserId);
            Controls.Add(label1);
            Font = new Font("Tahoma", 10.2F);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormCredentials";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Sign-in";
            Load += frmCredentials_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
