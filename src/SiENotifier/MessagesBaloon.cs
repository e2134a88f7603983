/*
 * Tray balloon notifications, one class per event, all behind BaloonMessageBase.ShowMessage so a
 * caller can hold any of them and show its event the same way. Each fetches the LanguagesManager
 * singleton, sets the icon, title and text on the given NotifyIcon and shows the balloon for 5000
 * ms. Translations fall back to built-in English, and some are formatted with
 * ProjectSettings.ApplicationName. Only the connect and trial-reminder messages read MyParams. The
 * trial reminder also stores its last display time in the NotifyIcon's Tag, overwriting whatever
 * the Tag held.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Languages;
using PRIDEVIO;

namespace SiENotifier {
	//Base abstract class 
	public abstract class BaloonMessageBase {
		public abstract void ShowMessage(ref NotifyIcon _ni, object[] MyParams);
	}

	//Specific classes:

	//+ Null Message
	public class NullMessage : BaloonMessageBase {
		/// <summary>
		/// Shows nothing; it stands in for events that need no balloon.
		/// </summary>
		public override void ShowMessage(ref NotifyIcon _ni, object[] MyParams) {
		}
	}

	// Balloon Message: Connected
	public class BMConnected : BaloonMessageBase {
		public override void ShowMessage(ref NotifyIcon _ni, object[] MyParams) {
			uint c;
			// Both elements must be boxed uint values; any other boxed type, int included, throws
			// InvalidCastException at these casts. For example, {1u, 0u} shows the warning, while
			// {1u, 2u} or {0u, 0u} returns without showing anything.
			c = (uint)MyParams[0];
			uint d = (uint)MyParams[1];
			//if this is device connection msg, the balloon is shown
			if (c != 1u || d > 0)
				return;
			LanguagesManager lm = LanguagesManager.GetInstance();
			_ni.BalloonTipIcon = ToolTipIcon.Error;
			_ni.BalloonTipText = lm.Translate("SiENotifier", "DeviceConnectedText", "An unauthorized device was connected to this PC. Remove the device now or contact the PCs administrator for authorization.");
			_ni.BalloonTipTitle = lm.Translate("SiENotifier", "DeviceConnectedTitle", "Security Warning");
			_ni.ShowBalloonTip(5000);
		}
	}

	public class BMPanicMode : BaloonMessageBase {
		public override void ShowMessage(ref NotifyIcon _ni, object[] MyParams) {
			LanguagesManager lm = LanguagesManager.GetInstance();
			_ni.BalloonTipIcon = ToolTipIcon.Error;
			// The translated text should keep the {0} placeholder; a translation without it simply
			// leaves the application name out.
			_ni.BalloonTipText = String.Format(lm.Translate("SiENotifier", "PanicModeText", "{0} entered the panic mode.\nYour devices have been blocked."), ProjectSettings.ApplicationName);
			_ni.BalloonTipTitle = lm.Translate("SiENotifier", "PanicModeTitle", "Panic Mode");
			_ni.ShowBalloonTip(5000);
		}
	}

	// Balloon Message: NEEDRESTART
	public class BMNeedReboot : BaloonMessageBase {
		public override void ShowMessage(ref NotifyIcon _ni, object[] MyParams) {
			LanguagesManager lm = LanguagesManager.GetInstance();
			_ni.BalloonTipIcon = ToolTipIcon.Error;
			_ni.BalloonTipTitle = lm.Translate("SiENotifier", "RestartNeeded", "Restart needed");
			string sdr = String.Format(lm.Translate("SiENotifier", "RestartMessage", "{0} detected that you need to restart your system for the latest device rights to be applied."), ProjectSettings.ApplicationName);
			_ni.BalloonTipText = sdr;
			_ni.ShowBalloonTip(5000);
		}
	}

	//Balloon Message: Disconnected
	public class BMDisconnected : BaloonMessageBase {
		public override void ShowMessage(ref NotifyIcon _ni, object[] MyParams) {
			LanguagesManager lm = LanguagesManager.GetInstance();
			_ni.BalloonTipIcon = ToolTipIcon.Error;
			_ni.BalloonTipText = lm.Translate("SiENotifier", "DeviceDisconnectedText", "An unauthorized device was disconnected from this PC.");
			_ni.BalloonTipTitle = lm.Translate("SiENotifier", "DeviceDisconnectedTitle", "Security Warning");
			_ni.ShowBalloonTip(5000);
		}
	}

	public class BMTrustedDevice : BaloonMessageBase {
		public override void ShowMessage(ref NotifyIcon _ni, object[] MyParams) {
			LanguagesManager lm = LanguagesManager.GetInstance();
			_ni.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Error;
			// The text defaults to empty, so unless a translation supplies it, the title is copied
			// into the text below.
			_ni.BalloonTipText = lm.Translate("SiENotifier", "TrustedDeviceText", "");
			_ni.BalloonTipTitle = lm.Translate("SiENotifier", "TrustedDeviceTitle", "Endpoint Protector - TrustedDevice enabled");

			if (_ni.BalloonTipText.Length == 0 && _ni.BalloonTipTitle.Length != 0)
				_ni.BalloonTipText = _ni.BalloonTipTitle;

			// The balloon is shown only when both strings are non-empty; otherwise the properties
			// are set but nothing appears.
			if (_ni.BalloonTipText.Length != 0 && _ni.BalloonTipTitle.Length != 0)
				_ni.ShowBalloonTip(5000);
		}
	}


	//Balloon Message: Trial epired
	public class BMTrialExpired : BaloonMessageBase {
		public override void ShowMessage(ref NotifyIcon _ni, object[] MyParams) {
			LanguagesManager lm = LanguagesManager.GetInstance();
			_ni.BalloonTipIcon = ToolTipIcon.Error;
			_ni.BalloonTipText = String.Format(lm.Translate("SiENotifier", "TrialExpiredMessage", "{0} is expired!"), ProjectSettings.ApplicationName);
			_ni.BalloonTipTitle = lm.Translate("SiENotifier", "TrialTitle", "Trial Information");
			_ni.ShowBalloonTip(5000);
		}
	}

	//Balloon Message: Trial expire
	public class BMTrialExpire : BaloonMessageBase {
		public override void ShowMessage(ref NotifyIcon _ni, object[] MyParams) {
			// A trial reminder is shown at most once every six hours per NotifyIcon.
			TimeSpan timeIntervalBetween = TimeSpan.FromHours( 6 );
			DateTime lastTrialInformation;
			try {
				lastTrialInformation = (DateTime)_ni.Tag;
			} catch (Exception) {
				// A Tag holding no time (null, or Form1's blink flag) means no reminder was
				// shown yet, so the first call shows one.
				lastTrialInformation = DateTime.MinValue;
			}

			// For example, if the last reminder was at 09:00, a call at 14:59 does nothing, and a
			// call at 15:00 or later shows the reminder again.
			if (lastTrialInformation.Add(timeIntervalBetween) <= DateTime.Now) {

				// The time is stored before the day count is read, so even a call whose count
				// turns out to be zero restarts the six-hour wait.
				_ni.Tag = DateTime.Now;
				uint zile = 0;
				try {
					// Any value whose text is not an unsigned 32-bit number, such as null,
					// negative or non-numeric input, becomes 0.
					zile = Convert.ToUInt32(MyParams[0].ToString());
				} catch (System.Exception) {
					zile = 0;
				}
				LanguagesManager lm = LanguagesManager.GetInstance();
				string zileText = lm.Translate("SiENotifier", "TrialDaysWord", "days");
				// Only exactly one day takes the singular word; 0 and 2 or more use the plural, so
				// "3" gives "...expire in 3 days".
				if (zile == 1)
					zileText = lm.Translate("SiENotifier", "TrialDayWord", "day");
				_ni.BalloonTipIcon = ToolTipIcon.Info;
				_ni.BalloonTipText = String.Format(lm.Translate("SiENotifier", "TrialMessage", "You are currently using a 30 day trial version. It will expire in {0}"), zile) + " " + zileText;
				_ni.BalloonTipTitle = lm.Translate("SiENotifier", "TrialTitle", "Trial Information");

				// A count of 0 fills in the balloon properties but shows no reminder.
				if (zile>0)
					_ni.ShowBalloonTip(5000);
			}
		}
	}

}
