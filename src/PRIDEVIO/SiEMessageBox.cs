/*
 * A modal message dialog with one or two buttons, used in place of the system MessageBox. The
 * static Show overloads build the form and fill its caption, button and message texts from
 * LanguagesManager translations. They then run it with ShowDialog, dispose it and return the
 * DialogResult that the button handlers set. The constructor uses the MessageBoxButtons value to
 * decide whether the second button is hidden, or shown and paired with the first.
 */
namespace PRIDEVIO {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Languages;

	public class SiEMessageBox : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SiEMessageBox));
			this.OkButton = new System.Windows.Forms.Button();
			this.MessageLabel = new System.Windows.Forms.Label();
			this.NoButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// OkButton
			// 
			this.OkButton.Location = new System.Drawing.Point(131, 58);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(75, 23);
			this.OkButton.TabIndex = 0;
			this.OkButton.Text = "button1";
			this.OkButton.UseVisualStyleBackColor = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			this.OkButton.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OkButton_KeyPress);
			// 
			// MessageLabel
			// 
			this.MessageLabel.BackColor = System.Drawing.Color.Transparent;
			this.MessageLabel.Location = new System.Drawing.Point(12, 9);
			this.MessageLabel.Name = "MessageLabel";
			this.MessageLabel.Size = new System.Drawing.Size(313, 46);
			this.MessageLabel.TabIndex = 1;
			this.MessageLabel.Text = "label1";
			// 
			// NoButton
			// 
			this.NoButton.Location = new System.Drawing.Point(227, 58);
			this.NoButton.Name = "NoButton";
			this.NoButton.Size = new System.Drawing.Size(75, 23);
			this.NoButton.TabIndex = 2;
			this.NoButton.Text = "No";
			this.NoButton.UseVisualStyleBackColor = true;
			this.NoButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// SiEMessageBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(337, 89);
			this.Controls.Add(this.NoButton);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.MessageLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SiEMessageBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SiEMessageBox";
			this.Load += new System.EventHandler(this.SiEMessageBox_Load);
			this.ResumeLayout(false);

		}
		#endregion


		private System.Windows.Forms.Button OkButton;
		private System.Windows.Forms.Label MessageLabel;
		private System.Windows.Forms.Button NoButton;
		/// <summary>
		/// Only OK and YesNo change the layout; any other MessageBoxButtons value leaves the second
		/// button at its designer position and visibility, and the first button at (131, 58).
		/// </summary>
		public SiEMessageBox(System.Windows.Forms.MessageBoxButtons buttons, Icon icon) {
			InitializeComponent();

			Icon = icon;
			if (buttons == MessageBoxButtons.OK) {
				NoButton.Visible = false;
			}
			else {
				if (buttons == MessageBoxButtons.YesNo) {
					NoButton.Visible = true;
					this.RearengeButtons();
				}
			}
		}

		/// <summary>
		/// Places the two buttons as a pair around the form's horizontal middle, 4 pixels apart,
		/// and lifts them by a sixth of their width. For example, with Width 353, center is 176, so
		/// OK goes to x = 176 - 75 - 2 = 99 and No to x = 178. Both move from y = 58 to 58 - 75/6 =
		/// 46 (integer division). The label then moves down from y = 9 to 17.
		/// </summary>
		private void RearengeButtons() {
			int center = this.Width / 2;
			int offset = center - OkButton.Width - 2;

			int newY = OkButton.Location.Y - OkButton.Width/6; // scalable
			OkButton.Location = new Point(offset, newY);

			offset = center + 2;
			newY = (this.NoButton.Location.Y) - NoButton.Width/6;

			this.NoButton.Location = new Point(offset, newY);

			MessageLabel.Location = new Point(MessageLabel.Location.X, MessageLabel.Location.Y + 8);

		}

		/// <summary>
		/// Sets only the OK button's text, so the second button keeps its designer text "No" under
		/// this overload.
		/// </summary>
		public static DialogResult Show(string text, string title, MessageBoxButtons btns, MessageBoxIcon icn, Icon MainIcon)
		{
			LanguagesManager mLanguageManager = LanguagesManager.GetInstance();
			SiEMessageBox smb = new SiEMessageBox(btns, MainIcon);

			// The caller's title, or the translated default where none is given.
			smb.Text = String.IsNullOrEmpty(title) ? mLanguageManager.Translate("SiEMessageBox", "Caption", "Info") : title;
			smb.OkButton.Text = mLanguageManager.Translate("SiEMessageBox", "Button", "OK");
		
			if (smb.Owner != null)
				smb.StartPosition = FormStartPosition.CenterParent;
			else
				smb.StartPosition = FormStartPosition.CenterScreen;

			smb.MessageLabel.Text = text;

			DialogResult result = smb.ShowDialog();
			// A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
			// disposed here after its result has been read.
			smb.Dispose();
			return result;
		}

		/// <summary>
		/// Uses the title exactly as given, even when empty, with no translated default. It names
		/// the first button "OK" or "Yes" depending on btns, and it always sets the translated "No"
		/// text.
		/// </summary>
		public static DialogResult Show(string text, string title, MessageBoxButtons btns, MessageBoxIcon icn, bool isDeleting, Icon MainIcon)
		{
			LanguagesManager mLanguageManager = LanguagesManager.GetInstance();
			SiEMessageBox smb = new SiEMessageBox(btns, MainIcon);


			if (smb.Owner != null)
				smb.StartPosition = FormStartPosition.CenterParent;
			else
				smb.StartPosition = FormStartPosition.CenterScreen;

			smb.Text = title;
			if (btns == MessageBoxButtons.OK)
				smb.OkButton.Text = mLanguageManager.Translate("SiEMessageBox", "Button", "OK");
			else
				smb.OkButton.Text = mLanguageManager.Translate("SiEMessageBox", "Yes", "Yes");

			smb.NoButton.Text = mLanguageManager.Translate("SiEMessageBox", "No", "No");
			smb.MessageLabel.Text = text;
			DialogResult result = smb.ShowDialog();
			smb.Dispose();
			return result;
		}

		/// <summary>
		/// Short forms that give an OK-only dialog; this one passes an empty title, so the
		/// translated "Info" caption is used.
		/// </summary>
		public static DialogResult Show(string text, Icon MainIcon)
		{
			return SiEMessageBox.Show(text, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MainIcon);
		}

		public static DialogResult Show(string text, string title, Icon MainIcon) {
			return SiEMessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MainIcon);
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			// Both the OK and the Yes button report DialogResult.Yes, so callers of an OK-only
			// dialog test against Yes.
			this.DialogResult = DialogResult.Yes;
			this.Close();

		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.No;
			this.Close();
		}

		private void OkButton_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Key char 27 is Escape. Closing this way leaves DialogResult unset, so ShowDialog
			// returns Cancel rather than No.
			if (e.KeyChar == 27)
				this.Close();
		}

		private void SiEMessageBox_Load(object sender, EventArgs e)
		{

		}


	}
}
