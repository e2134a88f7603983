/*
 * Checks the notifier's start and end. A second Program.Main, run while the collection's notifier
 * holds the single-instance mutex, must only show an Info box. A "sie_close_notifier" window
 * broadcast must end the UI thread, hide the icon and stop the pipe. Since that test ends the
 * shared form, the next constructor's Start builds a new one.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PRIDEVIO;
using Xunit;

namespace SiENotifier.Tests
{
    [Collection("notifier")]
    public class LifecycleTests
    {
        readonly Notifier notifier;

        public LifecycleTests(Notifier notifier)
        {
            this.notifier = notifier;
            notifier.Start();
        }

        /// <summary>Runs start on a thread of its own and returns the caption and text of the message box it shows.</summary>
        static string Shown(ThreadStart start)
        {
            // start runs on its own STA thread so this thread can find, read and close the box it
            // shows; only after the close is start expected to return.
            Thread second = new Thread(start);
            second.SetApartmentState(ApartmentState.STA);
            second.Start();
            SiEMessageBox box = Notifier.WaitFor(() => Application.OpenForms.OfType<SiEMessageBox>().FirstOrDefault(f => f.Visible));
            string text = (string)box.Invoke(new Func<string>(() => box.Text + "|" + ((Label)Notifier.Field(box, "MessageLabel")).Text));
            box.BeginInvoke(new MethodInvoker(box.Close));
            // A time-limited Join fails the test instead of hanging if start does not return after
            // the box closes.
            Assert.True(second.Join(10000));
            return text;
        }

        [Fact]
        public void Second_instance_says_so_and_starts_no_form()
        {
            Assert.Equal("Info|Another instance of " + Application.ExecutablePath + " is already started.", Shown(Notifier.Main));
            Assert.Equal("Title|text", Shown(() => SiEMessageBox.Show("text", "Title", Properties.Resources.epp_main)));
        }

        [Fact]
        public void Close_broadcast_hides_the_icon_stops_the_pipe_and_ends()
        {
            NotifyIcon icon = notifier.Icon;
            SiEInterop.PostMessage(SiEInterop.HWND_BROADCAST, SiEInterop.RegisterWindowMessage("sie_close_notifier"), IntPtr.Zero, IntPtr.Zero);
            Assert.True(notifier.Ended(10000));
            Assert.False(icon.Visible);
            // A nonzero result from the pipe request shows nothing serves "notifier" any more.
            Assert.NotEqual(0, SiENativeImports.SieSendPipeRequest("notifier", "mode_panic:1", delegate { }, IntPtr.Zero));
        }
    }
}
