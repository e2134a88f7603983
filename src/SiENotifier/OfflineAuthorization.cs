/*
 * Shows a borderless, always-on-top dialog that lists devices reported by the local service, so
 * the user can pick one, read its code for the administrator and type a password. On load it asks
 * SieServiceCommunicator for the device list and the system info, fills the list with striped rows
 * padded by blank ones, and translates every label. Selecting a row puts the device string in the
 * read-only code box and builds selectedDeviceCode, a colon-joined record that label7_Click later
 * splits to compose a mailto request. Closing with OK is refused until a device row is selected;
 * selectedDeviceCode and GetPassword() are public for reading afterwards.
 */
using System;
using System.Collections.Generic;
using PRIDEVIO;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using Microsoft.Win32;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Text;
using Languages;

namespace SiENotifier
{
    public partial class OfflineAuthorization : Form
    {
        /// <summary>
        /// Set by listViewDevices_ItemSelectionChanged and set to null when a row without a device
        /// is selected; FormClosing refuses OK while it is null.
        /// </summary>
        public string selectedDeviceCode;

        /// <summary>
        /// Win32 window-class accessors, used only by the constructor to add a drop shadow to the
        /// window class.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetClassLong")]
        public static extern int GetClassLong(IntPtr hwnd, int nIndex);

        [DllImport("user32", EntryPoint = "SetClassLong")]
        public static extern int SetClassLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// GCL_STYLE selects the class style slot, and CS_DROPSHADOW is the drop-shadow class style
        /// bit.
        /// </summary>
        private const int GCL_STYLE = -26;
        private const int CS_DROPSHADOW = 0x00020000;

        public OfflineAuthorization()
        {
            InitializeComponent();
            // Reading this.Handle creates the window handle if needed; the current style is ORed
            // with the shadow bit so no other class style bits are lost.
            int classStyle = GetClassLong(this.Handle, GCL_STYLE);
            SetClassLong(this.Handle, GCL_STYLE, classStyle | CS_DROPSHADOW);
        }

