/*
 * Gives each test a window that runs in a fresh temporary folder holding copies of Stats.csv and
 * target.jpg and an empty settings.ini. It reaches MainWindow's private fields and handlers by
 * reflection to act as a user would. Open must be called before the other helpers, which all act
 * on Window. Dispose disposes the window, restores the previous current directory and deletes the
 * folder. Because the current directory is process-wide, the assembly attribute turns off parallel
 * test runs, so tests cannot switch each other's folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Opens the window as Program does, in a folder of its own that holds the shipped Stats.csv and target.jpg
public abstract class WindowTest : IDisposable
{
    /// <summary>
    /// Private instance members are included, as the window's controls and handlers are read here
    /// by name.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Captured at construction, before the directory is changed, so Dispose can restore it.
    /// </summary>
    readonly string Old_Folder = Environment.CurrentDirectory;
    readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    internal MainWindow Window;

    protected WindowTest()
    {
        Directory.CreateDirectory(Folder);
        foreach (string file in new[] { "Stats.csv", "target.jpg" })
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(Folder, file));
        // Tests start from an empty settings.ini, and those that need no file or other contents
        // replace it.
        File.WriteAllText(Path.Combine(Folder, "settings.ini"), "");
        // Set after copying, so the relative paths used by the window and the tests resolve into
        // this folder.
        Environment.CurrentDirectory = Folder;
    }

    public void Dispose()
    {
        if (Window != null)
            Window.Dispose();
        // The directory is restored before the delete, as Windows cannot delete a process's
        // current directory.
        Environment.CurrentDirectory = Old_Folder;
        Directory.Delete(Folder, true);
    }

    protected void Open()
    {
        Window = new MainWindow();
    }

    protected T Get<T>(string name)
    {
        // GetField returns null for an unknown name, so a misspelt field fails with a
        // NullReferenceException, and the cast fails if the field has another type.
        return (T)typeof(MainWindow).GetField(name, Members).GetValue(Window);
    }

    protected void Call(string name, params object[] args)
    {
        // The overload is picked from the arguments' runtime types, so no argument may be null.
        typeof(MainWindow).GetMethod(name, Members, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(Window, args);
    }

    // A user's click on the button or check box with this text
    protected void Click(string text)
    {
        // Only the window's direct controls are searched, and First throws if no text matches.
        Control control = Window.Controls.Cast<Control>().First(c => c.Text == text);
        // OnClick is protected; for a check box it also flips Checked, as a real click does.
        typeof(Control).GetMethod("OnClick", Members).Invoke(control, new object[] { EventArgs.Empty });
    }

    protected void Mouse(string handler, MouseButtons button, int x, int y, int delta = 0)
    {
        MouseEventArgs args = new MouseEventArgs(button, 1, x, y, delta);
        // Overrides named On... take only the event args, while the other handlers also take the
        // window as sender.
        Call(handler, handler.StartsWith("On") ? new object[] { args } : new object[] { Window, args });
    }

    protected void Key(Keys key)
    {
        Call("MainWindow_KeyDown", Window, new KeyEventArgs(key));
    }

    protected void Choose(string weapon)
    {
        ListBox lb = Get<ListBox>("lb");
        // Items end with three spaces and the name; if none matches, FindIndex gives -1 and
        // SetSelected throws.
        lb.SetSelected(lb.Items.Cast<string>().ToList().FindIndex(i => i.EndsWith("   " + weapon)), true);
    }

    internal Weapon Pattern(int i = 0)
    {
        // Index 0 is the currently chosen weapon, and later indices are patterns added to
        // comparison.
        return Get<Weapon[]>("weapons_comparison")[i];
    }

    protected string Stats
    {
        get { return Get<TextBox>("tb").Text; }
    }

    // Firing Session Stats as the window shows them after it paints
    protected string Session
    {
        get
        {
            Paint().Dispose();
            return Get<TextBox>("burst_stats").Text;
        }
    }

    // Lets the window's thread run what waits for it, as the program's message loop does
    protected static void Pump(int milliseconds)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (DateTime.Now < end)
        {
            // DoEvents runs queued messages such as timer ticks, and the 10 ms sleep keeps the
            // loop from spinning.
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
    }

    protected Bitmap Paint()
    {
        // The bitmap is window-sized; the Graphics is disposed before returning, and the caller
        // disposes the bitmap.
        Bitmap bitmap = new Bitmap(Window.Width, Window.Height);
        using (Graphics g = Graphics.FromImage(bitmap))
            Call("OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, Window.Width, Window.Height)));
        return bitmap;
    }

    protected int CountPixels(Color colour)
    {
        using (Bitmap bitmap = Paint())
        {
            int count = 0;
            // Only columns left of ConfigX − 218 are counted, and colours must match in all four
            // ARGB channels, so blended edge pixels are ignored.
            for (int x = 0; x < Window.ConfigX - 218; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y).ToArgb() == colour.ToArgb())
                        count++;
            return count;
        }
    }

    // Runs what opens a message box, reads its text and closes it as a user would
    protected static string CloseMessageBox(Action action)
    {
        string text = null;
        // A Windows Forms timer ticks on this thread, and a modal message box runs its own message
        // loop, so ticks reach the handler while action is still blocked.
        using (Timer timer = new Timer())
        {
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                // Polls every 50 ms until a form whose type is named MessageBoxForm is open, then
                // reads its text from a private field.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                text = (string)box.GetType().GetField("msgbox_text", Members).GetValue(box);
                box.Close();
            };
            timer.Start();
            action();
        }
        // Stays null if no such box opened before action returned.
        return text;
    }
}
