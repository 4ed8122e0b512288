using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// The program's main window, made once on its own STA thread with a message loop, as the
/// program's start makes it; tests reach it through Run.
/// </summary>
internal static class Ui
{
    private static MainForm form;

    public static MainForm Form
    {
        get
        {
            lock (typeof(Ui))
            {
                if (form == null)
                {
                    Exception failure = null;
                    ManualResetEvent ready = new ManualResetEvent(false);
                    Thread thread = new Thread(() =>
                    {
                        try
                        {
                            form = new MainForm();
                            form.Shown += (sender, e) => ready.Set();
                            // The window is put away while the display is still there: Mono's
                            // finalizers cannot free a painted control's drawing buffer without it.
                            AppDomain.CurrentDomain.DomainUnload += (sender, e) => form.Invoke((Action)form.Dispose);
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                            ready.Set();
                        }
                        if (failure == null)
                            Application.Run(form);
                    });
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();
                    ready.WaitOne();
                    if (failure != null)
                        throw new Exception("MainForm failed to open", failure);
                }
                return form;
            }
        }
    }

    /// <summary>
    /// A folder of the tests' own for the files they open and save, kept apart from the system's
    /// temporary folder: Mono's file dialog lists the folder it shows on a thread of its own.
    /// </summary>
    public static string Folder(string name)
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "flashtool-tests");
        System.IO.Directory.CreateDirectory(folder);
        return System.IO.Path.Combine(folder, name);
    }

    /// <summary>
    /// Names a file in the window's file dialog (a field), clicks the button that shows it, and,
    /// once the dialog has listed the file's folder, presses Open or Save.
    /// </summary>
    public static void ChooseFile(string dialogField, string button, string path)
    {
        Form.BeginInvoke((Action)(() =>
        {
            FileDialog fileDialog = Field<FileDialog>(dialogField);
            fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(path);
            fileDialog.FileName = path;
            Field<Button>(button).PerformClick();
        }));
        Form dialog = null;
        // Closed before its listing thread is done, Mono's dialog has that thread fail.
        if (!WaitFor(() => (dialog = OpenDialog()) != null && Listed(dialog)))
            throw new TimeoutException("No file dialog listed " + path);
        Run(() =>
        {
            dialog.AcceptButton.PerformClick();
            return 0;
        });
        WaitFor(() => !dialog.Visible);
    }

    private static bool Listed(Control control)
    {
        ListView list = control as ListView;
        if (list != null && list.Items.Count > 0)
            return true;
        foreach (Control child in control.Controls)
        {
            if (Listed(child))
                return true;
        }
        return false;
    }

    public static T Run<T>(Func<T> function)
    {
        return (T)Form.Invoke(function);
    }

    /// <summary>
    /// A private field of the main window, read on its thread.
    /// </summary>
    public static T Field<T>(string name)
    {
        return Run(() => (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
    }

    public static string Status
    {
        get { return Run(() => Field<Infragistics.Win.UltraWinStatusBar.UltraStatusBar>("statusBar").Panels["status"].Text); }
    }

    /// <summary>
    /// Waits until the condition, checked on the window's thread, holds.
    /// </summary>
    public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (!Run(condition))
        {
            if (DateTime.Now > end)
                return false;
            Thread.Sleep(20);
        }
        return true;
    }

    /// <summary>
    /// Waits for a message box (or other dialog) on the window's thread, answers it with the
    /// given result, and gives its text: the caption, then the message.
    /// </summary>
    public static string AnswerDialog(DialogResult answer = DialogResult.OK, int milliseconds = 10000)
    {
        Form dialog = null;
        if (!WaitFor(() => (dialog = OpenDialog()) != null, milliseconds))
            return null;
        return Run(() =>
        {
            string text = dialog.Text + ": " + string.Join(" ", AllTexts(dialog));
            dialog.DialogResult = answer;
            dialog.Close();
            return text;
        });
    }

    private static Form OpenDialog()
    {
        foreach (Form open in Application.OpenForms)
        {
            if (open != form && open.Visible && open.Modal)
                return open;
        }
        return null;
    }

    private static System.Collections.Generic.IEnumerable<string> AllTexts(Control control)
    {
        // Mono's message box draws its message itself and keeps it in a private field.
        foreach (FieldInfo field in control.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(string) && field.DeclaringType.Assembly == typeof(Form).Assembly)
            {
                string text = field.GetValue(control) as string;
                if (!string.IsNullOrEmpty(text))
                    yield return text;
            }
        }
        foreach (Control child in control.Controls)
        {
            if (!string.IsNullOrEmpty(child.Text))
                yield return child.Text;
            foreach (string text in AllTexts(child))
                yield return text;
        }
    }
}
