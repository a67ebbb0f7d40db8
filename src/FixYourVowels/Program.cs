using System;
using System.Windows.Forms;

namespace FixYourVowels
{
    /// <summary>
    /// Starts the application with Form1 as the main window.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // These two calls must come before any window is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
