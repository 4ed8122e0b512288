using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using DorsaTro.Common.Utils;

namespace DorsaTro.PELRETOThreading
{
  /// <summary>
  /// Base class for binding windows/threads so that one can easily call methods on them, checking
  /// the correct thread is used
  /// </summary>
  [ToolboxItem(false)]
  public abstract class ThreadBinderBase : ISynchronizeInvoke, IDisposable
  {
    #region Overridden
    /// <summary>
    /// Destructor
    /// </summary>
    ~ThreadBinderBase()
    {
      // Called from the finalizer with false, so the static event is not touched from the
      // finalizer thread.
      Dispose(false);
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // Dispose has already run the cleanup, so the finalizer is not needed.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose pattern
    /// </summary>
    /// <param name="inDisposing">true if dispose is being called, false otherwise</param>
    protected virtual void Dispose(bool inDisposing)
    {
      // Only the disposing path unsubscribes. While subscribed, the static
      // Application.ThreadException event keeps a reference to this instance.
      if (inDisposing)
      {
        // Unsubscribe
        Application.ThreadException -= OnThreadException;
      }
    }
    #endregion

    #region Events
    /// <summary>
    /// Event when a thread exception occurs
    /// </summary>
    public event EventHandler<ThreadExceptionEventArgs> ThreadException
    {
      add
      {
        EventHandler<ThreadExceptionEventArgs> comparand;
        EventHandler<ThreadExceptionEventArgs> orig;
        do
        {
          orig = this.mThreadExceptionEvent;
          // When no handler is subscribed yet, orig is null and Combine returns value itself.
          EventHandler<ThreadExceptionEventArgs> handler2 = (EventHandler<ThreadExceptionEventArgs>) Delegate.Combine(orig, value);
          comparand = orig;
          // Delegates are immutable, so Combine builds a new list and the swap only succeeds if
          // the field still holds the list that was read. If another thread changed it in between,
          // the exchange returns that newer list and the loop retries. For example, two threads
          // adding at once both read the same list, one swap fails, and that thread recombines
          // onto the winner's list, so no handler is lost.
          orig = System.Threading.Interlocked.CompareExchange<EventHandler<ThreadExceptionEventArgs>>(ref this.mThreadExceptionEvent, handler2, comparand);
        }
        while (orig != comparand);
      }
      remove
      {
        EventHandler<ThreadExceptionEventArgs> comparand;
        EventHandler<ThreadExceptionEventArgs> orig;
        do
        {
          orig = this.mThreadExceptionEvent;
          // Removing a handler that is not in the list gives back the same list. Removing the last
          // handler leaves the field null.
          EventHandler<ThreadExceptionEventArgs> handler2 = (EventHandler<ThreadExceptionEventArgs>) Delegate.Remove(orig, value);
          comparand = orig;
          // The same compare-and-swap retry as in add, so a remove that races with an add or
          // another remove keeps the other thread's change.
          orig = System.Threading.Interlocked.CompareExchange<EventHandler<ThreadExceptionEventArgs>>(ref this.mThreadExceptionEvent, handler2, comparand);
        }
        while (orig != comparand);
      }
    }
    #endregion

    #region Delegates
    /// <summary>
    /// Delegate for no parameters
    /// </summary>
    public delegate void NoParamDel();

    /// <summary>
    /// Delegate for no parameters
    /// </summary>
    public delegate R NoParamDel<R>();

    /// <summary>
    /// Delegate for one parameter
    /// </summary>
    /// <typeparam name="A">Parameter type</typeparam>
    /// <param name="p0">Parameter to delegate</param>
    public delegate void OneParamDel<A>(A p0);

    /// <summary>
    /// Delegate for one parameter
    /// </summary>
    /// <typeparam name="A">Parameter type</typeparam>
    /// <param name="p0">Parameter to delegate</param>
    public delegate R OneParamDel<R, A>(A p0);

    /// <summary>
    /// Delegate for two parameters
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <param name="p0">First Parameter to delegate</param>
    /// <param name="p1">Second Parameter to delegate</param>
    public delegate void TwoParamDel<A, B>(A p0, B p1);

    /// <summary>
    /// Delegate for two parameters
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <param name="p0">First Parameter to delegate</param>
    /// <param name="p1">Second Parameter to delegate</param>
    public delegate R TwoParamDel<R, A, B>(A p0, B p1);

    /// <summary>
    /// Delegate for three parameters
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <param name="p0">First Parameter to delegate</param>
    /// <param name="p1">Second Parameter to delegate</param>
    /// <param name="p2">Third Parameter to delegate</param>
    public delegate void ThreeParamDel<A, B, C>(A p0, B p1, C p2);

    /// <summary>
    /// Delegate for three parameters
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <param name="p0">First Parameter to delegate</param>
    /// <param name="p1">Second Parameter to delegate</param>
    /// <param name="p2">Third Parameter to delegate</param>
    public delegate R ThreeParamDel<R, A, B, C>(A p0, B p1, C p2);

    /// <summary>
    /// Delegate for four parameters
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <typeparam name="D">Fourth Parameter type</typeparam>
    /// <param name="p0">First Parameter to delegate</param>
    /// <param name="p1">Second Parameter to delegate</param>
    /// <param name="p2">Third Parameter to delegate</param>
    /// <param name="p3">Fourth Parameter to delegate</param>
    public delegate void FourParamDel<A, B, C, D>(A p0, B p1, C p2, D p3);

    /// <summary>
    /// Delegate for four parameters
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <typeparam name="D">Fourth Parameter type</typeparam>
    /// <param name="p0">First Parameter to delegate</param>
    /// <param name="p1">Second Parameter to delegate</param>
    /// <param name="p2">Third Parameter to delegate</param>
    /// <param name="p3">Fourth Parameter to delegate</param>
    public delegate R FourParamDel<R, A, B, C, D>(A p0, B p1, C p2, D p3);

    /// <summary>
    /// Delegate for five parameters
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <typeparam name="D">Fourth Parameter type</typeparam>
    /// <typeparam name="E">Fifth Parameter type</typeparam>
    /// <param name="p0">First Parameter to delegate</param>
    /// <param name="p1">Second Parameter to delegate</param>
    /// <param name="p2">Third Parameter to delegate</param>
    /// <param name="p3">Fourth Parameter to delegate</param>
    /// <param name="p4">Fifth Parameter to delegate</param>
    public delegate void FiveParamDel<A, B, C, D, E>(A p0, B p1, C p2, D p3, E p4);

    /// <summary>
    /// Delegate for five parameters
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <typeparam name="D">Fourth Parameter type</typeparam>
    /// <typeparam name="E">Fifth Parameter type</typeparam>
    /// <param name="p0">First Parameter to delegate</param>
    /// <param name="p1">Second Parameter to delegate</param>
    /// <param name="p2">Third Parameter to delegate</param>
    /// <param name="p3">Fourth Parameter to delegate</param>
    /// <param name="p4">Fifth Parameter to delegate</param>
    public delegate R FiveParamDel<R, A, B, C, D, E>(A p0, B p1, C p2, D p3, E p4);
    #endregion

    #region Constructor(s)
    /// <summary>
    /// Initialise the thread binder
    /// </summary>
    protected void Initialise()
    {
      // Initialise may run only once per instance. A second call throws before anything is
      // subscribed or created. The checker and the window are created on the calling thread, so
      // whichever thread runs this becomes the bound thread. The window comes last, so IsRunning
      // only turns true once everything else is in place.
      if (this.mChecker != null)
      {
        throw new BoundThreadException("mChecker is not null (This can happen if one thread binder is not disposed before another is added.)");
      }

      // Subscribe to Thread exceptions
      Application.ThreadException += OnThreadException;

      // Create a checker thread
      this.mChecker = new ThreadChecker();

      // Create a dummy window to be able to pass data between threads
      this.mDummyWindow = new DummyWindow();
    }

    /// <summary>
    /// This runs for exceptions that Windows Forms routes to Application.ThreadException, such as
    /// one thrown by a delegate queued with Start.
    /// </summary>
    private void OnThreadException(object sender, ThreadExceptionEventArgs e)
    {
      // Report to those who subscribed to the event
      EventSource.TriggerSync(mThreadExceptionEvent, this, e);
      // Subscribers are told first, and the exception is then reported centrally whether or not
      // anyone subscribed.
      DorsaTro.Common.Utils.ExceptionHandler.ReportThreadException(e.Exception);
    }

    /// <summary>
    /// Check if thread bound thread is current
    /// </summary>
    public void CheckThread()
    {
      // This needs Initialise to have run, since mChecker is null until then.
      this.mChecker.Check();
    }

    /// <summary>
    /// Check that the calling thread is not the bound thread
    /// </summary>
    public void CheckNotOnThread()
    {
      // This also needs Initialise to have run.
      this.mChecker.CheckNot();
    }

    /// <summary>
    /// Is the window running
    /// </summary>
    public bool IsRunning
    {
      get
      {
        // This is true once the window handle exists. Before Initialise, mDummyWindow is still
        // null.
        return (this.mDummyWindow.IsHandleCreated);
      }
    }
    #endregion

    #region Interface
    #region Call
    #region No Parameter
    /// <summary>
    /// Start method asynchronously
    /// </summary>
    /// <param name="inDelegate">Delegate to method</param>
    public void Start(NoParamDel inDelegate)
    {
      // This is fire-and-forget. There is no thread check, so it may be called from the bound
      // thread as well, and the delegate then runs on a later pass of the message loop. The
      // IAsyncResult is discarded, so an exception from the delegate surfaces in the bound
      // thread's message loop, not in the caller.
      this.BeginInvoke(inDelegate, new object[]{ });
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public void Call(NoParamDel inDelegate, bool inIfOnBoundThreadDontDelegate)
    {
      // The direct path is taken only when the caller asked for it and is already on the bound
      // thread. Every other case, including the flag being false on the bound thread, falls
      // through to the check and the marshalled call.
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        // The delegate runs immediately on the current thread. Any exception it throws reaches the
        // caller directly.
        inDelegate();
      }
      else
      {
        // The check runs before anything is queued, so a call from the bound thread is caught here
        // instead of being sent to its own queue.
        CheckNotOnThread();
        this.Invoke(inDelegate, new object[]{ });
      }
    }

    /// <summary>
    /// Call method on the binding thread synchronously
    /// </summary>
    /// <param name="inDelegate">Method to call</param>
    public void Call(NoParamDel inDelegate)
    {
      // With the flag false, a call from the bound thread is never run directly. It always goes
      // through CheckNotOnThread.
      this.Call(inDelegate, false);
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public R Return<R>(NoParamDel<R> inDelegate, bool inIfOnBoundThreadDontDelegate)
    {
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        return (inDelegate());
      }
      CheckNotOnThread();
      // Invoke returns object, so the result is cast back. For a value type R, this unboxes the
      // value the delegate returned.
      return ((R)this.Invoke(inDelegate, new object[]{ }));
    }

    /// <summary>
    /// Call method on the binding thread synchronously
    /// </summary>
    /// <param name="inDelegate">Method to call</param>
    public R Return<R>(NoParamDel<R> inDelegate)
    {
      return (this.Return<R>(inDelegate, false));
    }
    #endregion

    #region One Parameter
    /// <summary>
    /// Start method asynchronously
    /// </summary>
    /// <typeparam name="A">Parameter type</typeparam>
    /// <param name="inDelegate">Delegate to method</param>
    /// <param name="inP0">Parameter to delegate</param>
    public void Start<A>(OneParamDel<A> inDelegate, A inP0)
    {
      // Arguments travel as an object array, so value types are boxed. The array order must match
      // the delegate's parameter order.
      this.BeginInvoke(inDelegate, new object[]{inP0});
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">Parameter</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public void Call<A>(OneParamDel<A> inDelegate, A inP0, bool inIfOnBoundThreadDontDelegate)
    {
      // The same rules as the no-parameter Call apply. The argument is boxed into the array used
      // for Invoke.
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        inDelegate(inP0);
      }
      else
      {
        CheckNotOnThread();
        this.Invoke(inDelegate, new object[]{inP0});
      }
    }

    /// <summary>
    /// Call method on the binding thread synchronously
    /// </summary>
    /// <param name="inDelegate">Method to call</param>
    public void Call<A>(OneParamDel<A> inDelegate, A inP0)
    {
      this.Call(inDelegate, inP0, false);
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">Parameter</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public R Return<R, A>(OneParamDel<R, A> inDelegate, A inP0, bool inIfOnBoundThreadDontDelegate)
    {
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        return (inDelegate(inP0));
      }
      CheckNotOnThread();
      // The same rules as the no-parameter Return apply. The single argument is passed in an array
      // and the boxed result is cast back to R.
      return ((R)this.Invoke(inDelegate, new object[]{inP0}));
    }

    /// <summary>
    /// Call method on the binding thread synchronously and return parameter
    /// </summary>
    /// <param name="inDelegate">Method to call</param>
    public R Return<R, A>(OneParamDel<R, A> inDelegate, A inP0)
    {
      return (this.Return(inDelegate, inP0, false));
    }
    #endregion

    #region Two Parameters
    /// <summary>
    /// Start method asynchronously
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <param name="inDelegate">Delegate to method</param>
    /// <param name="inP0">First Parameter to delegate</param>
    /// <param name="inP1">Second Parameter to delegate</param>
    public void Start<A, B>(TwoParamDel<A, B> inDelegate, A inP0, B inP1)
    {
      this.BeginInvoke(inDelegate, new object[]{inP0, inP1});
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public void Call<A, B>(TwoParamDel<A, B> inDelegate, A inP0, B inP1, bool inIfOnBoundThreadDontDelegate)
    {
      // The same rules as the no-parameter Call apply, with both arguments passed in order.
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        inDelegate(inP0, inP1);
      }
      else
      {
        CheckNotOnThread();
        this.Invoke(inDelegate, new object[]{inP0, inP1});
      }
    }

    /// <summary>
    /// Call method on the binding thread synchronously
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First Parameter</param>
    /// <param name="inP1">Second parameter</param>
    public void Call<A, B>(TwoParamDel<A, B> inDelegate, A inP0, B inP1)
    {
      this.Call(inDelegate, inP0, inP1, false);
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public R Return<R, A, B>(TwoParamDel<R, A, B> inDelegate, A inP0, B inP1, bool inIfOnBoundThreadDontDelegate)
    {
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        return (inDelegate(inP0, inP1));
      }
      CheckNotOnThread();
      return ((R)this.Invoke(inDelegate, new object[]{inP0, inP1}));
    }

    /// <summary>
    /// Call method on the binding thread synchronously, and return parameter
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First Parameter</param>
    /// <param name="inP1">Second parameter</param>
    public R Return<R, A, B>(TwoParamDel<R, A, B> inDelegate, A inP0, B inP1)
    {
      return (this.Return<R, A, B>(inDelegate, inP0, inP1, false));
    }
    #endregion

    #region Three Parameters
    /// <summary>
    /// Start method asynchronously
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <param name="inDelegate">Delegate to method</param>
    /// <param name="inP0">First Parameter to delegate</param>
    /// <param name="inP1">Second Parameter to delegate</param>
    /// <param name="inP2">Third Parameter to delegate</param>
    public void Start<A, B, C>(ThreeParamDel<A, B, C> inDelegate, A inP0, B inP1, C inP2)
    {
      this.BeginInvoke(inDelegate, new object[]{inP0, inP1, inP2});
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <typeparam name="C">Third parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public void Call<A, B, C>(ThreeParamDel<A, B, C> inDelegate, A inP0, B inP1, C inP2, bool inIfOnBoundThreadDontDelegate)
    {
      // The same rules as the no-parameter Call apply, with three arguments passed in order.
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        inDelegate(inP0, inP1, inP2);
      }
      else
      {
        CheckNotOnThread();
        this.Invoke(inDelegate, new object[]{inP0, inP1, inP2});
      }
    }

    /// <summary>
    /// Call method on the binding thread synchronously
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First Parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    public void Call<A, B, C>(ThreeParamDel<A, B, C> inDelegate, A inP0, B inP1, C inP2)
    {
      this.Call(inDelegate, inP0, inP1, inP2, false);
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <typeparam name="C">Third parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public R Return<R, A, B, C>(ThreeParamDel<R, A, B, C> inDelegate, A inP0, B inP1, C inP2, bool inIfOnBoundThreadDontDelegate)
    {
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        return (inDelegate(inP0, inP1, inP2));
      }
      CheckNotOnThread();
      return ((R)this.Invoke(inDelegate, new object[]{inP0, inP1, inP2}));
    }

    /// <summary>
    /// Call method on the binding thread synchronously, and return parameter
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <typeparam name="C">Third parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First Parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    public R Return<R, A, B, C>(ThreeParamDel<R, A, B, C> inDelegate, A inP0, B inP1, C inP2)
    {
      return (this.Return<R, A, B, C>(inDelegate, inP0, inP1, inP2, false));
    }
    #endregion

    #region Four Parameters
    /// <summary>
    /// Start method asynchronously
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <typeparam name="D">Fourth Parameter type</typeparam>
    /// <param name="inDelegate">Delegate to method</param>
    /// <param name="inP0">First Parameter to delegate</param>
    /// <param name="inP1">Second Parameter to delegate</param>
    /// <param name="inP2">Third Parameter to delegate</param>
    /// <param name="inP3">Fourth Parameter to delegate</param>
    public void Start<A, B, C, D>(FourParamDel<A, B, C, D> inDelegate, A inP0, B inP1, C inP2, D inP3)
    {
      this.BeginInvoke(inDelegate, new object[]{inP0, inP1, inP2, inP3});
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <typeparam name="C">Third parameter type</typeparam>
    /// <typeparam name="D">Fourth parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    /// <param name="inP3">Fourth Parameter</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public void Call<A, B, C, D>(FourParamDel<A, B, C, D> inDelegate, A inP0, B inP1, C inP2, D inP3, bool inIfOnBoundThreadDontDelegate)
    {
      // The same rules as the no-parameter Call apply, with four arguments passed in order.
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        inDelegate(inP0, inP1, inP2, inP3);
      }
      else
      {
        CheckNotOnThread();
        this.Invoke(inDelegate, new object[]{inP0, inP1, inP2, inP3});
      }
    }

    /// <summary>
    /// Call method on the binding thread synchronously
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <typeparam name="D">Fourth Parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First Parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    /// <param name="inP3">Fourth Parameter</param>
    public void Call<A, B, C, D>(FourParamDel<A, B, C, D> inDelegate, A inP0, B inP1, C inP2, D inP3)
    {
      this.Call(inDelegate, inP0, inP1, inP2, inP3, false);
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <typeparam name="C">Third parameter type</typeparam>
    /// <typeparam name="D">Fourth parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    /// <param name="inP3">Fourth Parameter</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public R Return<R, A, B, C, D>(FourParamDel<R, A, B, C, D> inDelegate, A inP0, B inP1, C inP2, D inP3, bool inIfOnBoundThreadDontDelegate)
    {
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        return (inDelegate(inP0, inP1, inP2, inP3));
      }
      CheckNotOnThread();
      return ((R)this.Invoke(inDelegate, new object[]{inP0, inP1, inP2, inP3}));
    }

    /// <summary>
    /// Call method on the binding thread synchronously, and return parameter
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <typeparam name="C">Third parameter type</typeparam>
    /// <typeparam name="D">Fourth parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First Parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    /// <param name="inP3">Fourth Parameter</param>
    public R Return<R, A, B, C, D>(FourParamDel<R, A, B, C, D> inDelegate, A inP0, B inP1, C inP2, D inP3)
    {
      return (this.Return<R, A, B, C, D>(inDelegate, inP0, inP1, inP2, inP3, false));
    }
    #endregion

    #region Five Parameters
    /// <summary>
    /// Start method asynchronously
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <typeparam name="D">Fourth Parameter type</typeparam>
    /// <typeparam name="E">Fifth Parameter type</typeparam>
    /// <param name="inDelegate">Delegate to method</param>
    /// <param name="inP0">First Parameter to delegate</param>
    /// <param name="inP1">Second Parameter to delegate</param>
    /// <param name="inP2">Third Parameter to delegate</param>
    /// <param name="inP3">Fourth Parameter to delegate</param>
    /// <param name="inP4">Fifth Parameter to delegate</param>
    public void Start<A, B, C, D, E>(FiveParamDel<A, B, C, D, E> inDelegate, A inP0, B inP1, C inP2, D inP3, E inP4)
    {
      this.BeginInvoke(inDelegate, new object[]{inP0, inP1, inP2, inP3, inP4});
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <typeparam name="C">Third parameter type</typeparam>
    /// <typeparam name="D">Fourth parameter type</typeparam>
    /// <typeparam name="E">Fifth parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    /// <param name="inP3">Fourth Parameter</param>
    /// <param name="inP4">Fifth Parameter</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public void Call<A, B, C, D, E>(FiveParamDel<A, B, C, D, E> inDelegate, A inP0, B inP1, C inP2, D inP3, E inP4, bool inIfOnBoundThreadDontDelegate)
    {
      // The same rules as the no-parameter Call apply, with five arguments passed in order.
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        inDelegate(inP0, inP1, inP2, inP3, inP4);
      }
      else
      {
        CheckNotOnThread();
        this.Invoke(inDelegate, new object[]{inP0, inP1, inP2, inP3, inP4});
      }
    }

    /// <summary>
    /// Call method on the binding thread synchronously
    /// </summary>
    /// <typeparam name="A">First Parameter type</typeparam>
    /// <typeparam name="B">Second Parameter type</typeparam>
    /// <typeparam name="C">Third Parameter type</typeparam>
    /// <typeparam name="D">Fourth Parameter type</typeparam>
    /// <typeparam name="E">Fifth Parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First Parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    /// <param name="inP3">Fourth Parameter</param>
    /// <param name="inP4">Fifth Parameter</param>
    public void Call<A, B, C, D, E>(FiveParamDel<A, B, C, D, E> inDelegate, A inP0, B inP1, C inP2, D inP3, E inP4)
    {
      this.Call(inDelegate, inP0, inP1, inP2, inP3, inP4, false);
    }

    /// <summary>
    /// Runs the delegate (synchronously) on the "thread bound" thread. The calling thread WAITS for
    /// method to return
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <typeparam name="C">Third parameter type</typeparam>
    /// <typeparam name="D">Fourth parameter type</typeparam>
    /// <typeparam name="E">Fifth parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    /// <param name="inP3">Fourth Parameter</param>
    /// <param name="inP4">Fifth Parameter</param>
    /// <param name="inIfOnBoundThreadDontDelegate">If you are already on the thread, call method directly, do not use delegate (and therefore avoid checks that this is not the case)</param>
    public R Return<R, A, B, C, D, E>(FiveParamDel<R, A, B, C, D, E> inDelegate, A inP0, B inP1, C inP2, D inP3, E inP4, bool inIfOnBoundThreadDontDelegate)
    {
      if ((inIfOnBoundThreadDontDelegate) &&
          (this.mChecker.OnExpectedThread()))
      {
        return (inDelegate(inP0, inP1, inP2, inP3, inP4));
      }
      CheckNotOnThread();
      return ((R)this.Invoke(inDelegate, new object[]{inP0, inP1, inP2, inP3, inP4}));
    }

    /// <summary>
    /// Call method on the binding thread synchronously, and return parameter
    /// </summary>
    /// <typeparam name="A">First parameter type</typeparam>
    /// <typeparam name="B">Second parameter type</typeparam>
    /// <typeparam name="C">Third parameter type</typeparam>
    /// <typeparam name="D">Fourth parameter type</typeparam>
    /// <typeparam name="E">Fifth parameter type</typeparam>
    /// <param name="inDelegate">Method to call</param>
    /// <param name="inP0">First Parameter</param>
    /// <param name="inP1">Second Parameter</param>
    /// <param name="inP2">Third Parameter</param>
    /// <param name="inP3">Fourth Parameter</param>
    /// <param name="inP4">Fifth Parameter</param>
    public R Return<R, A, B, C, D, E>(FiveParamDel<R, A, B, C, D, E> inDelegate, A inP0, B inP1, C inP2, D inP3, E inP4)
    {
      return (this.Return<R, A, B, C, D, E>(inDelegate, inP0, inP1, inP2, inP3, inP4, false));
    }
    #endregion
    #endregion

    #region ISynchronizeInvoke Members
    /// <summary>
    /// Begin invoking the delegate on the thread bound thread
    /// </summary>
    public IAsyncResult BeginInvoke(Delegate method, params object[] args)
    {
      // The delegate is posted to the window's thread and this returns at once. The delegate's
      // argument count and types must match args.
      return (this.mDummyWindow.BeginInvoke(method, args));
    }

    /// <summary>
    /// Helper function to end invoke
    /// </summary>
    public object EndInvoke(IAsyncResult result)
    {
      // This waits for the posted delegate to finish and gives back its return value. An exception
      // thrown by the delegate is rethrown here.
      return (this.mDummyWindow.EndInvoke(result));
    }

    /// <summary>
    /// Helper funciton to Invoke delegate
    /// </summary>
    public object Invoke(Delegate method, params object[] args)
    {
      // Synchronous calls go through ThreadUtils.InvokeWithTimeout rather than straight to the
      // window's Invoke, and are given the expected thread as well as the window. BeginInvoke and
      // EndInvoke, by contrast, go directly to the window.
      return (ThreadUtils.InvokeWithTimeout(this.mChecker.ExpectedThread, this.mDummyWindow, method, args));
    }

    /// <summary>
    /// Is it nessary to invoke the function call
    /// </summary>
    public bool InvokeRequired
    {
      get
      {
        // This is true on every thread other than the one that created the window's handle.
        return (this.mDummyWindow.InvokeRequired);
      }
    }
    #endregion
    #endregion

    #region Internal Classes
    /// <summary>
    /// The control is never shown. It exists only so its handle gives the bound thread a message
    /// queue that other threads can post delegates to.
    /// </summary>
    private class DummyWindow : Control
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DummyWindow()
      {
       // Forcing the handle now ties the window to the thread running this constructor. Invoke,
       // BeginInvoke and InvokeRequired all work from the thread that owns the handle, and they
       // need a handle to exist.
       CreateHandle(); 
      }
    }
    #endregion

    #region Member Data
    // The thread checker, used to ensure the correct thread is calling other methods
    private ThreadChecker mChecker;

    /// <summary>
    /// A Window for binding so that Synchronous can be bound to the recording thread
    /// </summary>
    private DummyWindow mDummyWindow;

    /// <summary>
    /// Thread exception event
    /// </summary>
    private EventHandler<ThreadExceptionEventArgs> mThreadExceptionEvent;
    #endregion
  }
}
