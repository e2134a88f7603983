namespace SiENotifier
{
    partial class OfflineAuthorization
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OfflineAuthorization));
            this.contactAdminLabel = new System.Windows.Forms.Label();
            this.contactInfoLabel = new System.Windows.Forms.Label();
            this.selectDeviceLabel = new System.Windows.Forms.Label();
            this.listViewDevices = new System.Windows.Forms.ListView();
            this.deviceName = new System.Windows.Forms.ColumnHeader();
            this.adminCodeLabel = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.labelLastConnection = new System.Windows.Forms.Label();
            this.labelEppVersion = new System.Windows.Forms.Label();
            this.textBoxAdminCode = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonEnter = new System.Windows.Forms.Button();
            this.labelLastConnectionValue = new System.Windows.Forms.Label();
            this.labelEppVersionValue = new System.Windows.Forms.Label();
            this.featureNameLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // contactAdminLabel
            // 
            this.contactAdminLabel.BackColor = System.Drawing.Color.Transparent;
            this.contactAdminLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contactAdminLabel.ForeColor = System.Drawing.Color.FromArgb(96, 96, 96);
            this.contactAdminLabel.Location = new System.Drawing.Point(12, 369);
            this.contactAdminLabel.Name = "contactAdminLabel";
            this.contactAdminLabel.Size = new System.Drawing.Size(296, 14);
            this.contactAdminLabel.TabIndex = 1;
            this.contactAdminLabel.Text = "To authorize a device contact your administrator.";
            // 
            // contactInfoLabel
            // 
            this.contactInfoLabel.BackColor = System.Drawing.Color.Transparent;
            this.contactInfoLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contactInfoLabel.ForeColor = System.Drawing.Color.FromArgb(96, 96, 96);
            this.contactInfoLabel.Location = new System.Drawing.Point(12, 383);
            this.contactInfoLabel.Name = "contactInfoLabel";
            this.contactInfoLabel.Size = new System.Drawing.Size(81, 14);
            this.contactInfoLabel.TabIndex = 2;
            this.contactInfoLabel.Text = "Contact info:";
            // 
            // selectDeviceLabel
            // 
            this.selectDeviceLabel.AutoSize = true;
            this.selectDeviceLabel.BackColor = System.Drawing.Color.Transparent;
            this.selectDeviceLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectDeviceLabel.Location = new System.Drawing.Point(16, 105);
            this.selectDeviceLabel.Name = "selectDeviceLabel";
            this.selectDeviceLabel.Size = new System.Drawing.Size(85, 13);
            this.selectDeviceLabel.TabIndex = 3;
            this.selectDeviceLabel.Text = "Select Device";
            // 
            // listViewDevices
            // 
            this.listViewDevices.BackColor = System.Drawing.Color.White;
            this.listViewDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.deviceName});
            this.listViewDevices.FullRowSelect = true;
            this.listViewDevices.HideSelection = false;
            this.listViewDevices.Location = new System.Drawing.Point(16, 121);
            this.listViewDevices.MultiSelect = false;
            this.listViewDevices.Name = "listViewDevices";
            this.listViewDevices.Size = new System.Drawing.Size(290, 118);
            this.listViewDevices.TabIndex = 4;
            this.listViewDevices.UseCompatibleStateImageBehavior = false;
            this.listViewDevices.View = System.Windows.Forms.View.Details;
            this.listViewDevices.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewDevices_ItemSelectionChanged);
            // 
            // deviceName
            // 
            this.deviceName.Text = "Device";
            this.deviceName.Width = 285;
            // 
            // adminCodeLabel
            // 
            this.adminCodeLabel.AutoSize = true;
            this.adminCodeLabel.BackColor = System.Drawing.Color.Transparent;
            this.adminCodeLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.adminCodeLabel.Location = new System.Drawing.Point(13, 265);
            this.adminCodeLabel.Name = "adminCodeLabel";
            this.adminCodeLabel.Size = new System.Drawing.Size(138, 13);
            this.adminCodeLabel.TabIndex = 5;
            this.adminCodeLabel.Text = "Code for Administrator";
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.BackColor = System.Drawing.Color.Transparent;
            this.passwordLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.passwordLabel.Location = new System.Drawing.Point(16, 296);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(61, 13);
            this.passwordLabel.TabIndex = 6;
            this.passwordLabel.Text = "Password";
            // 
            // labelLastConnection
            // 
            this.labelLastConnection.BackColor = System.Drawing.Color.Transparent;
            this.labelLastConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLastConnection.ForeColor = System.Drawing.Color.FromArgb(161, 161, 161);
            this.labelLastConnection.Location = new System.Drawing.Point(12, 418);
            this.labelLastConnection.Name = "labelLastConnection";
            this.labelLastConnection.Size = new System.Drawing.Size(157, 13);
            this.labelLastConnection.TabIndex = 7;
            this.labelLastConnection.Text = "Last server connection at:";
            // 
            // labelEppVersion
            // 
            this.labelEppVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelEppVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEppVersion.ForeColor = System.Drawing.Color.FromArgb(161, 161, 161);
            this.labelEppVersion.Location = new System.Drawing.Point(12, 433);
            this.labelEppVersion.Name = "labelEppVersion";
            this.labelEppVersion.Size = new System.Drawing.Size(166, 13);
            this.labelEppVersion.TabIndex = 8;
            this.labelEppVersion.Text = "Endpoint Protector Client Version";
            // 
            // textBoxAdminCode
            // 
            this.textBoxAdminCode.BackColor = System.Drawing.Color.FromArgb(225, 221, 250);
            this.textBoxAdminCode.Location = new System.Drawing.Point(156, 262);
            this.textBoxAdminCode.Name = "textBoxAdminCode";
            this.textBoxAdminCode.ReadOnly = true;
            this.textBoxAdminCode.Size = new System.Drawing.Size(131, 20);
            this.textBoxAdminCode.TabIndex = 9;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(156, 293);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(131, 20);
            this.textBoxPassword.TabIndex = 10;
            // 
            // buttonEnter
            // 
            this.buttonEnter.BackColor = System.Drawing.Color.Transparent;
            this.buttonEnter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.buttonEnter.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonEnter.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(159, 169, 181);
            this.buttonEnter.FlatAppearance.BorderSize = 0;
            this.buttonEnter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEnter.Image = global::SiENotifier.Properties.Resources.enter_button;
            this.buttonEnter.Location = new System.Drawing.Point(107, 324);
            this.buttonEnter.Name = "buttonEnter";
            this.buttonEnter.Size = new System.Drawing.Size(109, 25);
            this.buttonEnter.TabIndex = 11;
            this.buttonEnter.Text = "&Enter";
            this.buttonEnter.UseVisualStyleBackColor = false;
            // 
            // labelLastConnectionValue
            // 
            this.labelLastConnectionValue.BackColor = System.Drawing.Color.Transparent;
            this.labelLastConnectionValue.ForeColor = System.Drawing.Color.FromArgb(161, 161, 161);
            this.labelLastConnectionValue.Location = new System.Drawing.Point(174, 418);
            this.labelLastConnectionValue.Name = "labelLastConnectionValue";
            this.labelLastConnectionValue.Size = new System.Drawing.Size(146, 13);
            this.labelLastConnectionValue.TabIndex = 14;
            this.labelLastConnectionValue.Text = "-";
            // 
            // labelEppVersionValue
            // 
            this.labelEppVersionValue.BackColor = System.Drawing.Color.Transparent;
            this.labelEppVersionValue.ForeColor = System.Drawing.Color.FromArgb(161, 161, 161);
            this.labelEppVersionValue.Location = new System.Drawing.Point(174, 433);
            this.labelEppVersionValue.Name = "labelEppVersionValue";
            this.labelEppVersionValue.Size = new System.Drawing.Size(146, 13);
            this.labelEppVersionValue.TabIndex = 15;
            this.labelEppVersionValue.Text = "3.0.3.0";
            // 
            // featureNameLabel
            // 
            this.featureNameLabel.AutoSize = true;
            this.featureNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.featureNameLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.featureNameLabel.ForeColor = System.Drawing.Color.White;
            this.featureNameLabel.Location = new System.Drawing.Point(16, 81);
            this.featureNameLabel.Name = "featureNameLabel";
            this.featureNameLabel.Size = new System.Drawing.Size(166, 13);
            this.featureNameLabel.TabIndex = 15;
            this.featureNameLabel.Text = "Offline Device Authorization";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(14, 360);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(293, 1);
            this.label2.TabIndex = 16;
            this.label2.Text = "label2";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.FromArgb(0, 143, 221);
            this.label6.Location = new System.Drawing.Point(90, 383);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(216, 14);
            this.label6.TabIndex = 17;
            this.label6.Text = "<not set>";
            // 
            // buttonClose
            // 
            this.buttonClose.BackColor = System.Drawing.Color.Transparent;
            this.buttonClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(159, 169, 181);
            this.buttonClose.FlatAppearance.BorderSize = 0;
            this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClose.Image = global::SiENotifier.Properties.Resources.close_button_normal;
            this.buttonClose.Location = new System.Drawing.Point(295, 6);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(20, 19);
            this.buttonClose.TabIndex = 18;
            this.buttonClose.UseVisualStyleBackColor = false;
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Cursor = System.Windows.Forms.Cursors.Default;
            this.label7.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.Color.FromArgb(0, 143, 221);
            this.label7.Location = new System.Drawing.Point(91, 402);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(216, 14);
            this.label7.TabIndex = 19;
            this.label7.Text = "-";
            this.label7.Click += new System.EventHandler(this.label7_Click);
            // 
            // OfflineAuthorization
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(225, 221, 250);
            this.BackgroundImage = global::SiENotifier.Properties.Resources.epp_offline;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(320, 458);
            this.ControlBox = false;
            this.Controls.Add(this.label7);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.featureNameLabel);
            this.Controls.Add(this.labelEppVersionValue);
            this.Controls.Add(this.labelLastConnectionValue);
            this.Controls.Add(this.buttonEnter);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.textBoxAdminCode);
            this.Controls.Add(this.labelEppVersion);
            this.Controls.Add(this.labelLastConnection);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.adminCodeLabel);
            this.Controls.Add(this.listViewDevices);
            this.Controls.Add(this.selectDeviceLabel);
            this.Controls.Add(this.contactInfoLabel);
            this.Controls.Add(this.contactAdminLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OfflineAuthorization";
            this.ShowInTaskbar = false;
            this.Text = "Offline Device Authorization";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.OfflineAuthorization_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OfflineAuthorization_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label contactAdminLabel;
        private System.Windows.Forms.Label contactInfoLabel;
        private System.Windows.Forms.Label selectDeviceLabel;
        private System.Windows.Forms.ListView listViewDevices;
        private System.Windows.Forms.Label adminCodeLabel;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.Label labelLastConnection;
        private System.Windows.Forms.Label labelEppVersion;
        private System.Windows.Forms.TextBox textBoxAdminCode;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Button buttonEnter;
        private System.Windows.Forms.ColumnHeader deviceName;
        private System.Windows.Forms.Label labelLastConnectionValue;
        private System.Windows.Forms.Label labelEppVersionValue;
        private System.Windows.Forms.Label featureNameLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label label7;
    }
}
