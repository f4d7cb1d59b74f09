/*
 * Entry point: sets visual styles and text rendering, then runs Form1 on an STA thread until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace E_Mouse
{
    static class Program
    {
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
