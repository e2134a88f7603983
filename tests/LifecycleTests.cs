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

        [Fact]
        public void Second_instance_says_so_and_starts_no_form()
        {
            Thread second = new Thread(Notifier.Main);
            second.SetApartmentState(ApartmentState.STA);
            second.Start();
            SiEMessageBox box = Notifier.WaitFor(() => Application.OpenForms.OfType<SiEMessageBox>().FirstOrDefault(f => f.Visible));
            string text = (string)box.Invoke(new Func<string>(() => ((Label)Notifier.Field(box, "MessageLabel")).Text));
            box.BeginInvoke(new MethodInvoker(box.Close));
            Assert.True(second.Join(10000));
            Assert.Equal("Another instance of " + Application.ExecutablePath + " is already started.", text);
        }

        [Fact]
        public void Close_broadcast_hides_the_icon_stops_the_pipe_and_ends()
        {
            NotifyIcon icon = notifier.Icon;
            SiEInterop.PostMessage(SiEInterop.HWND_BROADCAST, SiEInterop.RegisterWindowMessage("sie_close_notifier"), IntPtr.Zero, IntPtr.Zero);
            Assert.True(notifier.Ended(10000));
            Assert.False(icon.Visible);
            Assert.NotEqual(0, SiENativeImports.SieSendPipeRequest("notifier", "mode_panic:1", delegate { }, IntPtr.Zero));
        }
    }
}
