/*
 * Starts the application as a single instance per session by using a named mutex in the "Local\"
 * namespace.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace SiENotifier
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)  //args not used.
        {
            bool createdNew = false;
            string uniqueMutexName = @"Local\SiENotifier.EE50E11E-A9C6-4039-AE26-1E9B24A372C9";
            Mutex mt = null;

            try
            {
                // createdNew is true only for the process that creates the mutex. If creating it
                // throws, the message is printed and the process exits with code 0.
                mt = new Mutex(false, uniqueMutexName, out createdNew);
            }
            catch (Exception exp)
            {
                Console.WriteLine( exp.Message );
                System.Environment.Exit(0);
            }

            if (createdNew)
            {
                FileInfo exeFile = new FileInfo(Application.ExecutablePath);
                // Relative file paths used later now resolve against the executable's folder.
                Directory.SetCurrentDirectory(exeFile.DirectoryName);

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // The mutex is passed to the form, so it stays referenced while the form runs.
                Application.Run(new Form1(mt));
            }
            else
            {
                // A later instance shows a message box and exits without opening the form.
                System.Drawing.Icon i = SiENotifier.Properties.Resources.epp_main;
                PRIDEVIO.SiEMessageBox.Show("Another instance of " + Application.ExecutablePath + " is already started.", i);
            }
        }
    }
}
