/*
 * Reads and writes application options as named values under one key in HKEY_LOCAL_MACHINE, whose
 * path comes from ProjectSettings.BaseKeyName. Each call opens the key, touches a single value and
 * closes it in a finally block, so no handle is kept between calls. Errors are swallowed: getters
 * fall back to an empty string, zero or a caller-supplied default, and setters report failure by
 * returning false. Integers written through SetOptionInt travel as text, while GetOptionInt2 reads
 * a numeric registry value directly.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security;

namespace PRIDEVIO
{

    /// <summary>
    /// The constants below name registry values, not subkeys; all of them live under the same base
    /// key.
    /// </summary>
    class ApplicationSettings
    {
        #region Names of the Options (used for as names of the Registry Keys)
        /// <summary>
        /// Where to save backups
        /// </summary>
        public const string BACKUP_BASE_DIRECTORY = "backup.base-directory";
        /// <summary>
        /// Type of backup (condition when to create a backup of a file).
        /// </summary>
        public const string BACKUP_ACCESS_TYPE = "backup.access-type";
        /// <summary>
        /// String with comma separated list of extensions, this are the used extensions.
        /// </summary>
        public const string BACKUP_EXTENSIONS = "backup.extensions";
        /// <summary>
        /// Minimum size of the file in  bytes, to do a backup.
        /// </summary>
        public const string BACKUP_MIN_SIZE = "backup.size.min";
        /// <summary>
        /// Maximum size of the file in  bytes, to do a backup.
        /// </summary>
        public const string BACKUP_MAX_SIZE = "backup.size.max";
        public const string BACKUP_GROUP_FILES = "backup.group-files";
        public const string BACKUP_FILE_NAME_FORMAT = "backup.file-name-format";

        /// <summary>
        /// Show the notice on the main tab when no device selected?
        /// </summary>
        public const string SHOW_EMPTY_DEVICE_DESCRIPTION_NOTICE = "ShowDescriptionNotice";

        /// <summary>
        /// Should we show advertisments?
        /// </summary>
        public const string SHOW_ADDS = "adds.show";

        /// <summary>
        /// From what address we should get the list of advertisments?
        /// </summary>
        public const string SHOW_ADDS_LIST_URL = "adds.list";

        public const string SHOW_ADDS_REFRESH_INTERVAL = "adds.refreshinterval";

        /// <summary>
        /// Window placement is kept as separate values, one per coordinate and size, plus the
        /// window state.
        /// </summary>
        public const string MAIN_FORM_LOCATION_X = "MainFormLocationX";

        public const string MAIN_FORM_LOCATION_Y = "MainFormLocationY";

        public const string MAIN_FORM_WIDTH = "MainFormWidth";

        public const string MAIN_FORM_HEIGHT = "MainFormHeight";

        public const string MAIN_FORM_WINDOW_STATE = "WindowState";

        #endregion

        /// <summary>
        /// Returns "" when the key or value is missing, when the value is not a string (a DWORD,
        /// for example), or when any exception is raised, so callers cannot tell an empty setting
        /// from a missing one.
        /// </summary>
        public string GetOptionString(string key)
        {
            RegistryKey sieKey = Registry.LocalMachine;
            string keyName = ProjectSettings.BaseKeyName;

            RegistryKey optionKey = null;
            string retVal = "";

            try
            {
                optionKey = sieKey.OpenSubKey(keyName);

                if (optionKey != null)
                {
                    optionKey.GetType(); 

                    object valueVal = optionKey.GetValue(key, "");
                    if (valueVal is String) retVal = (string)valueVal;
                }
            }
            catch (ArgumentException) { }
            catch (SecurityException) { }
            catch (Exception) { }
            finally { if (optionKey != null) optionKey.Close(); }

            return retVal;
        }

        /// <summary>
        /// CreateSubKey opens the base key for writing and creates it if absent; writing under
        /// HKEY_LOCAL_MACHINE normally needs administrative rights, and a refusal is caught and
        /// turns into a false return.
        /// </summary>
        public bool SetOptionString(string key, string value)
        {
            RegistryKey sieKey = Registry.LocalMachine;
            string keyName = ProjectSettings.BaseKeyName;

            RegistryKey optionKey = null;
            bool ret = false;

            try
            {
                optionKey = sieKey.CreateSubKey(keyName);
                if (optionKey != null)
                {
                    optionKey.SetValue(key, value);
                    ret = true;
                }
            }
            catch (ArgumentException) { }
            catch (SecurityException) { }
            catch (Exception) { }
            finally { if (optionKey != null) optionKey.Close(); }

            return ret;
        }

        /// <summary>
        /// Parses the stored text as an int: "42" gives 42, while an empty value or text such as
        /// "abc" gives 0, so 0 is also the answer for a missing option.
        /// </summary>
        public int GetOptionInt(string key)
        {
            string val = GetOptionString(key);
            int retVal = 0;

            if (val != null && val.Length > 0)
            {
                try
                {
                    retVal = int.Parse(val);
                }
                catch (FormatException) { }
            }

            return retVal;
        }

        /// <summary>
        /// Stores the number as text (REG_SZ), the form GetOptionInt reads back.
        /// </summary>
        public bool SetOptionInt(string key, int value)
        {
            return SetOptionString(key, value.ToString());
        }

        /// <summary>
        /// Reads a numeric (DWORD) value: GetValue hands back defaultValue when the value is
        /// missing, and a value of any other type also leaves defaultValue in place. For example,
        /// after SetOptionInt(k, 5) stores "5" as text, GetOptionInt2(k, 3) returns 3.
        /// </summary>
        public int GetOptionInt2(string key, int defaultValue)
        {
            RegistryKey sieKey = Registry.LocalMachine;
            string keyName = ProjectSettings.BaseKeyName;

            RegistryKey optionKey = null;
            int retVal = defaultValue;

            try
            {
                optionKey = sieKey.OpenSubKey(keyName);

                if (optionKey != null)
                {
                    optionKey.GetType(); 

                    object valueVal = optionKey.GetValue(key, defaultValue);
                    if (valueVal is Int32) retVal = (int)valueVal;
                }
            }
            catch (ArgumentException) { }
            catch (SecurityException) { }
            catch (Exception) { }
            finally { if (optionKey != null) optionKey.Close(); }

            return retVal;
        }
    }
}
