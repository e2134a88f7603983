/*
 * Sends the service's notification strings through Notifier.Send and checks what the form does
 * with each: balloons read in order through NextBalloon, icon visibility and image, records in the
 * service log, and registry values. Several tests send messages that must show nothing before one
 * that must show a balloon, so the first balloon collected proves the earlier messages were
 * silent. The constructor leaves each test with the icon shown and the balloon list empty. Tests
 * that switch the language set it back to 0 in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using PRIDEVIO;
using Xunit;

namespace SiENotifier.Tests
{
    [Collection("notifier")]
    public class NotificationTests
    {
        readonly Notifier notifier;
        readonly string app = ProjectSettings.ApplicationName;

        public NotificationTests(Notifier notifier)
        {
            this.notifier = notifier;
            notifier.Start();
            // Send returns only once the message is handled, so the Clear that follows removes
            // anything it triggered.
            notifier.Send("sie_show_notifier:1");
            notifier.Clear();
        }

        [Fact]
        public void Start_shows_the_named_icon_serves_the_pipe_and_tells_the_service()
        {
            Assert.Equal(app, notifier.OnUi(() => notifier.Icon.Text));
            Assert.True(notifier.OnUi(() => notifier.Icon.Visible));
            // A zero result means the form's pipe server answered the request.
            Assert.Equal(0, SiENativeImports.SieSendPipeRequest("notifier", "sie_show_notifier:1", delegate { }, IntPtr.Zero));
            Assert.Contains("PUT:NOTIFIER_START:1", notifier.Records());
        }

        [Fact]
        public void Tray_setting_zero_hides_the_icon_and_a_string_is_not_read()
        {
            // The same value is written first as a DWORD 0 and then as the string "0"; only the
            // DWORD hides the icon.
            foreach (object setting in new object[] { 0, "0" })
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProjectSettings.BaseKeyName))
                    key.SetValue("mode.tray", setting);
                // A separate Form1 with an unnamed mutex shows the setting's effect right after
                // construction without touching the running notifier.
                using (Form1 form = new Form1(new Mutex()))
                    Assert.Equal(setting is string, ((NotifyIcon)Notifier.Field(form, "notifyIcon1")).Visible);
            }
            // The value is deleted so forms created later do not read it.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProjectSettings.BaseKeyName))
                key.DeleteValue("mode.tray");
        }

        [Fact]
        public void Unauthorized_device_shows_a_security_warning_and_other_values_nothing()
        {
            // "1:1" and "0:0" must show nothing; only "1:0" should produce the error balloon
            // checked below.
            notifier.Send("sie_device_changed:1:1");
            notifier.Send("sie_device_changed:0:0");
            notifier.Send("sie_device_changed:1:0");
            Assert.Equal("Security Warning|An unauthorized device was connected to this PC. Remove the device now or contact the PCs administrator for authorization.", notifier.NextBalloon());
            Assert.Equal(ToolTipIcon.Error, notifier.OnUi(() => notifier.Icon.BalloonTipIcon));
        }

        [Fact]
        public void Panic_mode_names_the_application_and_zero_shows_nothing()
        {
            // "mode_panic:0" must be silent, so the first balloon has to come from "mode_panic:1".
            notifier.Send("mode_panic:0");
            notifier.Send("mode_panic:1");
            Assert.Equal("Panic Mode|" + app + " entered the panic mode.\nYour devices have been blocked.", notifier.NextBalloon());
        }

        [Fact]
        public void Restart_needed_names_the_application()
        {
            // The bare "need-reboot" must be silent, leaving the ":1" form to produce the first
            // balloon.
            notifier.Send("need-reboot");
            notifier.Send("need-reboot:1");
            Assert.Equal("Restart needed|" + app + " detected that you need to restart your system for the latest device rights to be applied.", notifier.NextBalloon());
        }

        [Fact]
        public void Trial_expired_says_so()
        {
            notifier.Send("sie_trial_expired");
            Assert.Equal("Trial Information|" + app + " is expired!", notifier.NextBalloon());
        }

        [Fact]
        public void Trial_reminder_shows_once_in_six_hours()
        {
            // With Tag set to "YES", "sie_trial:5" shows a reminder and "sie_trial:4" right after
            // shows none, so the expired message is the second balloon.
            notifier.OnUi(() => notifier.Icon.Tag = "YES");
            notifier.Send("sie_trial:5");
            notifier.Send("sie_trial:4");
            notifier.Send("sie_trial_expired");
            Assert.Equal("Trial Information|You are currently using a 30 day trial version. It will expire in 5 days", notifier.NextBalloon());
            Assert.Equal("Trial Information|" + app + " is expired!", notifier.NextBalloon());
        }

        [Fact]
        public void Trial_reminder_says_day_for_one_and_nothing_for_zero_or_garbage()
        {
            foreach (string days in new[] { "0", "many", "1" })
            {
                // With Tag null before each send, "0" and "many" must still show nothing, leaving
                // the "1" reminder, worded with the singular "day", as the first balloon.
                notifier.OnUi(() => notifier.Icon.Tag = null);
                notifier.Send("sie_trial:" + days);
            }
            Assert.Equal("Trial Information|You are currently using a 30 day trial version. It will expire in 1 day", notifier.NextBalloon());
        }

        [Fact]
        public void Hidden_icon_shows_no_balloons_until_shown_again()
        {
            notifier.Send("sie_show_notifier:0");
            Assert.False(notifier.OnUi(() => notifier.Icon.Visible));
            // Panic mode sent while hidden leaves no balloon, since the first one seen after
            // showing the icon again is the trial message.
            notifier.Send("mode_panic:1");
            notifier.Send("sie_show_notifier:1");
            Assert.True(notifier.OnUi(() => notifier.Icon.Visible));
            notifier.Send("sie_trial_expired");
            Assert.StartsWith("Trial Information|", notifier.NextBalloon());
        }

        [Fact]
        public void Network_state_switches_the_tray_icon()
        {
            notifier.Send("sie_no_network:0");
            // Assert.Same compares references, so the tray must use the form's own icon objects,
            // not equal copies.
            Assert.Same(Notifier.Field(notifier.Form, "iconInactive"), notifier.OnUi(() => notifier.Icon.Icon));
            notifier.Send("sie_no_network:1");
            Assert.Same(Notifier.Field(notifier.Form, "iconActive"), notifier.OnUi(() => notifier.Icon.Icon));
        }

        [Fact]
        public void Rights_request_blinks_for_two_seconds_then_stays_active()
        {
            object active = Notifier.Field(notifier.Form, "iconActive");
            notifier.Send("sie_get_rights:1");
            // Within 1.5 s the icon must leave the active image, showing the blink has begun.
            Notifier.WaitFor(() => notifier.OnUi(() => notifier.Icon.Icon != active), 1500);
            System.Timers.Timer big = (System.Timers.Timer)Notifier.Field(notifier.Form, "bigBlinkTimer");
            // Enabled turning false marks the end of the blinking, expected about two seconds
            // after the request.
            Notifier.WaitFor(() => notifier.OnUi(() => !big.Enabled), 5000);
            // The pause lets a last icon change from the timer land before the icon is compared.
            Thread.Sleep(500);
            Assert.Same(active, notifier.OnUi(() => notifier.Icon.Icon));
        }

        [Fact]
        public void Language_switch_is_stored_and_translates_later_texts()
        {
            try
            {
                notifier.Send("language:1");
                // The index is written where LiveUpdaterRegistry reads it back.
                Assert.Equal(1, new LiveUpdaterRegistry().GetLanguageIndex());
                notifier.Send("mode_panic:1");
                Assert.Equal("Panikmodus|" + app + " ist in den Panikmodus gewechselt.\nIhre Geräte wurden gesperrt.", notifier.NextBalloon());
            }
            finally
            {
                // Index 0 restores English, which the other tests expect.
                notifier.Send("language:0");
            }
        }

        [Fact]
        public void Trusted_device_tool_runs_and_its_code_goes_to_the_service()
        {
            string folder = Path.Combine(Notifier.TempFolder(), "C:");
            Directory.CreateDirectory(folder);
            string tool = Path.Combine(folder, "tdtool"), arguments = Path.Combine(folder, "arguments");
            // The script records its arguments and exits with 3, so both its command line and its
            // exit code can be checked.
            Notifier.WriteScript(tool, "echo \"$@\" > '" + arguments + "'\nexit 3");

            notifier.Send("sie_td_app:" + tool);
            Assert.Equal(app + " - TrustedDevice enabled|" + app + " - TrustedDevice enabled", notifier.NextBalloon(20000));
            Assert.Equal("-gtd", File.ReadAllText(arguments).Trim());
            int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            // The first record carries this process's id, because the notifier runs inside the
            // test process; the second carries the script's exit code 3.
            Assert.Equal(new[] { "PUT:TRUSTED:" + pid, "PUT:TRUSTED:3" }, notifier.Records().Where(r => r.StartsWith("PUT:TRUSTED:")).ToArray());
        }

        [Fact]
        public void Languages_broadcast_rebuilds_the_menu_in_the_current_language()
        {
            // toolStripMenuItem2 is the exit entry, whose text shows which language the menu was
            // built in.
            ToolStripMenuItem exit = (ToolStripMenuItem)Notifier.Field(notifier.Form, "toolStripMenuItem2");
            try
            {
                notifier.Send("language:1");
                SiEInterop.PostMessage(SiEInterop.HWND_BROADCAST, SiEInterop.RegisterWindowMessage("sie_languages"), IntPtr.Zero, IntPtr.Zero);
                // "Notifier beenden" appears only once the broadcast has rebuilt the menu with the
                // German index set by language:1.
                Notifier.WaitFor(() => notifier.OnUi(() => exit.Text == "Notifier beenden"));
            }
            finally
            {
                notifier.Send("language:0");
            }
        }
    }
}
