/*
 * Starts the Windows Forms message loop with a MainWindow as main form; Run returns once that form
 * closes.
 */
using System;
using System.Windows.Forms;

class Program
{
    /// <summary>
    /// Windows Forms needs a single-threaded apartment for features such as clipboard and
    /// drag-and-drop.
    /// </summary>
    [STAThread]
    static void Main()
    {
        Application.Run(new MainWindow());
    }
}
