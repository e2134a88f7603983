/*
 * Drives the offline authorization dialog end to end. Open clicks the tray icon through reflection
 * and waits for the dialog. Choose sets the device row and password on the UI thread, and Enter
 * clicks the button and collects the message box that answers. Clicks go through BeginInvoke so
 * the test thread stays free to find and close whatever window a click opens, while reads go
 * through the blocking OnUi. Results are checked against the dialog's private controls, the
 * service's records log and, for mail, the arguments passed to an xdg-open script on PATH.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PRIDEVIO;
using Xunit;

namespace SiENotifier.Tests
{
    [Collection("notifier")]
    public class DialogTests
    {
        readonly Notifier notifier;

        /// <summary>
        /// The constructor runs before every test; Start returns the running form, or starts a new
        /// one if an earlier test ended it.
        /// </summary>
        public DialogTests(Notifier notifier)
        {
            this.notifier = notifier;
            notifier.Start();
        }

        /// <summary>Clicks the tray icon and returns the dialog it opens.</summary>
        OfflineAuthorization Open()
        {
            NotifyIcon icon = notifier.Icon;
            // A click while the last dialog is still unwinding would close it instead of opening one.
            Notifier.WaitFor(() => notifier.OnUi(() => Notifier.Field(notifier.Form, "m_dlgInProgress") == null));
            // OnClick is not public, so it is invoked by reflection on NotifyIcon's type;
            // BeginInvoke returns at once instead of waiting on whatever the click runs.
            notifier.Form.BeginInvoke(new MethodInvoker(() => Notifier.Call(icon, typeof(NotifyIcon), "OnClick", EventArgs.Empty)));
            // Only a visible dialog counts, so WaitFor keeps polling until the click has actually
            // shown one.
            return Notifier.WaitFor(() => Application.OpenForms.OfType<OfflineAuthorization>().FirstOrDefault(f => f.Visible));
        }

        /// <summary>
        /// Reads a non-public field of the dialog by name; a wrong name ends in a
        /// NullReferenceException and a wrong type in an InvalidCastException.
        /// </summary>
        T Part<T>(OfflineAuthorization dialog, string name)
        {
            return (T)Notifier.Field(dialog, name);
        }

        /// <summary>
        /// Row -1 leaves the list with no selection, and clearing first leaves only the given row
        /// selected; selection and password are set in one Invoke.
        /// </summary>
        void Choose(OfflineAuthorization dialog, int row, string password)
        {
            notifier.OnUi(() =>
            {
                ListView list = Part<ListView>(dialog, "listViewDevices");
                list.SelectedItems.Clear();
                if (row >= 0)
                    list.Items[row].Selected = true;
                Part<TextBox>(dialog, "textBoxPassword").Text = password;
            });
        }

        /// <summary>Presses Enter and returns the text of the message box that answers.</summary>
        string Enter(OfflineAuthorization dialog)
        {
            // The click is queued rather than invoked, so this thread can go on to wait for and
            // close the message box it produces.
            notifier.Form.BeginInvoke(new MethodInvoker(Part<Button>(dialog, "buttonEnter").PerformClick));
            SiEMessageBox box = Notifier.WaitFor(() => Application.OpenForms.OfType<SiEMessageBox>().FirstOrDefault(f => f.Visible));
            string text = notifier.OnUi(() => ((Label)Notifier.Field(box, "MessageLabel")).Text);
            notifier.Form.BeginInvoke(new MethodInvoker(box.Close));
            // Waiting until no message box is left keeps the next Enter from picking up this one
            // while it is still closing.
            Notifier.WaitFor(() => !Application.OpenForms.OfType<SiEMessageBox>().Any());
            return text;
        }

        [Fact]
        public void Offline_authorization_lists_devices_and_stores_a_right_password()
        {
            OfflineAuthorization dialog = Open();
            // Each row becomes its text plus "#" when its background's blue channel is 254, so the
            // expected array records both the labels and which rows carry that color.
            string[] rows = notifier.OnUi(() => Part<ListView>(dialog, "listViewDevices").Items.Cast<ListViewItem>().Select(i => i.Text + (i.BackColor.B == 254 ? "#" : "")).ToArray());
            Assert.Equal(new[] { "Acme / Flash Drive", "Example Corp / Smart Phone#", "NetWorks / Ethernet Adapter", "#", "", "#", "", "#" }, rows);
            Assert.Equal("Never|+1 555 0100|admin@example.org|1.0.0.0", notifier.OnUi(() => string.Join("|",
                new[] { "labelLastConnectionValue", "label6", "label7", "labelEppVersionValue" }.Select(n => Part<Label>(dialog, n).Text))));

            // Row 2 is the NetWorks adapter; choosing it fills the admin code box with that
            // device's code, checked next.
            Choose(dialog, 2, "90517");
            Assert.Equal("F3A4-B5C6", notifier.OnUi(() => Part<TextBox>(dialog, "textBoxAdminCode").Text));
            Assert.Equal("The password was successfully stored.", Enter(dialog));
            // The service logs the stored password as one record holding the password, the device
            // code and the device's details from the sample data.
            Assert.Contains("PUT:OTP:90517:F3A4-B5C6:8086:15b8:00:1B:21:3A:NetWorks:Ethernet Adapter:16", notifier.Records());
        }

        [Fact]
        public void Enter_asks_for_a_device_refuses_a_wrong_password_and_close_cancels()
        {
            OfflineAuthorization dialog = Open();
            // -1 selects nothing and row 4 is one of the blank rows; both are refused and the
            // dialog stays open.
            foreach (int row in new[] { -1, 4 })
            {
                Choose(dialog, row, "48213");
                Assert.Equal("Please select a device.", Enter(dialog));
                Assert.True(notifier.OnUi(() => dialog.Visible));
            }
            // A wrong password closes the dialog after its message, so a fresh dialog is opened
            // for the close check.
            Choose(dialog, 0, "00000");
            Assert.Equal("The password is not valid.", Enter(dialog));
            Assert.False(notifier.OnUi(() => dialog.Visible));

            dialog = Open();
            Choose(dialog, 0, "48213");
            // Closing with a password typed but never entered must leave no record for it.
            notifier.OnUi(() => Part<Button>(dialog, "buttonClose").PerformClick());
            Notifier.WaitFor(() => !Application.OpenForms.OfType<OfflineAuthorization>().Any());
            Assert.DoesNotContain(notifier.Records(), r => r.StartsWith("PUT:OTP:48213:"));
        }

        [Fact]
        public void Mail_to_the_administrator_carries_the_selected_device_and_its_code()
        {
            // The PATH read here is restored in the finally block so later tests see the original.
            string bin = Notifier.TempFolder(), mails = Path.Combine(bin, "mails"), path = Environment.GetEnvironmentVariable("PATH");
            // The script appends its first argument to the mails file, one line per click.
            Notifier.WriteScript(Path.Combine(bin, "xdg-open"), "echo \"$1\" >> '" + mails + "'");
            // Prepending bin with the Unix ':' separator makes this script the first xdg-open
            // found.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            OfflineAuthorization dialog = Open();
            try
            {
                // Row 5 is a blank row, so its mail carries only the subject; the two device rows
                // add a URL-encoded body with the device's name and code.
                foreach (int row in new[] { 5, 0, 2 })
                {
                    Choose(dialog, row, "");
                    // label7 shows the administrator's e-mail address; its OnClick is looked up on
                    // Control.
                    notifier.OnUi(() => Notifier.Call(Part<Label>(dialog, "label7"), typeof(Control), "OnClick", EventArgs.Empty));
                }
                // WaitFor treats null as not ready, so this returns only once all three lines are
                // written.
                string[] sent = Notifier.WaitFor(() => File.Exists(mails) && File.ReadAllLines(mails).Length == 3 ? File.ReadAllLines(mails) : null);
                Assert.StartsWith("mailto:admin@example.org?subject=", sent[0]);
                Assert.Equal(sent[0] + "&body=For device: Acme%20%2F%20Flash%20Drive%0ADevice%20Code%3A%20A1B2-C3D4", sent[1]);
                Assert.Equal(sent[0] + "&body=For device: NetWorks%20%2F%20Ethernet%20Adapter%0ADevice%20Code%3A%20F3A4-B5C6", sent[2]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                // The dialog is closed even when an assertion failed, so the next test can open
                // its own.
                notifier.OnUi(() => Part<Button>(dialog, "buttonClose").PerformClick());
            }
        }
    }
}
