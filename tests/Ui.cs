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
}
