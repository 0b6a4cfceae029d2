/*
 * Starts the Windows Forms message loop with a Settings form as the main window.
 */
using System;
using System.Windows.Forms;

namespace Ralvofen.PostSetup
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Settings());
        }
    }
}
