/*
 * Keeps update-check, auto-update, language and changelog settings as values under the base key in
 * HKEY_LOCAL_MACHINE. Every public accessor opens the key on demand through Open, reads or writes
 * one value and closes it again, so the handle lives only for the span of a call. Open tries write
 * access first, creates the key when it is absent, and falls back to read-only, in which case
 * setters return false. IsTimeForUpdate compares today with the date SetDate stored to decide
 * whether an update check is due.
 */
namespace PRIDEVIO
{
    using Microsoft.Win32;
    using System;

    class LiveUpdaterRegistry
    {
        #region Private Variables

        /// <summary>
        /// Refrence to key (LocalMachine\Software\_BASE_KEY\XXX) 
        /// </summary>
        RegistryKey sieKey;

        /// <summary>
        /// When true, Open creates the base key if it does not exist yet.
        /// </summary>
        bool create = true;

        #endregion

        #region Public Members

        /// <summary>
        /// True only while sieKey holds an open handle; accessors test it rather than sieKey, and
        /// Close resets it.
        /// </summary>
        public bool IsOpen = false;

        #endregion

        #region Propertyies

        public RegistryKey SiEKey
        { get { return sieKey; } }

        #endregion

        #region Methods

        /// <summary>
        /// Closing only when IsOpen is set makes repeated calls harmless, since accessors call it
        /// on every exit path.
        /// </summary>
        private void Close()
        {
            if (IsOpen == true)
            {
                sieKey.Close();
                IsOpen = false;
            }
        }

        /// <summary>
        /// Open registry key used to obtain info
        /// </summary>
        /// <returns>True on success, False if key could not be opened</returns>
        private bool Open()
        {
            if (IsOpen == true) return true;

            try
            {
                // Opens the key for writing, which on HKEY_LOCAL_MACHINE needs write access. Where
                // that is refused, the key is opened read-only, so reads still work and writes
                // report failure.
                sieKey = Registry.LocalMachine.OpenSubKey(ProjectSettings.BaseKeyName, true);
                if (sieKey != null) IsOpen = true;
                else if (create == true)
                {
                    sieKey = Registry.LocalMachine.CreateSubKey(ProjectSettings.BaseKeyName);
                }
                if (sieKey != null) IsOpen = true;
            }
            catch (Exception)
            {
                try
                {
                    sieKey = Registry.LocalMachine.OpenSubKey(ProjectSettings.BaseKeyName, false);
                    if (sieKey != null) IsOpen = true;
                }
                catch (Exception) { }
            }

            return IsOpen;
        }

        /// <summary>
        /// Leaves date unchanged and still returns true when the value is missing or not a string,
        /// so the caller's initial value acts as the default.
        /// </summary>
        public bool GetDate(ref DateTime date)
        {
            if (IsOpen == false) Open();

            if (IsOpen == false) return false;

            RegistryKey k = SiEKey;
            object val = k.GetValue("DateForUpdateCheck");
            if (val != null && val is string)
            {
                // The value is parsed with the current culture, the same culture SetDate formats
                // it with. If the culture changes between the two calls, Parse can throw; the key
                // is closed before the exception goes on.
                try
                {
                    date = DateTime.Parse((string)val);
                }
                catch (Exception)
                {
                    Close();
                    throw;
                }
            }
            Close();

            return true;
        }

        /// <summary>
        /// Stores today plus nDays as the day an update check becomes due: SetDate(7) makes it due
        /// seven days from today, SetDate(0) makes it due at once.
        /// </summary>
        public bool SetDate(int nDays)
        {
            if (IsOpen == false) Open();

            if (IsOpen == false) return false;

            // DateTime.Today has no time part, so the stored value and later comparisons work on
            // whole days.
            DateTime dateToSet = DateTime.Today.AddDays(nDays);
            string val = dateToSet.ToString();

            try
            {
                RegistryKey k = SiEKey;
                k.SetValue("DateForUpdateCheck", val);
            }
            catch (Exception)
            {
                Close();
                return false;
            }
            Close();

            return true;
        }

        public bool IsTimeForUpdate()
        {
            if (IsOpen == false) Open();

            if (IsOpen == false)
            {
                // If the key cannot be opened, a check is reported as due.
                SetDate(0);
                return true;
            }

            DateTime now = DateTime.Today;
            DateTime lastDate = new DateTime();

            // GetDate closes the key opened above; if no date was stored, lastDate stays at
            // DateTime's default (its minimum value), so the comparison below reports a check as
            // due.
            GetDate(ref lastDate);

            // Compare returns 0 when today equals the stored day, so the due day itself already
            // counts.
            if (DateTime.Compare(now, lastDate) >= 0)
            {
                return true;
            }

            return false;
        }


        public bool SetAutoUpdateEnabled(bool enabled)
        {
            if (IsOpen == false) Open();

            if (IsOpen == false) return false;

            try
            {
                RegistryKey k = SiEKey;
                // Stored as a DWORD 1 or 0, the form IsAutoUpdateEnabled tests.
                k.SetValue("AutoCheckForUpdates", enabled == true ? 1 : 0);
            }
            catch (Exception)
            {
                Close();
                return false;
            }

            Close();

            return true;
        }

        public bool IsAutoUpdateEnabled()
        {
            if (IsOpen == false) Open();

            if (IsOpen == false) return false;

            RegistryKey k = SiEKey;
            object val = k.GetValue("AutoCheckForUpdates");
            // Only exactly 1 counts as enabled; a missing value, a string or any other number
            // gives false.
            if (val != null && val is Int32 && (int)val == 1)
            {
                Close();
                return true;
            }
            Close();

            return false;
        }


        public bool SetLanguageIndex(int index)
        {
            if (IsOpen == false) Open();

            if (IsOpen == false) return false;

            try
            {
                RegistryKey k = SiEKey;
                k.SetValue("LanguageIndex", index);
            }
            catch (Exception)
            {
                Close();
                return false;
            }

            Close();

            return true;
        }

        /// <summary>
        /// Returns -1 both when the key cannot be opened and when no Int32 index is stored.
        /// </summary>
        public int GetLanguageIndex()
        {
            if (IsOpen == false) Open();

            if (IsOpen == false) return -1;

            RegistryKey k = SiEKey;
            object val = k.GetValue("LanguageIndex");
            if (val != null && val is Int32)
            {
                Close();
                return (int)(val);
            }
            Close();

            return -1;
        }

        public bool ShowChangelog
        {
            get
            {
                if (!this.IsOpen)
                    this.Open();

                if (!this.IsOpen) 
                    return false;

                RegistryKey k = this.SiEKey;
                object val = k.GetValue("AlwaysShowLog");
                if (val != null && val is Int32)
                {
                    this.Close();

                    // Unlike IsAutoUpdateEnabled, any nonzero number counts: 2 gives true, 0 gives
                    // false.
                    bool ret = Convert.ToBoolean(Convert.ToInt32(val));
                    return ret;
                }

                this.Close();
                return false;
            }

            set
            {
                if (!this.IsOpen)
                    this.Open();

                if (!this.IsOpen) 
                    return;

                try
                {
                    RegistryKey k = this.SiEKey;
                    // true is stored as 1 and false as 0; a failed write is ignored and the setter
                    // cannot report it.
                    k.SetValue("AlwaysShowLog", Convert.ToInt32(value));
                }
                catch (Exception)
                {
                }

                this.Close();
            }
        }

        #endregion
    }
}
