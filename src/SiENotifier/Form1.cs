/*
 * Runs a hidden window whose only visible part is a tray icon, driven by a service through a named
 * pipe and by two registered window messages. The constructor starts the pipe server with
 * ProcessServiceNotification as its callback. Each message is moved to the form's thread, split on
 * colons and dispatched by its first field: it can change the icon, its visibility or the
 * language, blink the icon, launch the trusted-device tool on a worker thread, or show a balloon
 * built by the factory. The tray icon's Tag is shared state: swapIcons uses it as the blink phase,
 * and iconNetwork holds the icon every blink returns to. StopMe must stop the pipe server before
 * it frees the callback's GCHandle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using PRIDEVIO;
using SiENotifier.Properties;
using Languages;

namespace SiENotifier
{
  public class Form1 : System.Windows.Forms.Form
  {
    /// <summary>
    /// Shown while the network is reported up (sie_no_network:1), and at start.
    /// </summary>
    private Icon iconActive = Properties.Resources.epp_main;
    /// <summary>
    /// Shown after sie_no_network:0.
    /// </summary>
    private Icon iconInactive = Properties.Resources.epp_tray_no;
    // The icon of the network state; a blink ends on it.
    private Icon iconNetwork;

    #region Native
    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static extern uint RegisterWindowMessage(string lpString);
    /// <summary>
    /// RegisterWindowMessage returns the same id for the same string in every process, so other
    /// processes can post these ids to close the notifier or to rebuild its menu text.
    /// </summary>
    private static uint NOTIFIER_CLOSE_MSG = RegisterWindowMessage("sie_close_notifier");
    private static uint NOTIFIER_LANG_MSG = RegisterWindowMessage("sie_languages");
    #endregion

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int SetForegroundWindow(IntPtr hWnd);
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

    private System.ComponentModel.IContainer components;
    NotifyIcon notifyIcon1 = null;
    ContextMenuStrip contextMenuStrip1;
    ToolStripMenuItem toolStripMenuItem1;
    ToolStripMenuItem toolStripMenuItem2;
    System.Windows.Forms.Timer timer1;
    System.Timers.Timer smallBlinkTimer;
    System.Timers.Timer bigBlinkTimer;
    private ContextMenuStrip eppContextMenuStrip;
    private ToolStripMenuItem toolStripMenuItem3;

    /// <summary>
    /// Maps the first colon-separated field of a pipe message to the balloon type that shows it;
    /// the keys are registered in the constructor.
    /// </summary>
    Factory<string, BaloonMessageBase> factory;

    delegate void StopMeDelegate();
    delegate void ProcessNotificationDelegate(string szMessage);

    private Mutex m_applicationMutex = null;

    /// <summary>
    /// Keeps the pipe callback delegate reachable while native code holds a pointer to it; without
    /// it the delegate could be collected and the next callback would crash. It is freed in StopMe.
    /// </summary>
    GCHandle keepAliveServiceNotificationDelegate;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
      this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
      this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.smallBlinkTimer = new System.Timers.Timer();
      this.bigBlinkTimer = new System.Timers.Timer();
      this.eppContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
      this.contextMenuStrip1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.smallBlinkTimer)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bigBlinkTimer)).BeginInit();
      this.eppContextMenuStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // notifyIcon1
      // 
      this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
      this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
      this.notifyIcon1.Text = "Secure it Easy";
      this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
      // 
      // contextMenuStrip1
      // 
      this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2});
      this.contextMenuStrip1.Name = "contextMenuStrip1";
      this.contextMenuStrip1.Size = new System.Drawing.Size(185, 48);
      this.contextMenuStrip1.Text = "Secure it Easy";
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      this.toolStripMenuItem1.Size = new System.Drawing.Size(184, 22);
      this.toolStripMenuItem1.Text = "Secure it Easy Settings";
      this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
      // 
      // toolStripMenuItem2
      // 
      this.toolStripMenuItem2.Name = "toolStripMenuItem2";
      this.toolStripMenuItem2.Size = new System.Drawing.Size(184, 22);
      this.toolStripMenuItem2.Text = "Exit";
      this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
      // 
      // timer1
      // 
      this.timer1.Interval = 10000;
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // smallBlinkTimer, bigBlinkTimer
      // 
      this.smallBlinkTimer.Enabled = true;
      this.smallBlinkTimer.SynchronizingObject = this;
      this.bigBlinkTimer.Enabled = true;
      this.bigBlinkTimer.SynchronizingObject = this;
      // 
      // eppContextMenuStrip
      // 
      this.eppContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem3});
      this.eppContextMenuStrip.Name = "eppContextMenuStrip";
      this.eppContextMenuStrip.Size = new System.Drawing.Size(215, 26);

      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new Size(0, 2);
      this.Enabled = false;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MaximumSize = new Size(6, 24);
      this.MinimizeBox = false;
      this.Name = "Form1";
      this.Text = "Notifier";
      this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
      this.Deactivate += new System.EventHandler(this.Form1_Deactivate);
      this.Activated += new System.EventHandler(this.Form1_Activated);
      this.contextMenuStrip1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.smallBlinkTimer)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bigBlinkTimer)).EndInit();
      this.eppContextMenuStrip.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    public Form1(System.Threading.Mutex applicationMutex)
    {
      InitializeComponent();

      m_applicationMutex = applicationMutex;

      // With no ContextMenuStrip, a right-click on the tray icon opens no menu; a left click opens
      // the offline authorization dialog instead.
      notifyIcon1.ContextMenuStrip = null;

      notifyIcon1.Text = ProjectSettings.ApplicationName;

      Icon = Resources.epp_main;

      /// We pass manually the tag because
      /// icons here may be none.
      /// 
      notifyIcon1.Tag = "YES";
        notifyIcon1.Click += new EventHandler(notifyIcon1_Click);

        // iconNetwork starts as the active icon, so a blink ends on it until a sie_no_network
        // message changes it.
        notifyIcon1.Icon = iconNetwork = iconActive;


      // Each key must equal the exact first field of a message for ProcessNotification's lookup to
      // find it.
      factory.Register<NullMessage>("");
      factory.Register<BMConnected>(SiEPipeMessages.SiEMessageDeviceChanged);
      factory.Register<BMTrialExpire>(SiEPipeMessages.SiEMessageTrial);
      factory.Register<BMTrialExpired>(SiEPipeMessages.SiEMessageTrialExpired);
      factory.Register<BMPanicMode>("mode_panic");
      factory.Register<BMNeedReboot>("need-reboot");

      /* Keep out of the taskbar */
      ShowInTaskbar = false;

      /// Read settings and set tray visibility according to the settings
      /// value !
      /// 
      ApplicationSettings oSettings = new ApplicationSettings();
      // 1 is passed as the fallback, and only 0 hides the icon; any other value shows it.
      int iShowSysNotifOption = oSettings.GetOptionInt2("mode.tray", 1);
      if (iShowSysNotifOption == 0)
        notifyIcon1.Visible = false;
      else
        notifyIcon1.Visible = true;

      /// Initialize notifier's service module communication pipe
      /// 
      SiENativeImports.ProcessMessageDelegate callback = ProcessServiceNotification;
      // The handle is allocated before the pipe server starts, so no callback can arrive without
      // it.
      keepAliveServiceNotificationDelegate = GCHandle.Alloc(callback);

      // The zero IntPtr is the user parameter handed back to the callback as param.
      SiENativeImports.SieStartPipeServer("notifier", callback, new IntPtr());

      /// Send message to the service we are here !
      /// 
      SieServiceCommunicator comServerReq = new SieServiceCommunicator();
      // Tells the service the notifier is running, after the pipe is already listening for its
      // messages.
      comServerReq.GetReplyTo("PUT:NOTIFIER_START:1");
    }

    /// <summary>
    /// Runs on a worker thread. It first reports this process id as trusted, then runs the tool
    /// with -gtd and waits up to 180 000 ms. A positive exit code is sent back, followed by ten
    /// posts of the StartTest message, 500 ms apart (about 5 s), and then a balloon.
    /// </summary>
    private void HandleTrustedDeviceConnectedEvent( string processName)
    {
      /// Notify service about the fact we have a trusted device.
      /// 
      int processID = System.Diagnostics.Process.GetCurrentProcess().Id;

      SieServiceCommunicator serviceCommunicator = new SieServiceCommunicator();

      serviceCommunicator.GetReplyTo("PUT:TRUSTED:" + processID.ToString());

      // The path is quoted so spaces in it do not split the command line.
      string commandLine = "\"" + processName + "\" -gtd";

      /// Wait for trusted device tool to finish ! 3 minutes !
      /// 
      uint dwRes = SiENativeImports.RunTrustedProcessAndWaitForExitCode(commandLine, 180 * 1000);

      // The cast makes codes of 0x80000000 and above negative, so they are treated like 0 and
      // nothing more is sent or shown.
      if ((int)dwRes > 0)
      {
        /// Notify driver back to work
        ///
        serviceCommunicator.GetReplyTo("PUT:TRUSTED:" + dwRes);

        /// Handle successful completion also because we need to send
        /// one more signal.
        /// 
        uint iMessage = RegisterWindowMessage("TrustedDevice::StartTest");

        /// Try to post the message 10 times !?
        int iSent = 0;
        while (iSent < 10)
        {
          System.Threading.Thread.Sleep(500);
          SiEInterop.PostMessage(0xFFFF, iMessage, IntPtr.Zero, IntPtr.Zero);
          iSent++;
        }

        /// 
        /// Deliver baloon message if no error occured !
        /// 
        BMTrustedDevice message = new BMTrustedDevice();
        // The balloon is queued to the form's thread, since this method is running on a worker
        // thread.
        BeginInvoke(new MethodInvoker(delegate { message.ShowMessage(ref notifyIcon1, null); }));
      }
    }

    /// <summary>
    /// The native pipe callback. It sends no reply (zero pointer, zero size) and returns 0;
    /// ProcessNotification only queues the work, so the pipe thread is not held up.
    /// </summary>
    private Int32 ProcessServiceNotification(string szMessage, ref IntPtr replyHGlobal, ref Int32 replySizeBytes, IntPtr param)
    {
      replyHGlobal = new IntPtr();
      replySizeBytes = 0;
      ProcessNotification(szMessage);
      return 0;
    }

    /// The pipe server calls back on its own thread; balloons, icon and visibility
    /// changes are made on the form's thread.
    private void ProcessNotification(string szMessage)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new ProcessNotificationDelegate(ProcessNotification), szMessage);
        return;
      }

      /*
       * Extract strings 
       */
      string[] separatingStrings = { ":" };

      // StringSplitOptions.None keeps empty fields. For example, "sie_no_network:0" gives
      // ["sie_no_network","0"] and "a::b" gives three fields with an empty middle one.
      string[] subStrings = szMessage.Split(separatingStrings, System.StringSplitOptions.None);

      // Both values go to the balloon as its data array; trialDaysLeft stays 0 in every branch.
      uint deviceConnected = 0;
      uint trialDaysLeft = 0;

      /// Create extra messages to work with here !
      /// 
      bool ShowBaloonMessage = false;

      // Only field1 "1" with field2 "0" qualifies. For example, "<DeviceChanged>:1:0" shows the
      // factory's message with data {1, 0}; any other pair shows nothing.
      if (subStrings.Length >= 3 &&
          subStrings[0].Equals(SiEPipeMessages.SiEMessageDeviceChanged) &&
          subStrings[1] == "1")
      {
        /// Check if device has been disconected !
        /// 
        if (subStrings[2] == "0")
        {
          deviceConnected = 1;
          trialDaysLeft = 0;

          ShowBaloonMessage = true;
        }
      }
      else if (subStrings.Length >= 3 && subStrings[0].Equals(SiEPipeMessages.SiEMessageTdApp))
      {
        // Fields 1 and 2 are joined again because the split cut the path at its colon. For
        // example, "<TdApp>:C:\dir\tool.exe" gives "C" and "\dir\tool.exe", rejoined as
        // "C:\dir\tool.exe". Any field after the third is dropped.
        string processName = subStrings[1] + ":" + subStrings[2];

        // The tool's wait runs off the UI thread.
        new Thread(delegate() { HandleTrustedDeviceConnectedEvent(processName); }).Start();

        ShowBaloonMessage = false;
      }
      else if (subStrings.Length >= 2 && subStrings[0].Equals(SiEPipeMessages.SiEMessageTrial))
      {
        // If parsing fails, the value is 0; the parsed number becomes the first data item of the
        // trial balloon.
        UInt32.TryParse(subStrings[1], out deviceConnected);

        ShowBaloonMessage = true;
      }
      else if (subStrings.Length >= 2 && subStrings[0].Equals("sie_show_notifier"))
      {
        // "0" hides the icon; any other value shows it.
        bool value = subStrings[1].Equals("0");

        // hide notifier icon, so...
        notifyIcon1.Visible = !value;
      }
      else if (subStrings.Length >= 2 && subStrings[0].Equals("mode_panic"))
      {
        // Only "mode_panic:1" shows a balloon; other values are ignored.
        if (subStrings[1].Equals("1"))
        {
          ShowBaloonMessage = true;
        }
      }

      else if (subStrings.Length >= 1 && subStrings[0].Equals("sie_trial_expired"))
      {
        // Matches even with no further fields.
        ShowBaloonMessage = true;
      }

      else if (subStrings.Length > 1 && subStrings[0].Equals("need-reboot"))
      {
        // Needs at least two fields, so a bare "need-reboot" shows nothing.
        ShowBaloonMessage = true;
      }
      else if (subStrings.Length >= 2 && subStrings[0] == "language")
      {
        int lang = 0;
        if (int.TryParse(subStrings[1], out lang))
        {
          LanguagesManager.GetInstance().ChangeLanguage(lang);
        }
      }
      else if (subStrings.Length >= 2 && "sie_get_rights" == subStrings[0])
      {
        // Only the first field is checked; field 1 just has to exist.
        BlinkSysTrayIcon();
      }
      else if (subStrings.Length >= 2 && "sie_no_network" == subStrings[0])
      {
        if (subStrings[1].Equals("1"))
        {
          // iconNetwork is updated together with the shown icon, so a running or later blink ends
          // on the new state; values other than "1" and "0" change nothing.
          notifyIcon1.Icon = iconNetwork = iconActive;
        }
        else if (subStrings[1].Equals("0"))
        {
          notifyIcon1.Icon = iconNetwork = iconInactive;
        }
      }

      // A hidden tray icon suppresses every balloon, including those chosen by the branches above.
      if (notifyIcon1.Visible == false)
      {
        ShowBaloonMessage = false;
      }

      BaloonMessageBase message = null;

      if (ShowBaloonMessage == true)
      {
        // The lookup uses the raw first field; a null result is skipped below, so nothing is shown
        // for it.
        message = factory.Create(subStrings[0]);
      }

      if (message != null)
      {
        // The order {deviceConnected, trialDaysLeft} is the data layout each balloon receives, as
        // boxed uint values.
        Object[] data = {deviceConnected, trialDaysLeft};

        message.ShowMessage(ref notifyIcon1, data);
      }
    }

    /// <summary>
    /// Starts a 2000 ms window in which the icon toggles every 190 ms, about ten swaps, after which
    /// bigBlinkTimer_Elapsed stops both timers. Both timers use the form as SynchronizingObject, so
    /// their handlers run on the form's thread.
    /// </summary>
    private void BlinkSysTrayIcon()
    {
      bigBlinkTimer.Interval = 2000;

      // A request during a blink restarts it; the handlers are not added a second time.
      bigBlinkTimer.Elapsed -= new ElapsedEventHandler(bigBlinkTimer_Elapsed);
      bigBlinkTimer.Elapsed += new ElapsedEventHandler(bigBlinkTimer_Elapsed);
      bigBlinkTimer.Enabled = true;
      bigBlinkTimer.Start();

      // Integer division: 380 / 2 = 190 ms.
      smallBlinkTimer.Interval = 380 / 2;
      smallBlinkTimer.Enabled = true;
      smallBlinkTimer.Elapsed -= new ElapsedEventHandler(smallBlinkTimer_Elapsed);
      smallBlinkTimer.Elapsed += new ElapsedEventHandler(smallBlinkTimer_Elapsed);
      smallBlinkTimer.Start();
    }

    private void smallBlinkTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      swapIcons();
    }

    /// <summary>
    /// Both handlers are detached so the next BlinkSysTrayIcon attaches each of them only once.
    /// </summary>
    private void bigBlinkTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      smallBlinkTimer.Stop();
      bigBlinkTimer.Stop();

      smallBlinkTimer.Elapsed -= new ElapsedEventHandler(smallBlinkTimer_Elapsed);
      bigBlinkTimer.Elapsed -= new ElapsedEventHandler(bigBlinkTimer_Elapsed);

      // Whatever phase the blink stopped in, the icon ends on the current network state.
      notifyIcon1.Icon = iconNetwork;
    }

    ///
    /// Super busy but the only way to properly (?)
    /// indicate authentification 
    /// 
    private void swapIcons()
    {
      // A Tag holding the trial reminder's time counts as "YES": the blink takes the Tag back.
      if ((notifyIcon1.Tag as string) != "NO")
      {
        // The transparent icon makes the tray slot look empty for half of each cycle.
        notifyIcon1.Icon = Properties.Resources.transparent_icon;
        notifyIcon1.Tag = "NO";
      }
      else if ((string)notifyIcon1.Tag == "NO")
      {
        notifyIcon1.Icon = iconNetwork;
        notifyIcon1.Tag = "YES";
      }
    }

    private void BuildRightClickMenu()
    {
      LanguagesManager m = LanguagesManager.GetInstance();

      // Translate takes a section, a key and the text used as the default.
      toolStripMenuItem1.Text = m.Translate("SiENotifier", "MenuItemSettingAppString", "Settings");
      toolStripMenuItem2.Text = m.Translate("SiENotifier", "MenuItemExit", "Exit Notifier");
    }

    /// <summary>
    /// Both registered messages are handled here and never passed to the base procedure.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      if (m.Msg == NOTIFIER_CLOSE_MSG)
      {
        StopMe();
        return;
      }
      else if (m.Msg == NOTIFIER_LANG_MSG)
      {
        BuildRightClickMenu();
        return;
      }

      base.WndProc(ref m);
    }

    private void StopMe()
    {
      // StopMe can be reached from WndProc or from the menu, so it moves itself to the form's
      // thread first.
      if (InvokeRequired)
      {
        BeginInvoke(new StopMeDelegate(StopMe));
        return;
      }

      // Hiding first keeps a stale icon from lingering in the tray after the process exits.
      notifyIcon1.Visible = false; // At exit sure hide icon !
      // The pipe server stops before the handle is freed, so native code cannot call the delegate
      // once it is released.
      SiENativeImports.SieStopPipeServer();

      // Release the callback delegate
      keepAliveServiceNotificationDelegate.Free();

      System.Windows.Forms.Application.Exit();
    }

    /// <summary>
    /// Every paint request hides the form again, minimizes it and sets its size to 0×0, so the
    /// window never appears.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      /* Ensure we show in the task bar */
      ShowInTaskbar = true;
      this.Visible = false;

      /* Minimize form ? */
      WindowState = FormWindowState.Minimized;

      /* Set size to zero */
      Size = new Size(0, 0);
    }

 #region Events
    private void toolStripMenuItem1_Click(object sender, EventArgs e)
    {
      notifyIcon1_DoubleClick(sender, e);
    }

    private void toolStripMenuItem2_Click(object sender, EventArgs e)
    {
      StopMe();
    }

    private void notifyIcon1_DoubleClick(object sender, EventArgs e)
    {
    }

    private void timer1_Tick(object sender, EventArgs e)
    {
      Languages.LanguagesManager.GetInstance().Refresh();
    }

    #endregion

    /// <summary>
    /// The form hides itself whenever it is activated or deactivated.
    /// </summary>
    private void Form1_Activated(object sender, EventArgs e)
    {
      this.Visible = false;
    }

    private void Form1_Deactivate(object sender, EventArgs e)
    {
      this.Visible = false;
    }

    private OfflineAuthorization m_dlgInProgress = null;
    
    private void notifyIcon1_Click(object sender, EventArgs e)
    {
        // A click while a dialog is recorded closes that dialog instead of opening a second one.
        if (m_dlgInProgress != null)
        {
            m_dlgInProgress.Close();
            m_dlgInProgress = null;
        }
        else
        {
            m_dlgInProgress = new OfflineAuthorization();

            // ShowDialog blocks until the dialog closes; the form is its owner.
            DialogResult dlgResult = m_dlgInProgress.ShowDialog(this);

            if (dlgResult == DialogResult.OK)
            {
                LanguagesManager m = LanguagesManager.GetInstance();

                string sPassword = m_dlgInProgress.GetPassword();

                // Notify service .... because there is only it listening for messages !!!
                SieServiceCommunicator communicator = new SieServiceCommunicator();
                // Sends "PUT:OTP:<password>:<deviceCode>"; only a reply starting with "OK" counts
                // as success, and any other reply shows the invalid-password warning.
                string sSrvReply = communicator.GetReplyTo("PUT:OTP:" + sPassword + ":"+ m_dlgInProgress.selectedDeviceCode);
                if (!sSrvReply.StartsWith("OK"))
                {
                    SiEMessageBox.Show(m.Translate("OfflinePassword", "msgInvalidPassword", "The password is not valid."),
                                       ProjectSettings.ApplicationName,
                                       MessageBoxButtons.OK, MessageBoxIcon.Warning, true, Icon);
                }
                else
                {
                    SiEMessageBox.Show(m.Translate("OfflinePassword", "msgPasswordStored", "The password was successfully stored."),
                                       ProjectSettings.ApplicationName,
                                       MessageBoxButtons.OK, MessageBoxIcon.Information, true, Icon);
                }
            }

            // Nullify manually
            m_dlgInProgress = null;
        }
    }
}
}
