using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DorsaTro.Common.Utils;

namespace DorsaTro.PELRETOThreading
{
  /// <summary>
  /// A thread (puts a Windows Form on the thread)
  /// </summary>
  public class WorkerThread : ThreadBinderBase
  {
    #region Constructor(s)
    /// <summary>
    /// Initialises a new windows form thread
    /// </summary>
    public WorkerThread() : this(true)
    {
    }

    /// <summary>
    /// Initialises a new windows form thread
    /// </summary>
    public WorkerThread(string inName) : this(inName, true)
    {
    }

    /// <summary>
    /// Initialises a new windows form thread
    /// </summary>
    /// <param name="inIsBackGround">Is the thread a background thread</param>
    public WorkerThread(bool inIsBackGround) : this("WorkerThread", inIsBackGround)
    {
    }

    /// <summary>
    /// Initialises a new windows form thread
    /// </summary>
    /// <param name="inIsBackGround">Is the thread a background thread</param>
    public WorkerThread(string inName, bool inIsBackGround)
    {
      this.mThread = new Thread(Entrance);
      // The new thread formats and looks up resources with the creator's cultures.
      this.mThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
      this.mThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;

      this.mThread.IsBackground = inIsBackGround;
      this.mThread.Name = inName;
      if (inIsBackGround)
      {
        // The thread is registered before it starts, so test cleanup can find it.
        lock (WorkerThread.sBackgroundThreads)
        {
	        WorkerThread.sBackgroundThreads.Add(this);
        }
      }
        
      // Wait for the worker thread to start
      ManualResetEvent startedEvent = new ManualResetEvent(false);
      this.mThread.Start(startedEvent);
      // The constructor does not return until Initialise has run on the new thread, so calls made
      // right after construction find the window handle in place.
      startedEvent.WaitOne(); 
    }

    private void Entrance(object inPlugin)
    {
      // Signal start
      ManualResetEvent startedEvent = inPlugin as ManualResetEvent;
      // This must run here rather than in the constructor, so the checker, the window and the
      // exception subscription belong to the worker thread.
      Initialise();

      // Signal we are on the stage's thread
      startedEvent.Set();

      // Run Message loop on STA thread
      // That is, make sure that when this is the first time an application is messages,
      // or thread is running, then, the STAThread attribute is used
      // STA = single thread apartment
      Application.Run(new ApplicationContext(new LoopOwner()));

      // Make sure we don't hog references
      lock (WorkerThread.sBackgroundThreads)
      {
	      // Application.Run above only returns after ExitThread, so the entry is removed as the
	      // thread finishes. For a foreground thread there is no entry, and Remove does nothing.
	      WorkerThread.sBackgroundThreads.Remove(this);
      }
    }
    #endregion

    /// <summary>
    /// Never shown; it is the main form of the worker's message loop. Under Mono a loop with no
    /// main form is not the one ExitThread ends (the quit goes to the first thread that showed a
    /// window, ending the program's own loop), so each worker's loop has this form.
    /// </summary>
    private class LoopOwner : Form
    {
      public LoopOwner()
      {
        CreateHandle();
      }

      protected override void SetVisibleCore(bool value)
      {
        base.SetVisibleCore(false);
      }
    }

    #region Methods
    private void OnQuit()
    {
      // Running is the zero value, so a foreground thread passes only with no other flags set, and
      // a background thread only with exactly Background.
      if ((this.mThread.ThreadState != System.Threading.ThreadState.Running) &&
         (this.mThread.ThreadState != System.Threading.ThreadState.Background))
      {
        throw new ThreadAlreadyQuitException();
      }
      this.CheckThread();
      // ExitThread ends the message loop of the calling thread, which is why CheckThread must
      // confirm this is the worker thread first.
      System.Windows.Forms.Application.ExitThread();
    }

    /// <summary>
    /// Quit the thread...
    /// </summary>
    public void Quit()
    {
      // OnQuit is queued to the worker, and this returns before the thread has stopped.
      this.Start(this.OnQuit);
    }
        
    /// <summary>
    /// Stops the thread and waits for it to finish
    /// </summary>
    public void QuitAndWait()
    {
      // This must be called from another thread. The worker only leaves its loop after processing
      // the queued OnQuit, so spinning on the worker itself would never end.
      if (this.Alive == true)
      {
	      this.Quit();

        // Spin on thread dying, so that dependant services can shut down in order
        while (this.Alive)
        {
          System.Threading.Thread.Sleep(10);
        }
      }
    }

    /// <summary>
    /// Name of the thread
    /// </summary>
    public string ThreadName
    {
      get
      {
        return (this.mThread.Name);
      }
    }

    /// <summary>
    /// The worker thread
    /// </summary>
    public Thread WorkThread
    {
      get
      {
        return (this.mThread);
      }
    }

    /// <summary>
    /// Gets or sets the relative priority of the Thread
    /// </summary>
    public ThreadPriority Priority
    {
      get
      {
        return this.mThread.Priority;
      }
      set
      {
        this.mThread.Priority = value;
      }
    }

    /// <summary>
    /// Is the thread alive...
    /// </summary>
    public bool Alive
    {
      get
      {
        return (this.mThread.IsAlive);
      }
    }

    /// <summary>
    /// NUnit - destroys any remaining background threads
    /// </summary>
    public static void NUnit_QuitBackgroundThreads()
    {
      while (WorkerThread.sBackgroundThreads.Count > 0)
      {
        try
        {
          // Each pass relies on Entrance having removed the thread from the list before it died,
          // so that Count shrinks.
          sBackgroundThreads[0].QuitAndWait();
        }
        catch
        {
        }
      }
    }
    #endregion

    #region Members
    private readonly Thread mThread;
    private static List<WorkerThread> sBackgroundThreads = new List<WorkerThread>();
    #endregion
  }
}