        private void OfflineAuthorization_Load(object sender, EventArgs e)
        {
            // Application names starting with "My" get the alternate background image in place of
            // the designer one.
            if (ProjectSettings.ApplicationName.StartsWith("My"))
            {
                Image myImg = global::SiENotifier.Properties.Resources.my_epp_offline;
                this.BackgroundImage = myImg;
            }

            Screen screen = Screen.PrimaryScreen;
            // Places the form at the bottom-right with a 20 px margin. For example, a 1920x1040
            // working area at (0, 0) and a 320x458 form give (1580, 562).
            this.Location = new System.Drawing.Point(screen.WorkingArea.Right - Size.Width - 20, screen.WorkingArea.Bottom - Size.Height - 20);

            // Hides the single "Device" column header so the list shows only rows.
            this.listViewDevices.HeaderStyle = ColumnHeaderStyle.None;

            // LoadDevices returns null when the service reply starts with "ERROR", and the list
            // then holds only blank rows.
            List<UsbDevice2> devices = this.LoadDevices();
            this.listViewDevices.Items.Clear();
            int counter = 0;
            if (devices != null)
            {
                foreach (UsbDevice2 device in devices)
                {
                    ListViewItem item = new ListViewItem(new string[1] { device.name });
                    item.Tag = device;
                    // The post-increment tests the old value, so rows at odd indexes get the tint;
                    // with three devices only row 1 is tinted.
                    if (counter++ % 2 == 1)
                    {
                        item.BackColor = System.Drawing.Color.FromArgb(242, 242, 254);
                    }
                    item.ForeColor = System.Drawing.Color.FromArgb(76, 76, 76);
                    this.listViewDevices.Items.Add(item);
                }
            }
            // Pads the list to 8 rows, continuing the stripes from where the devices stopped; with
            // three devices rows 3 to 7 are added and 3, 5 and 7 tinted. With eight or more
            // devices nothing is added.
            for (; counter < 8; counter++)
            {
                ListViewItem item = new ListViewItem(new string[1] { "" });
                // A null Tag marks a padding row, which the selection handler treats as no device.
                item.Tag = null;
                if (counter % 2 == 1)
                {
                    item.BackColor = System.Drawing.Color.FromArgb(242, 242, 254);
                }
                item.ForeColor = System.Drawing.Color.FromArgb(76, 76, 76);
                this.listViewDevices.Items.Add(item);
            }
            
            textBoxAdminCode.Text = "";
            textBoxPassword.Text = "";

            LanguagesManager languagesManager = LanguagesManager.GetInstance();

            // Builds "<application name> " followed by the translated "Version: " text; the
            // version number goes in the separate value label.
            String tmp = ProjectSettings.ApplicationName;
            tmp += " ";
            tmp += languagesManager.Translate("OfflinePassword", "version", "Version: ");
            labelEppVersion.Text = tmp;
            labelEppVersionValue.Text = ProjectSettings.ApplicationVersion;

            SieServiceCommunicator nw = new SieServiceCommunicator();

            // The reply is newline-separated lines of tab-separated key/value pairs. A reply
            // beginning with "ERROR" skips all of it, so the last-connection value stays "-" and
            // both contact labels keep their designer text.
            String reply = nw.GetReplyTo("GET:SYSTEMINFO");
            String admin_phone = "";
            String admin_email = "";
            if (reply.IndexOf("ERROR") != 0)
            {
                char[] delimiterChars = { '\n' };
                char[] delimiterChars2 = { '\t' };
                string[] sysInfoParts = reply.Split(delimiterChars);
                string[] keyvalue;
                foreach (String part in sysInfoParts)
                {
                    keyvalue = part.Split(delimiterChars2);
                    // Lines with fewer than two fields are ignored, and fields after the second
                    // are dropped.
                    if (keyvalue.Length >= 2)
                    {
                        if (keyvalue[0].Equals("last_connected"))
                        {
                            labelLastConnection.Text = languagesManager.Translate("OfflinePassword", "lastServerConnection", "Last server connection at:");
                            // Only the literal "Never" goes through translation, with the value
                            // itself as fallback; any other value is shown as received.
                            if (keyvalue[1] == "Never")
                                labelLastConnectionValue.Text
                                    = languagesManager.Translate("OfflinePassword", "lastConectedNeverText", keyvalue[1]);
                            else
                                labelLastConnectionValue.Text = keyvalue[1];
                        }
                        else if (keyvalue[0].Equals("admin_phone"))
                        {
                            // Repeated admin_phone or admin_email lines are appended with no
                            // separator.
                            admin_phone += keyvalue[1];
                        }
                        else if (keyvalue[0].Equals("admin_email"))
                        {
                            admin_email += keyvalue[1];
                        }
                    }
                }
                label6.Text = admin_phone;
                label7.Text = admin_email;
                // The hand cursor marks the address as clickable and is the flag label7_Click
                // checks; it is set only when '@' is found after at least one character, as in
                // "a@b" where pos is 1.
                int pos = admin_email.IndexOf('@');

                if (pos >= 1 && pos <= admin_email.Length - 1)
                {
                    label7.AutoSize = true;
                    label7.Cursor = Cursors.Hand;
                }
            }
            // The title ends with the machine name from SystemInformation.
            this.featureNameLabel.Text = languagesManager.Translate("OfflinePassword", "labelOfflineAuthorization", "Offline Device Authorization - for ") + SystemInformation.ComputerName;

            this.selectDeviceLabel.Text = languagesManager.Translate("OfflinePassword", "selectDeviceText", "Select Device");

            this.adminCodeLabel.Text = languagesManager.Translate("OfflinePassword", "adminCodeLabelText", "Code for Administrator:");

            this.passwordLabel.Text = languagesManager.Translate("OfflinePassword", "labelPasswordText", "Password:");

            this.buttonEnter.Text = languagesManager.Translate("OfflinePassword", "buttonEnterText", "Enter");

            this.contactAdminLabel.Text = languagesManager.Translate("OfflinePassword", "contactAdminLabelText", "To authorize a device contact your administrator.");

            this.contactInfoLabel.Text = languagesManager.Translate("OfflinePassword", "contactInfoLabelText", "Contact info:");

            // Brings the form to the foreground once all text is filled in.
            this.Activate();
        }

        /// <summary>
        /// Returns the password box text exactly as typed, with no trimming.
        /// </summary>
        public String GetPassword()
        {
            return this.textBoxPassword.Text;
        }

        /// <summary>
        /// Sends GET:LISTALL and splits the reply into lines and each line into tab-separated
        /// fields; lines with fewer than 22 fields are skipped. It returns an empty list, not null,
        /// when no line qualifies.
        /// </summary>
        private List<UsbDevice2> LoadDevices()
        {
            List<UsbDevice2> devices = new List<UsbDevice2>();

            String command = "GET:LISTALL";
            SieServiceCommunicator nw = new SieServiceCommunicator();
            String reply = nw.GetReplyTo(command);
            if (reply.IndexOf("ERROR") == 0)
            {
                return null;
            }
            char[] delimiterChars = { '\n' };
            char[] delimiterChars2 = { '\t' };
            string[] es = reply.Split(delimiterChars);

            foreach (String e in es)
            {
                String[] parts = e.Split(delimiterChars2);
                if (parts.Length >= 22)
                {
                    // A device is kept when field 17 does not start with "0", or when field 16 is
                    // "16" whatever field 17 holds; for example fields 16 = "16" and 17 = "0"
                    // still keep it.
                    bool state = parts[17] != null && !parts[17].StartsWith("0");
                    bool net = parts[16].Equals("" + 16);
                    if (net)
                    {
                        state = true;
                    }
                    if (state)
                    {
                        UsbDevice2 d = new UsbDevice2();
                        // The row text is "vendor / product" from fields 12 and 13; field 21 is
                        // the device string shown as the administrator code.
                        d.name = parts[12] + " / " + parts[13];
                        d.deviceString = parts[21];
                        d.vendorId = parts[9];
                        d.productId = parts[10];
                        d.serialNumber = parts[11];
                        d.vendorName = parts[12];
                        d.productName = parts[13];
                        d.deviceType = parts[16];
                        devices.Add(d);
                    }
                }
            }
            return devices;
        }

