/*
 * Supplies fixed message strings as read-only static properties. Each getter returns the same
 * literal on every call, so any code that sends or compares these messages depends on the exact
 * text here and must be changed with it.
 */
using System.Diagnostics.CodeAnalysis;


namespace PRIDEVIO
{
    class SiEPipeMessages
    {
        public static string SiEMessageDeviceChanged
        {
            get
            {
                return ("sie_device_changed");
            }

        }


        public static string SiEMessageTrial
        {
            get
            {
                return ("sie_trial");
            }

        }


        public static string SiEMessageTrialExpired
        {
            get
            {
                return ("sie_trial_expired");
            }

        }


        public static string SiEMessageTdApp
        {
            get
            {
                return ("sie_td_app");
            }

        }


        public static string SiEMessageTd
        {
            get
            {
                return ("sie_device_td");
            }

        }


        
    }
}
