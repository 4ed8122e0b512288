/*
 * Runs one register read on a module as a transaction and reports the outcome to a feedback
 * object. The constructor checks the request's size and address range. Start issues the
 * asynchronous read, and Resume repeats it from the start address. On success or failure the
 * transaction first removes itself from the module and only then calls the feedback. Feedback is
 * sent only if its target is still an IGenCommReadFeedback and reports Active.
 */
using DorsaTro.Comms;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.Exceptions;

//===============================================================
#region Class 

//===============================================================
#region Class: ReadRegisters


    internal class ReadRegisters : ModuleTransaction
    {
      //=============================
      #region Private

      private ReadRequestWithFeedback request;

      #endregion

      //=============================
      #region Public: Constructors

      public ReadRegisters(GenCommModule module, GenCommReadRequest request, IGenCommReadFeedback callback)
        : base(module)
      {
        this.request = new ReadRequestWithFeedback(request, callback);

        // A request of 126 or more registers throws here, so callers must split longer ranges into
        // several requests.
        if (request.RegisterCount > 125)
        {
          throw new DSEException(
            "Tried to add a read request for more than 125 registers to an operation.");
        }

        if (request.EndAddress > request.MaxReadableEndAddress)
        {
          throw new DSEException(
            "Tried to add a read request for registers that are not addressable.");
        }
      }

      #endregion

      //=============================
      #region Public: Methods

      protected internal override void Start()
      {
        //---
        this.InitialiseTransactionIdAndStatus();
        // The whole range is requested in one asynchronous read; the result comes back through
        // ReadSuccess or ReadFailed.
        this.Module.PerformAsyncReadRegisters(this, this.request.Request.StartAddress, (ushort)this.request.Request.RegisterCount);
      }

      protected internal override void ReadFailed(GenCommError genCommError)
      {
        // The transaction is removed from the module before the callback runs. A callback that
        // re-issues the same request, as the fetcher does on failure, therefore queues a new
        // transaction instead of colliding with this one.
        InitialiseTransactionIdAndStatus();

        //---
        this.Done();

        //---
        IGenCommReadFeedback callback = 
            this.request.Feedback.Target as IGenCommReadFeedback;
        // A feedback target that is gone or of another type gets no notification, and the request
        // is then simply dropped.
        if (callback != null)
        {
          if (callback.Active == true)
          {
            callback.RequestFailed(this.Module, this.request.Request, genCommError);
          }
        }      
      }      

      protected internal override void ReadSuccess(WordArray words)
      {
        InitialiseTransactionIdAndStatus();

        //---
        this.Done();

        //---
        IGenCommReadFeedback callback = 
                this.request.Feedback.Target as IGenCommReadFeedback;
        if (callback != null)
        {
          if (callback.Active == true)
          {
            // The result pairs the original request, which carries the start address, with the
            // returned words.
            GenCommReadResult newArgs = new GenCommReadResult(this.request.Request, words);
            
            callback.RequestCompleted(this.Module, newArgs);
          }
        }          
      }
      
      /// <summary>
      /// Resuming repeats the whole read from its start address rather than continuing a partial
      /// one.
      /// </summary>
      protected internal override void Resume()
      {
        InitialiseTransactionIdAndStatus();

        //---
        Start();
      }


     /// <summary>
     /// Read-only transaction: the write outcomes have nothing to report.
     /// </summary>
     protected internal override void WriteFailed(GenCommError genCommError)
      {
      }
     protected internal override void WriteSuccess()
     {
     }

      /// <summary>
      /// Nothing is held while suspended, because Resume restarts the read in full.
      /// </summary>
      protected internal override void Suspend()
      {
      }

      #endregion

      //=============================
      #region Private: Methods
      
      private void Done()
      {
        // Removal through the module lets the module drop this transaction before any feedback
        // sees the outcome.
        this.Module.SafelyRemoveOperation(this);
      }

      #endregion 
    }
    #endregion
    
#endregion