        private void listViewDevices_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Rows whose Tag is null, that is padding rows, clear both the code box and
            // selectedDeviceCode.
            if (e != null && e.Item != null && e.Item.Tag != null)
            {
                UsbDevice2 selectedDevice = (UsbDevice2)e.Item.Tag;
                this.textBoxAdminCode.Text = selectedDevice.deviceString;
                // The field order here must match the indexes read in label7_Click: 0 is the
                // device string, the third last the vendor name and the second last the product
                // name, since a serial number such as a network adapter's may hold ':'.
                this.selectedDeviceCode = new StringBuilder(selectedDevice.deviceString).Append(':').Append(selectedDevice.vendorId).Append(':').Append(selectedDevice.productId).Append(':').Append(selectedDevice.serialNumber).Append(':').Append(selectedDevice.vendorName).Append(':').Append(selectedDevice.productName).Append(':').Append(selectedDevice.deviceType).ToString();
            }
            else
            {
                this.textBoxAdminCode.Text = "";
                this.selectedDeviceCode = null;
            }
        }

        private void OfflineAuthorization_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                // Only an OK result is checked, so the close button (Cancel) always closes.
                // Setting e.Cancel keeps the dialog open after the warning until a device row is
                // selected.
                if (this.listViewDevices.SelectedItems.Count < 1 || this.selectedDeviceCode == null)
                {
                    LanguagesManager languagesManager = LanguagesManager.GetInstance();
                    SiEMessageBox.Show(languagesManager.Translate("OfflinePassword", "msgNoSelection", "Please select a device."), ProjectSettings.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning, true, this.Icon);
                    e.Cancel = true;
                }
            }
        }

        private void label7_Click(object sender, EventArgs e)
        {
            // Without the hand cursor set on load the click does nothing.
            if (label7.Cursor.Equals(Cursors.Hand))
            {
                // The address is appended unescaped, while the subject is percent-escaped.
                StringBuilder mailTo = new StringBuilder("mailto:");
                mailTo.Append(label7.Text);    //to
                mailTo.Append("?subject=");
                mailTo.Append(Uri.EscapeDataString("Endpoint Protector device authorization request"));
                if (this.selectedDeviceCode != null)
                {
                    String deviceCode = this.selectedDeviceCode;
                    char[] delimiterChars = { ':' };
                    string[] parts = deviceCode.Split(delimiterChars);
                    // At least 6 parts are needed for the names, counted from the end. Otherwise the
                    // mail has a subject but no body.
                    if (parts.Length >= 6)
                    {
                        // Example: "CODE:0781:5567:SN1:Vendor:Disk:2" has 7 parts, giving a body
                        // of "For device: Vendor%20%2F%20Disk%0ADevice%20Code%3A%20CODE". Only the
                        // leading "For device: " and parts[0] are appended unescaped.
                        mailTo.Append("&body=");
                        mailTo.Append("For device: ");
                        mailTo.Append(Uri.EscapeDataString(parts[parts.Length - 3]));
                        mailTo.Append(Uri.EscapeDataString(" / "));
                        mailTo.Append(Uri.EscapeDataString(parts[parts.Length - 2]));
                        mailTo.Append(Uri.EscapeDataString("\n"));
                        mailTo.Append(Uri.EscapeDataString("Device Code: "));
                        mailTo.Append(parts[0]);
                    }
                }

                try
                {
                    // Starting a bare URI relies on shell execution to open the default mail
                    // handler. If the xdg-open fallback also fails, the error is swallowed and the
                    // user sees nothing.
                    System.Diagnostics.Process.Start(mailTo.ToString());
                }
                catch (Exception)
                {
                    // Mono's shell execute hands no URI on; there the desktop's handler is xdg-open.
                    try
                    {
                        System.Diagnostics.Process.Start("xdg-open", "\"" + mailTo + "\"");
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
