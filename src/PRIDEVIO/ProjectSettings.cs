/*
 * Gathers the application's fixed settings in one static class: identity strings fetched from the
 * native service library on each read, registry key paths derived from one base key, and constant
 * addresses, flags and file names. The registry paths are built once, when the type is first used,
 * by appending subkeys to the base name. The download address likewise appends the installer file
 * name, so the two values change together.
 */
using System;
using System.Runtime.Versioning;



namespace PRIDEVIO
{
    class ProjectSettings
    {
        /// <summary>
        /// Must stay the first static field, because static initializers run in textual order and
        /// the two fields below read it; moved after them, it would still be null and they would
        /// hold only their suffixes.
        /// </summary>
        private static String PRIDEVIO_BASE_KEYNAME = SiENativeImports.SiEGetRegistryBaseKeyName();		//"SOFTWARE\\" COMPANY_NAME "\\EPP"
        private static String PRIDEVIO_NOTIFICATIONS_KEYNAME = (PRIDEVIO_BASE_KEYNAME + "\\Notifications");

        /// <summary>
        /// Equals the base key followed by a single backslash separator, with no subkey name added.
        /// </summary>
        private static String SIE_PASSWORD_KEYNAME = (PRIDEVIO_BASE_KEYNAME + "\\");

        public static String ApplicationName
        {
            get
            {
                // Not cached: every read of this property and the next two calls into the native
                // library again.
                return SiENativeImports.SiEGetApplicationName();
            }

        }
        public static String ApplicationVersion
        {
            get
            {
                return SiENativeImports.SiEGetVersion();
            }

        }
        public static String ServiceName
        {
            get
            {
                return SiENativeImports.SiEGetServiceName();
            }

        }

        public static String SiEMutex
        {
            get
            {
                return "sie.settings.F315ABFE7372";
            }
        }
        public static String BaseKeyName
        {
            get
            {
                return PRIDEVIO_BASE_KEYNAME;
            }
        }

        public static String NotificationKeyName
        {
            get
            {
                return PRIDEVIO_NOTIFICATIONS_KEYNAME;
            }
        }

        public static String PasswordKeyName
        {
            get
            {
                return SIE_PASSWORD_KEYNAME;
            }
        }

        public static String OnlineHelpLink
        {
            get
            {
                return "http://www.product-vendor.example/support.html";
            }
        }
        public static String FAQLink
        {
            get
            {
                return "http://www.product-vendor.example/app4.php?la=en&n2=Secure%20it%20Easy%20TM&short=&fullpath=&type=app&top=";
            }
        }

        public static int GetDefaultLanguageIndex
        {
            get
            {
                return 0;
            }
        }

        public static bool ShowVid
        {
            get
            {
                // ShowVid and ShowPid are fixed at true, so nothing here can switch them off at
                // run time.
                return true;
            }
        }

        public static bool ShowPid
        {
            get
            {
                return true;
            }
        }

        public static String ApplicationPurchaseLink
        {
            get
            {
                return "https://secure.shareit.com/shareit/checkout.html?PRODUCT[YOUR_PRODUCT_ID]=1&stylefrom=YOUR_PRODUCT_ID&backlink=http%3A%2F%2Fwww.product-vendor.example";
            }
        }
        public static String ApplicationUpdateCheckLink
        {
            get
            {
                return "http://www.product-vendor.example/liveupdate/Secure-it-Easy/DorteNo_Generic_Release/SecureItEasy.ver";
            }
        }
        public static String ApplicationUpdateDownloadLink
        {
            get
            {
                // Built from the folder address plus ApplicationInstallerName, so renaming the
                // installer changes the download address too.
                return "http://www.product-vendor.example/liveupdate/Secure-it-Easy/DorteNo_Generic_Release/" + ApplicationInstallerName;
            }
        }
        public static String ApplicationInstallerName
        {
            get
            {
                return "SecureItEasy.msi";
            }
        }
    }
}
