/*
 * Drives a firmware update over a USB comms channel by sending single-byte command PDUs to a
 * bootloader and moving a queue of update steps forward as replies arrive. PrepareUpdateFile loads
 * a firmware package and fills UpdateSteps with closures that call the public commands. Each
 * command hands its private worker to boundThread; the worker transmits a PDU and sets
 * awaitingReply. channel_DataRxd matches each reply against the sent PDU's function code: file
 * transfers move on one fragment per ACK, other commands complete or fail the current step, and
 * 'P' replies are shown as progress. A periodic timer sends LinkCheck when idle and raises link up
 * and link down events, while a one-shot 700 ms timer paces the repeated status polls that follow
 * a buffered write.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml.Linq;
using DorsaTro.Common.FileHandling;
using DorsaTro.Common.Utils;
using DorsaTro.Comms.USB;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.FirmwareUpdate_DevClass_1
{
    using Comms;
    using DorsaTro.Attributes;
    
    public class FirmwareUpdate_DevClass_1
        : FirmwareUpdateDeviceBase, IUSBFirmwareUpdateDevice
    {
        /// <summary>
        /// Function codes are single ASCII letters sent as the PDU's first byte. The lowercase
        /// codes pair with uppercase ones ('a'/'A', 'e'/'E', 'd'/'D', 'c'/'C', 's'/'S', 't'/'T'),
        /// and the two status polls use the lowercase letter of their command ('z' for 'Z', 'g' for
        /// 'G').
        /// </summary>
        protected enum MessageType : byte
        {
            LinkCheck = (byte)'L',
            FlashWrite = (byte)'F',
            Quit = (byte)'Q',
            Reset = (byte)'R',
            Jump = (byte)'J',
            Verify = (byte)'V',
            LockFlash = (byte)'K',
            UnlockFlash = (byte)'U',
            BeginCoprocessorTransfer = (byte)'A',
            EndCoprocessorTransfer = (byte)'E',
            BeginControlProcessorTransfer = (byte)'a',
            EndControlProcessorTransfer = (byte)'e',
            DownloadCoprocessorBinary = (byte)'D',
            VerifyCoprocessorBinary = (byte)'C',
            DownloadControlProcessorBinary = (byte)'d',
            VerifyControlProcessorBinary = (byte)'c',
            WriteSPIFlash = (byte)'S',
            VerifySPIFlash = (byte)'T',
            WriteControlProcessorSPIFlash = (byte)'s',
            VerifyControlProcessorSPIFlash = (byte)'t',
            EraseFlash = (byte)'Z',
            EraseFlashStatus = (byte)'z',
            WriteBufferedFile = (byte)'G',
            WriteBufferedFileStatus = (byte)'g'
        }
        
        /// <summary>
        /// ASCII ACK. It is the function code of a positive reply to every command except
        /// LinkCheck, Quit and Reset, whose replies echo the command letter in lowercase instead.
        /// </summary>
        private const byte ACK = 6;

        /// <summary>
        /// The ASCII NAK control code, with which the bootloader refuses a request.
        /// </summary>
        private const byte NAK = 0x15;
        
        /// <summary>
        /// Set by any received reply and cleared each time the timer sends an idle LinkCheck, so it
        /// only shows whether a reply came since the last check.
        /// </summary>
        private bool linkUp;
        /// <summary>
        /// True from the first LinkCheck reply until the timer reports the link down. It guards
        /// EventOutLinkUp so that event fires once per connection, and LinkIsUp returns it.
        /// </summary>
        private bool sentOutLinkUp;
        /// <summary>
        /// Fragment count returned by QueueFile for the current transfer. It is the maximum
        /// reported with each fragment's progress.
        /// </summary>
        private int totalPDUsInPackage;
        /// <summary>
        /// Fragments acknowledged so far in the current transfer. startFlashUpdate resets it and
        /// dealWithNextFileFragment increments it.
        /// </summary>
        private int totalPDUsHandled;
        /// <summary>
        /// Drives timer_expired for link checking and link down detection.
        /// </summary>
        private CommsTimer comms_timer;
        /// <summary>
        /// One-shot pacing timer for WriteBufferedFileStatus polls. Its tick disables it, and only
        /// a 'P' reply or RepeatingPollWriteBufferedFile enables it again.
        /// </summary>
        private System.Windows.Forms.Timer WBFTimer;
        /// <summary>
        /// True while buffered-write status polling should go on. Any ACK, a NAK to a single-ACK
        /// command, or link down clears it.
        /// </summary>
        private bool repeatingPoll;
        private ThreadChecker threadChecker;
        /// <summary>
        /// Number of timer ticks to hold off the idle LinkCheck and the link down report. Commands
        /// that expect a slow reply set it to 4.
        /// </summary>
        private int responsePending;
        /// <summary>
        /// Set after every command transmit and cleared by any reply. While it is set the timer
        /// sends no idle LinkCheck.
        /// </summary>
        private bool awaitingReply;
        /// <summary>
        /// Package information filled by PrepareUpdateFile. ValidateModule, ValidateVersion and
        /// correctSoftwareToLoad read it.
        /// </summary>
        private PELRETOFirmwareUpdateInformationAttribute bootinfo;
        /// <summary>
        /// Steps built by PrepareUpdateFile. It stays null until that method runs.
        /// </summary>
        private Queue<FirmwareUpdateStep> UpdateSteps;
        /// <summary>
        /// Backing field for RequiresVerify, which BadVerifyFlash reads.
        /// </summary>
        private bool requiresVerify;
        
        #region Constructors
        
        /// <summary>
        /// Passes isReceiveAddress as false. Construct uses this overload.
        /// </summary>
        protected FirmwareUpdate_DevClass_1(ICommsChannel channel,
                   int sourceAddress)
            : this(channel, sourceAddress, false)
        {
        }
        
        
        /// <summary>
        /// Constructor.
        /// </summary>
        protected FirmwareUpdate_DevClass_1(ICommsChannel channel,
                   int sourceAddress,
                   bool isReceiveAddress)
            : base(channel, sourceAddress, isReceiveAddress)
        {
            // The receive handlers and timer_expired call threadChecker.Check on entry.
            threadChecker = new ThreadChecker();

            // All that we do after openning the device is overide the core
            // functionality for the link check.
            DeviceOpened += EventSurrogate<EventArgs>.For(device_opened);
            
            // The link starts down. The first LinkCheck goes out when the device opens, through
            // device_opened.
            linkUp = false;
            sentOutLinkUp = false;
            
            // The CommsTimer raises ResponseTimerExpired, which calls timer_expired, so link
            // checking starts here.
            comms_timer = new CommsTimer(1000);
            comms_timer.ResponseTimerExpired += EventSurrogate<EventArgs>.For(timer_expired);
            comms_timer.Enabled = true;
            
            // A Windows Forms timer, so Interval is in milliseconds: one poll each 700 ms while
            // polling repeats. It stays disabled until RepeatingPollWriteBufferedFile enables it.
            WBFTimer = new System.Windows.Forms.Timer();
            WBFTimer.Tick += new EventHandler(WBFTimer_Tick);
            WBFTimer.Interval = 700;
            WBFTimer.Enabled = false;
            
        }
        
        /// <summary>
        /// Runs once when the device opens. It unsubscribes itself and then calls timer_expired
        /// directly, so the first LinkCheck goes out at once instead of on the first tick.
        /// </summary>
        private void device_opened(object sender, EventArgs e)
        {
            // Only handle the device openning event once..
            DeviceOpened -= EventSurrogate<EventArgs>.For(device_opened);
            timer_expired(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Releases the resources held by the device.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The base is disposed first, then the link check timer is disposed when disposing is
            // true.
            base.Dispose(disposing);
            if (true == disposing)
            {
                comms_timer.Dispose();
            }
        }
        
        #endregion
        
        #region Timer
        
        /// <summary>
        /// Decides whether pduRx is the expected positive reply to pduTx. LinkCheck, Quit and Reset
        /// expect their own letter in lowercase ('l', 'q', 'r'); every other known command expects
        /// ACK. Any ACK also clears repeatingPoll, so an acknowledged status poll ends the poll
        /// cycle. Unknown codes return false.
        /// </summary>
        protected bool IsAcknowleged(ProtocolDataUnit pduRx, ProtocolDataUnit pduTx)
        {
            bool lreturn = false;
            
            switch ((MessageType)pduTx.FunctionCode)
            {
                case MessageType.LinkCheck:   { lreturn = ((byte)'l' == pduRx.FunctionCode); break; }
                case MessageType.Quit:        { lreturn = ((byte)'q' == pduRx.FunctionCode); break; }
                case MessageType.Reset:       { lreturn = ((byte)'r' == pduRx.FunctionCode); break; }

                // Messages that expect an ACK response:
                case MessageType.FlashWrite:
                case MessageType.WriteSPIFlash:
                case MessageType.VerifySPIFlash:
                case MessageType.Verify:
                case MessageType.UnlockFlash:
                case MessageType.BeginCoprocessorTransfer:
                case MessageType.DownloadCoprocessorBinary:
                case MessageType.VerifyCoprocessorBinary:
                case MessageType.EraseFlash:
                case MessageType.WriteBufferedFile:
                case MessageType.WriteControlProcessorSPIFlash:
                case MessageType.VerifyControlProcessorSPIFlash:
                case MessageType.BeginControlProcessorTransfer:
                case MessageType.DownloadControlProcessorBinary:
                case MessageType.VerifyControlProcessorBinary:
                case MessageType.LockFlash:
                case MessageType.Jump:
                case MessageType.EndCoprocessorTransfer:
                case MessageType.EndControlProcessorTransfer:
                case MessageType.WriteBufferedFileStatus:
                case MessageType.EraseFlashStatus:
                {
                    // A 'P' progress reply or a NAK fails this test and is handled by the later
                    // branches of channel_DataRxd.
                    lreturn = (ACK == pduRx.FunctionCode);
                    
                    if (lreturn == true)
                    {
                        // A very special case to end all repeated Poll messages.
                        repeatingPoll = false;
                    }
                    break;
                }
                
                // All the thows fall through into the default.
                default: { break; }
            }
            return lreturn;
        }
        
        /// <summary>
        /// Turns a three-byte 'P##' reply into progress out of 100. For "P42" the substring "42"
        /// parses to 42 and OnStepProgress(42, 100) is reported. For "P-1", or any reply whose
        /// length is not 3, both values stay 0 and OnStepProgress(0, 0) is reported.
        /// </summary>
        private void OutputProgress(Common.Utils.ByteArray ba)
        {
            int num = 0;
            
            int maxProgress = 0;
            int progress = 0;
            
            // Responses are of the form 'P##' where ## is the percentage
            if (ba.Count == 3)
            {
                // Take a string of the package
                string str = System.Text.Encoding.UTF8.GetString(ba.ToArray());
                
                // Remove the 'P' and try to pass the number.
                if ((int.TryParse(str.Substring(1), out num) == true) &&
                      (num >= 0) &&
                      (num <= 99))
                {
                    maxProgress = 100;
                    progress = num;
                }
            }
            
            // Update the user interface
            OnStepProgress(progress, maxProgress);
        }
        
        /// <summary>
        /// The timer function is used periodically to check the link.
        /// </summary>
        private void timer_expired(object sender, EventArgs e)
        {
            // Runs on each CommsTimer expiry and once from device_opened. While the link is not
            // confirmed, a pending grace count is first run down one tick at a time. Example: with
            // responsePending at 4 and no reply, four ticks take it to 0 and the fifth tick, with
            // sentOutLinkUp set, clears it and reports link down.
            threadChecker.Check();
            if (!linkUp)
            {
                if (responsePending > 0)
                {
                    // Only ticks with linkUp false reach here, so any reply pauses the countdown.
                    responsePending--;
                }
                else if (sentOutLinkUp)
                {
                    // No response is pending any more - report the link as down.
                    sentOutLinkUp = false;
                    
                    // Stop any repeating poll at this point..
                    repeatingPoll = false;
                    
                    // Link down also ends polling through the repeatingPoll clear above. Once
                    // sentOutLinkUp is false, the next LinkCheck reply fires link up again.
                    EventOutLinkDown();
                }
            }
            
            // The idle link check is sent only when three things hold: no reply grace is counting
            // down, the PDU queue is empty, and awaitingReply is clear. Every command send below
            // sets awaitingReply, and while it is set this timer transmits nothing.
            if ((0 == responsePending) &&
                 (true == PDUQueueIsEmpty) &&
                 (false == awaitingReply))
            {
                // Cleared before sending, so linkUp only becomes true again if a reply comes back
                // before the next tick.
                linkUp = false;
                // Nothing going on - just poll the microprocessor
                // to see if the comms is still up.
                Transmit(new ProtocolDataUnit((byte)MessageType.LinkCheck), false);
                awaitingReply = false;
            }
        }

        #endregion
        
        #region Start Functions
        
        /// <summary>
        /// Handles a LinkCheck reply. The first reply after link down raises EventOutLinkUp. Later
        /// replies call SendNextFileFragment, which pushes out a queued fragment if one is waiting.
        /// </summary>
        private void sendLinkUp()
        {
            if (!sentOutLinkUp)
            {
                // When we enter this area we are always connected!?
                sentOutLinkUp = true;
                
                // Fire the event for the host application.
                EventOutLinkUp();
            }
            else
            {
                SendNextFileFragment();
            }
        }

        /// <summary>
        /// Very handy wrapper to save replicating code.
        /// </summary>
        private void dealWithNextFileFragment()
        {
            // Counts one acknowledged fragment and reports it out of totalPDUsInPackage. Example:
            // with 10 fragments queued, the third ACK reports 3 of 10.
            totalPDUsHandled++;
            OnStepProgress(totalPDUsHandled, totalPDUsInPackage);
            
            // This next Packet of data may be the last!
            if (true == SendNextFileFragment())
            {   
                // Is it the last packet - then fired to next step.
                OnStepCompleted();
            }

        }

        /// <summary>
        /// Called on a NAK to a file fragment. Clearing the PDU queue drops the rest of the
        /// transfer before the step is failed. The LinkCheck sent afterwards checks whether the
        /// bootloader is still answering.
        /// </summary>
        private void linkcheck_failed()
        {
            threadChecker.Check();
            // Got to the end of all retries and it did not hear of us.
            ClearPDUQueue();
            OnStepFailed();

            Transmit(new ProtocolDataUnit((byte)MessageType.LinkCheck), true);
        }
        
        private void commonBadHandling()
        {
            OnStepFailed();
        }
        
        /// <summary>
        /// Zeroing the grace count set by special_write_begin lets the timer resume idle checks on
        /// its next tick, and then the step completes.
        /// </summary>
        private void linkcheck_success()
        {
            // Stop repeated messages
            responsePending = 0;
            OnStepCompleted();
        }
        #endregion Start Functions

        #region Responces

        /// <summary>
        /// Handles the reply to the request in flight. Any reply shows the link is up and ends the
        /// wait that awaitingReply holds. An answer is dealt with by the request's code; a 'P##'
        /// progress reply to a status poll is shown and the poll is re-armed; a NAK fails the
        /// request. Only handled replies end the request, anything else is left to the response
        /// timer.
        /// </summary>
        protected override bool channel_DataRxd(ProtocolDataUnit pduTx, ProtocolDataUnit pduRx)
        {
            // Every reply, handled or not, marks the link up and ends the wait. This lets the
            // timer send idle checks again.
            threadChecker.Check();
            linkUp = true;
            awaitingReply = false;

            bool handled = IsAcknowleged(pduRx, pduTx);
            if (handled)
            {
                commonResponseHandling(pduTx.FunctionCode);
            }
            else if ((byte)'P' == pduRx.FunctionCode)
            {
                OutputProgress(pduRx.RawData());
                handled = true;
                // A progress reply re-arms the one-shot poll timer only while polling is still
                // wanted, so the next status poll goes out 700 ms later.
                WBFTimer.Enabled = repeatingPoll;
            }
            else if (NAK == pduRx.FunctionCode)
            {
                handled = commonNegativeHandling(pduTx.FunctionCode);
            }
            return handled;
        }

        /// <summary>
        /// Completes the work for a positive reply, chosen by the code of the command it answers.
        /// File transfer codes move on to the next fragment. Begin transfers go through
        /// linkcheck_success. Single-ACK commands complete the step. Status polls report 100 of 100
        /// and then complete it.
        /// </summary>
        private void commonResponseHandling(byte code)
        {
            switch ((MessageType)code)
            {
                case MessageType.LinkCheck:   { sendLinkUp(); break; }
                
                // The messages sent to transfer the flash move on to the
                // next fragment:
                case MessageType.FlashWrite:
                case MessageType.WriteSPIFlash:
                case MessageType.VerifySPIFlash:
                case MessageType.Verify:
                case MessageType.DownloadCoprocessorBinary:
                case MessageType.VerifyCoprocessorBinary:
                case MessageType.WriteControlProcessorSPIFlash:
                case MessageType.VerifyControlProcessorSPIFlash:
                case MessageType.DownloadControlProcessorBinary:
                case MessageType.VerifyControlProcessorBinary:
                { 
                    dealWithNextFileFragment();
                    break;
                }
                
                // The start function calls for the coprocessors have to stop
                // repeating the call if ACK is found.
                case MessageType.BeginCoprocessorTransfer:  
                case MessageType.BeginControlProcessorTransfer:
                { 
                    linkcheck_success();
                    break;
                }
                
                
                // Some messages only expect an ACK 
                case MessageType.EndCoprocessorTransfer:
                case MessageType.EndControlProcessorTransfer:
                case MessageType.LockFlash: 
                case MessageType.Jump: 
                case MessageType.Quit:
                case MessageType.UnlockFlash: 
                case MessageType.EraseFlash:   
                case MessageType.WriteBufferedFile:
                case MessageType.Reset:   
                {
                    OnStepCompleted();
                    break;
                }
                // Reached when a status poll gets ACK. Reporting 100 of 100 closes the progress
                // bar even if no 'P' reply reported a value near the end.
                case MessageType.WriteBufferedFileStatus:
                case MessageType.EraseFlashStatus:   
                {
                    repeatingPoll = false;
                    OnStepProgress(100, 100);
                    OnStepCompleted();
                    break;
                }

                // All the thows fall through into the default.
                default: { break; }
            }
        }

        /// <summary>
        /// Handles a negative response - returns true if the message was handled.
        /// </summary>
        private bool commonNegativeHandling(byte code)
        {
            // Returns true for every known command code. A NAK to a file fragment fails through
            // linkcheck_failed, which also clears the queue. A NAK to any other command stops
            // polling and fails the step. Unknown codes return false, which leaves the reply
            // unhandled.
            bool lreturn = false;
            
            switch ((MessageType)code)
            {
                // The messages sent to transfer the flash should all handle the NACK
                // response:
                case MessageType.FlashWrite:
                case MessageType.WriteSPIFlash:
                case MessageType.VerifySPIFlash:
                case MessageType.Verify:
                case MessageType.DownloadCoprocessorBinary:
                case MessageType.VerifyCoprocessorBinary:
                case MessageType.WriteControlProcessorSPIFlash:
                case MessageType.VerifyControlProcessorSPIFlash:
                case MessageType.DownloadControlProcessorBinary:
                case MessageType.VerifyControlProcessorBinary:
                {
                    lreturn = true;
                    linkcheck_failed();
                    break;
                }
                
                // Some messages only expect an ACK 
                case MessageType.EndCoprocessorTransfer:
                case MessageType.EndControlProcessorTransfer:
                case MessageType.BeginCoprocessorTransfer:
                case MessageType.BeginControlProcessorTransfer: 
                case MessageType.LockFlash: 
                case MessageType.Jump: 
                case MessageType.LinkCheck:
                case MessageType.Quit:
                case MessageType.UnlockFlash: 
                case MessageType.WriteBufferedFile:
                case MessageType.WriteBufferedFileStatus:
                case MessageType.EraseFlash:   
                case MessageType.EraseFlashStatus:   
                case MessageType.Reset:   
                {
                    repeatingPoll = false;
                    lreturn = true;
                    commonBadHandling();
                    break;
                }
                
                // All the thows fall through into the default.
                default: { break; }
            }
            return lreturn;
        }
        #endregion
         
        #region Make PDU

        /// <summary>
        /// The three builders add parameters to Data in call order: none, address, or address and
        /// then size.
        /// </summary>
        private ProtocolDataUnit makePDUNoPara(byte pduName)
        {
            return new ProtocolDataUnit(pduName);
        }

        private ProtocolDataUnit makePDUOnePara(byte pduName, uint address)
        {
            ProtocolDataUnit lreturn = new ProtocolDataUnit(pduName);
            lreturn.Data.Add(address);
            return lreturn;
        }

        private ProtocolDataUnit makePDUTwoParas(byte pduName, uint address, uint size)
        {
            ProtocolDataUnit lreturn = new ProtocolDataUnit(pduName);
            lreturn.Data.Add(address);
            lreturn.Data.Add(size);
            return lreturn;
        }

        #endregion
        
        #region SoftwareUpdateMessage
        
        #region Base Support
        
        /// <summary>
        /// Certain hardware devices only allow certain revisions of software to be
        /// uploaded to them.
        /// </summary>
        private bool correctSoftwareToLoad(ModuleDescriptor md)
        {
            // Builds the list of allowed models from bootinfo.AllowedModels, split on commas, plus
            // bootinfo.ModelCode. Entries without a dot get bootinfo's hardware and model variants
            // appended. Example: AllowedModels "12, 15.2.3" with ModelCode 12, HardwareVarient 1
            // and ModelVarient 0 gives "12.1.0", "15.2.3" and "12.1.0". A module with 15, 2 and 3
            // matches the second entry. An entry that splits into other than three parts is
            // skipped.
            bool lreturn = false;
            List<string> AllowedModels = new List<string>();
            if( !string.IsNullOrEmpty(bootinfo.AllowedModels ) )
            {
                AllowedModels.AddRange(bootinfo.AllowedModels.Split(','));
            }

            AllowedModels.Add(bootinfo.ModelCode.ToString());

            foreach (string s in AllowedModels)
            {
                string model = s.Trim();
                if (false == model.Contains('.'))
                {
                    model = string.Format("{0}.{1}.{2}", model, bootinfo.HardwareVarient, bootinfo.ModelVarient);
                }

                string[] ModelInfo = model.Split('.');

                if (3 == ModelInfo.Length)
                {
                    // Check the device code
                    if (ModelInfo[0].Equals(md.ModelCode.ToString()))
                    {
                        // Check the Hardware version
                        if (ModelInfo[1] == md.HardwareVarient.ToString())
                        {
                            // Check the variant
                            if (ModelInfo[2] == md.Modelvarient.ToString())
                            {
                                lreturn = true;
                                // Bingo this firmware can be uploaded to this module.
                                break;
                            }
                        }
                    }
                }

            } 

            return lreturn;
        }
                
        #endregion
        
        #region Download software to flash..

        private void startFlashUpdate(MessageType start,
                                      uint baseAddress,
                                      Stream s,
                                      uint size)
        {
            // The count is reset before queuing so that progress starts from 0 for each transfer.
            totalPDUsHandled = 0;
            
            // Drop all the data into the system..
            totalPDUsInPackage = QueueFile((byte)start, baseAddress, s, (int)size, true);

            // Only the first fragment is sent here, and its return value is ignored. Each further
            // fragment is sent from dealWithNextFileFragment on the ACK to the one before, so
            // completion is only detected there.
            OnStepProgress(0, totalPDUsInPackage);

            // Now kick the process by sending the first packet..
            SendNextFileFragment();
        }
        
        #endregion
        
        #region Flash I/O Mechanics

        /// <summary>
        /// The step is completed by the ACK handler, not here. awaitingReply is set after Transmit,
        /// so Transmit receives true only for the first command sent while awaitingReply is clear.
        /// </summary>
        private void lockUnlockFlash(bool lock1,
                                     uint baseAddress, 
                                     uint length)
        {
            // Prepare the fixed part..
            Transmit(makePDUTwoParas((byte)((lock1) ? MessageType.LockFlash : MessageType.UnlockFlash),
                                      baseAddress,
                                       length),
                                        !awaitingReply);

            // Allow retry if PDU lost..
            awaitingReply = true;
        }
        
        /// <summary>
        /// Send reset (known as QUIT)
        /// </summary>
        private void reset()
        {
            // Prepare the fixed part..
            Transmit(makePDUNoPara((byte)MessageType.Quit), !awaitingReply);
            
            // Allow retry if PDU lost..
            awaitingReply = true;

            // Quit completes the step right after transmitting, without waiting for the reply. The
            // 'q' reply goes through commonResponseHandling as well.
            OnStepCompleted();
        }
        
        /// <summary>
        /// Send reset (known as RESET)
        /// </summary>
        private void reset_micro()
        {
            // Prepare the fixed part..
            Transmit(makePDUNoPara((byte)MessageType.Reset), !awaitingReply);

            // Allow retry if PDU lost..
            awaitingReply = true;

            // As with Quit, the step completes as soon as Reset is transmitted.
            OnStepCompleted();
        }
        
        /// <summary>
        /// Sends Jump with the address as its only parameter and completes the step without waiting
        /// for the ACK.
        /// </summary>
        private void jump_to_loc(uint address)
        {
            // Prepare the fixed part..
            Transmit(makePDUOnePara((byte)MessageType.Jump, address), !awaitingReply);

            // Allow retry if PDU lost..
            awaitingReply = true;
            OnStepCompleted();
        }
        
        /// <summary>
        /// Begin transfers set a grace of four timer ticks before the idle LinkCheck and link down
        /// report resume. An ACK clears it early through linkcheck_success. The PDU comes from the
        /// virtual CreatePDUForCoProTransfer, so a subclass can change what is sent.
        /// </summary>
        private void special_write_begin(MessageType messageType)
        {
            // By default - let the timer expire..
            responsePending = 4;
            
            Transmit(CreatePDUForCoProTransfer(messageType), !awaitingReply);
            
            // Allow retry if PDU lost..
            awaitingReply = true;
        }

        /// <summary>
        /// Sends the end command with no parameters. The step completes on its ACK, and a NAK fails
        /// it.
        /// </summary>
        private void special_write_end(MessageType messageType)
        {
            Transmit(makePDUNoPara((byte)messageType), !awaitingReply);

            // Allow retry if PDU lost..
            awaitingReply = true;
        }

        /// <summary>
        /// Starts the erase. The step completes on ACK. Progress is read through the separate
        /// EraseFlashStatus poll.
        /// </summary>
        private void eraseFlash()
        {
            Transmit(makePDUNoPara((byte)MessageType.EraseFlash), !awaitingReply);

            // Allow retry if PDU lost..
            awaitingReply = true;
        }

        /// <summary>
        /// One EraseFlashStatus request. An ACK reports 100 of 100 and completes the step, and a
        /// 'P' reply only reports progress. Unlike pollWriteBufferedFile, it sets no grace count.
        /// </summary>
        private void pollEraseFlash()
        {
            Transmit(makePDUNoPara((byte)MessageType.EraseFlashStatus), !awaitingReply);

            // Allow retry if PDU lost..
            awaitingReply = true;
        }
        
        /// <summary>
        /// Starts the buffered write. The step completes on ACK, and RepeatingPollWriteBufferedFile
        /// then follows its progress as the next step.
        /// </summary>
        private void writeBufferedFile()
        {
            Transmit(makePDUNoPara((byte)MessageType.WriteBufferedFile), !awaitingReply);

            // Allow retry if PDU lost..
            awaitingReply = true;
        }

        /// <summary>
        /// Starts the poll cycle. The first WriteBufferedFileStatus goes out 700 ms later. Each 'P'
        /// reply re-arms the timer for another poll, and an ACK, a NAK or link down clears
        /// repeatingPoll and ends the cycle.
        /// </summary>
        public void  RepeatingPollWriteBufferedFile()
        {
            repeatingPoll = true;
            WBFTimer.Enabled = true; 
        }
        
        private void    WBFTimer_Tick(object sender, EventArgs e)
        {
            // The timer is disabled first, so each tick sends at most one poll. The next tick
            // needs a 'P' reply to re-arm it.
            WBFTimer.Enabled = false;
            if (repeatingPoll)
            {
                PollWriteBufferedFile();
            }
        }
        
        private void pollWriteBufferedFile()
        {
            // Each poll holds off the idle LinkCheck and the link down report for four timer
            // ticks, giving a slow status reply time to arrive.
            responsePending = 4;
            Transmit(makePDUNoPara((byte)MessageType.WriteBufferedFileStatus), !awaitingReply);

            // Allow retry if PDU lost..
            awaitingReply = true;
        }
        #endregion
        #endregion
        
        #region Host API

        public override string ToString()
        {
            // The channel must be an IUSBChannel. Otherwise the as cast gives null and reading
            // DongleDescription throws.
            return (Channel as IUSBChannel).DongleDescription;
        }

        public override Control CreateTestControl()
        {
            return new TestControls(this);
        }

        #region Properties

        /// <summary>
        /// LinkIsUp is useful as the Network base uses its state to determine the
        /// overall state of the device to make a judgement on when to inform the 
        /// host application to read back.
        /// </summary>
        public override bool
        LinkIsUp
        {
            get
            {
                // Returns sentOutLinkUp rather than linkUp. linkUp drops to false at every idle
                // check, while sentOutLinkUp stays true until the timer has run out its grace with
                // no reply.
                return sentOutLinkUp;
            }
        }
        /// <summary>
        /// RequiresVerify controls whether the existing flash contents are verified before the update.
        /// </summary>
        public bool RequiresVerify { get { return requiresVerify; } set { requiresVerify = value; } }

        #endregion

        #region IUpdatebleFirmwareDevice
        
        /// <summary>
        /// Writes packets of data to the Flash
        /// </summary>
        public 
        void
        SoftwareDownload(uint address,
                         Stream s)
        {
            // The 1024 here is the size argument that startFlashUpdate passes to QueueFile. The
            // coprocessor methods pass the file's own size value instead.
            boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                              MessageType.FlashWrite,
                                              address,
                                              s,
                                              1024);
        }
        
        /// <summary>
        /// Compare data to the Flash
        /// </summary>
        public 
        void    
        VerifyFlash(uint address,
                    Stream s)
        {
            boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                              MessageType.Verify,
                                              address,
                                              s,
                                              1024);
        }
        
        /// <summary>
        /// Write to the SPI Flash
        /// </summary>
        public
        void
        WriteSPIFlash(uint address,
                      Stream s)
        {
            boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                              MessageType.WriteSPIFlash,
                                              address,
                                              s,
                                              1024);
        }

        /// <summary>
        /// Write to the SPI Flash
        /// </summary>
        public
        void
        WriteControlProcessorSPIFlash(uint address,
                      Stream s)
        {
            boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                              MessageType.WriteControlProcessorSPIFlash,
                                              address,
                                              s,
                                              1024);
        }
        
        /// <summary>
        /// Verify the SPI Flash
        /// </summary>
        public
        void
        VerifySPIFlash(uint address,
                      Stream s)
        {
            boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                              MessageType.VerifySPIFlash,
                                              address,
                                              s,
                                              1024);
        }
        
        /// <summary>
        /// Verify the SPI Flash
        /// </summary>
        public
        void
        VerifyControlProcessorSPIFlash(uint address,
                      Stream s)
        {
            boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                              MessageType.VerifyControlProcessorSPIFlash,
                                              address,
                                              s,
                                              1024);
        }
        
        /// <summary>
        /// Compare data to the Flash
        /// </summary>
        public 
        void    
        BadVerifyFlash(uint address,
                    Stream s)
        {
            // Verifies only when RequiresVerify is set. Otherwise the step completes at once so
            // the step queue moves on without touching the device.
            if(RequiresVerify)
            {
                boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                                  MessageType.Verify,
                                                  address,
                                                  s,
                                                  1024);
            }
            else
            {
                OnStepCompleted();
            }            
        }
        
        public 
        void
        LockFlash(uint address, 
                  uint size)
        {
            // lockUnlockFlash receives true to lock. UnlockFlash below passes false for the same
            // range.
            boundThread.Start<bool, uint, uint>(lockUnlockFlash,
                                               true,
                                               address,
                                               size);
        }

        public 
        void
        UnlockFlash(uint address, 
                    uint size)
        {
            boundThread.Start<bool, uint, uint>(lockUnlockFlash,
                                               false,
                                               address,
                                               size);
        }
        
        public 
        void    
        QuitBootLoaderToApplication()
        {
            // Runs reset, which sends Quit and completes the step at once.
            boundThread.Start(reset);
        }
        
        public 
        void    
        ResetMicro()
        {
            // Runs reset_micro, which sends Reset. ResetDevice calls this too.
            boundThread.Start(reset_micro);
        }
        
        public 
        void    
        JumpToLocation(uint address)
        {
            boundThread.Start<uint>(jump_to_loc, address);
        }

        #endregion IUpdatebleFirmwareDevice

        #region FirmwareUpdateDeviceBase

        public virtual void
        BeginCoprocessorTransfer(CoProcessorType cpType = CoProcessorType.Unknown)
        {
            // cpType is not passed on. Every coprocessor type sends the same
            // BeginCoprocessorTransfer PDU unless a subclass overrides this method or
            // CreatePDUForCoProTransfer.
            boundThread.Start<MessageType>(special_write_begin, MessageType.BeginCoprocessorTransfer);
        }

        public 
        void    
        BeginControlProcessorTransfer()
        {
            boundThread.Start<MessageType>(special_write_begin, MessageType.BeginControlProcessorTransfer);
        }

        public 
        void    
        DownloadCoprocessorBinaryImage(uint address,
                                       Stream s,
                                       uint size)
        {
            // Here size comes from the caller. PrepareUpdateFile passes the file's
            // IntCoprocessorPacketSize.
            boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                               MessageType.DownloadCoprocessorBinary,
                                               address,
                                               s,
                                               size);
        }
        
        public 
        void    
        DownloadControlProcessorBinaryImage(uint address,
                                       Stream s)
        {
            // The control processor transfer uses the fixed 1024, unlike the coprocessor one.
            boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                               MessageType.DownloadControlProcessorBinary,
                                               address,
                                               s,
                                               1024);
        }
        
        public 
        void    
        VerifyCoprocessorBinaryImage(uint address,
                                     Stream s,
                                     uint size)
        {
            boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                               MessageType.VerifyCoprocessorBinary,
                                               address,
                                               s,
                                               size);
        }
        
        public
        void
        VerifyControlProcessorBinaryImage(uint address,
                                          Stream s)
        {
            boundThread.Start<MessageType, uint, Stream, uint>(startFlashUpdate,
                                               MessageType.VerifyControlProcessorBinary,
                                               address,
                                               s,
                                               1024);
        }
        
        public
        void 
        EndCoprocessorTransfer()
        {
            // Sends EndCoprocessorTransfer through special_write_end. Unlike the begin command, it
            // sets no grace count.
            boundThread.Start<MessageType>(special_write_end, MessageType.EndCoprocessorTransfer);
        }

        public 
        void    
        EndControlProcessorTransfer()
        {
            boundThread.Start<MessageType>(special_write_end, MessageType.EndControlProcessorTransfer);
        }
        
        public 
        void EraseFlash()
        {
            // The step completes when the EraseFlash command is acknowledged, not when the erase
            // finishes. PollEraseFlash reads its progress.
            boundThread.Start(eraseFlash);
        }

        public 
        void PollEraseFlash()
        {
            boundThread.Start(pollEraseFlash);
        }

        public
        void WriteBufferedFile()
        {
            boundThread.Start(writeBufferedFile);
        }
        
        public 
        void PollWriteBufferedFile()
        {
            // Also called by WBFTimer_Tick, so each timed poll goes through boundThread like a
            // direct call.
            boundThread.Start(pollWriteBufferedFile);
        }
        #endregion 
        
        #region Local
        
        public override Queue<FirmwareUpdateStep> FetchUpdateSteps()
        {
            // Returns a copy, so the caller can dequeue steps without emptying UpdateSteps.
            // Calling it before PrepareUpdateFile passes null to the Queue constructor, which
            // throws ArgumentNullException.
            return new Queue<FirmwareUpdateStep>(UpdateSteps);
        }

        /// <summary>
        /// Loads a firmware file so that the update process can take place.
        /// </summary>
        public override
        string PrepareUpdateFile(string pathToFirmwareFileName)
        {
            // An empty return means the package loaded. Otherwise a resource message describing
            // the problem is returned.
            var returnString = String.Empty;

            // Steps are rebuilt from scratch on each call, and bootinfo is replaced below.
            UpdateSteps = new Queue<FirmwareUpdateStep>();

            var resources = new List<FirmwareFileInfo>();
            bootinfo = new PELRETOFirmwareUpdateInformationAttribute();

            var wab = new WrapAssemblyBuilder();
            try
            {
                wab.LoadFrom(pathToFirmwareFileName, ref bootinfo, ref resources);

                // Verify files are taken out before the loop. Any left in resources match no case
                // in the switch and add no steps.
                var verifyFiles = resources.Where(s => s.FileType == FirmwareFileType.Verify).ToList();
                
                // Verify existing flash contents will be performed with the first file marked as VerifyExistingFirmware
                // More than one file marked VerifyExistingFirmware is invalid
                if (verifyFiles.Count() > 1)
                {
                    // returnString is set, but the loop below still builds steps from the
                    // remaining files.
                    Diagnostics.Log(DiagnosticsLevel.Debug, "Too many verifyExistingFirmware files loaded");
                    returnString = FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.InvalidUpdateFile;
                }
                else if (verifyFiles.Count() == 1)
                {
                    var verifyFile = verifyFiles[0];
                    // The verify-existing step runs first of all steps, and BadVerifyFlash skips
                    // it unless RequiresVerify is set.
                    UpdateSteps.Enqueue(new FirmwareUpdateStep(
                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerifyingExistingFirmware,
                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerificationProgress, () => BadVerifyFlash(verifyFile.IntStartAddress,
                                                                      new MemoryStream(verifyFile.Binary))));
                    resources.Remove(verifyFile);
                }
                
                foreach (var firmwareFile in resources)
                {
                    switch (firmwareFile.FileType)
                    {
                        case FirmwareFileType.Application:
                        case FirmwareFileType.BootLoader:
                            // An Application or BootLoader file adds steps in this order: unlock,
                            // transfer, then verify unless IgnoreValidateAfterWrite is set, then
                            // buffered write and poll if WriteToFlashAfterWrite is set, then lock.
                            // Each closure opens a new MemoryStream over the binary when it runs,
                            // so a step that runs again starts from the first byte.
                            UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                    FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.UnlockingModule,
                                    () => UnlockFlash(firmwareFile.IntStartAddress, (uint)firmwareFile.Binary.Length)));
                            UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                    FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferringFirmware,
                                    FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress, () => SoftwareDownload(firmwareFile.IntStartAddress, new MemoryStream(firmwareFile.Binary))));
                            if (!firmwareFile.IgnoreValidateAfterWrite)
                            {
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerifyingFirmware,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerificationProgress,
                                        () =>
                                            VerifyFlash(firmwareFile.IntStartAddress,
                                                        new MemoryStream(
                                                            firmwareFile.Binary))));
                            }
                            if (firmwareFile.WriteToFlashAfterWrite)
                            {
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.WritingToFlash,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress,
                                        () => WriteBufferedFile()));
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.WritingToFlash,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress,
                                        () => RepeatingPollWriteBufferedFile()));
                            }
                            UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.LockingModule,
                                () => LockFlash(firmwareFile.IntStartAddress, (uint)firmwareFile.Binary.Length)));
                            break;

                        case FirmwareFileType.CoProcessor:
                            // Coprocessor files are wrapped between Begin and End transfer
                            // commands in place of unlock and lock. Both the download and the
                            // verify use the file's own packet size.
                            UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.UnlockingCoProcessor,
                                () => BeginCoprocessorTransfer(firmwareFile.CoProType)));
                            UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.DownloadingCoProcessor,
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.DownloadProgress,
                                () =>
                                    DownloadCoprocessorBinaryImage(firmwareFile.IntStartAddress, new MemoryStream(firmwareFile.Binary), (uint)firmwareFile.IntCoprocessorPacketSize)));
                            if (!firmwareFile.IgnoreValidateAfterWrite)
                            {
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerifyingCoProcessor,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerificationProgress,
                                        () =>
                                            VerifyCoprocessorBinaryImage(firmwareFile.IntStartAddress,
                                                                         new MemoryStream(
                                                                             firmwareFile.Binary), (uint)firmwareFile.IntCoprocessorPacketSize)));
                            }
                            if (firmwareFile.WriteToFlashAfterWrite)
                            {
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.WritingToFlash,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress,
                                        () => WriteBufferedFile()));
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.WritingToFlash,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress,
                                        () => RepeatingPollWriteBufferedFile()));
                            }
                            UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.LockingCoProcessor,
                                () => EndCoprocessorTransfer()));
                            break;

						case FirmwareFileType.SPIFlash:
							// SPIFlash files add no unlock, lock, begin or end steps, only the
							// transfer, the optional verify and the optional buffered write.
							UpdateSteps.Enqueue(new FirmwareUpdateStep(
								FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferringFirmware,
								FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress, () => WriteSPIFlash(firmwareFile.IntStartAddress, new MemoryStream(firmwareFile.Binary))));
							if (!firmwareFile.IgnoreValidateAfterWrite)
							{
								UpdateSteps.Enqueue(new FirmwareUpdateStep(
										FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerifyingFirmware,
										FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerificationProgress,
										() =>
											VerifySPIFlash(firmwareFile.IntStartAddress,
														new MemoryStream(
															firmwareFile.Binary))));
							}
							if (firmwareFile.WriteToFlashAfterWrite)
							{
								UpdateSteps.Enqueue(new FirmwareUpdateStep(
										FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.WritingToFlash,
										FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress,
										() => WriteBufferedFile()));
								UpdateSteps.Enqueue(new FirmwareUpdateStep(
										FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.WritingToFlash,
										FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress,
										() => RepeatingPollWriteBufferedFile()));
							}
							break;
                        case FirmwareFileType.ControlProcessor:
                        // Control processor files use the lowercase begin and end commands and the
                        // fixed 1024 size.
                        UpdateSteps.Enqueue(new FirmwareUpdateStep(
                            FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.ActivatingControlProcessor,
                            () => BeginControlProcessorTransfer()));
                            UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferringFirmware,
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress, () => DownloadControlProcessorBinaryImage(firmwareFile.IntStartAddress, new MemoryStream(firmwareFile.Binary))));
                            if (!firmwareFile.IgnoreValidateAfterWrite)
                            {
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerifyingFirmware,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerificationProgress,
                                        () =>
                                            VerifyControlProcessorBinaryImage(firmwareFile.IntStartAddress,
                                                    new MemoryStream(firmwareFile.Binary))));
                            }
                            if (firmwareFile.WriteToFlashAfterWrite)
                            {
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.WritingToFlash,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress,
                                        () => WriteBufferedFile()));
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.WritingToFlash,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress,
                                        () => RepeatingPollWriteBufferedFile()));
                            }
                            UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.FinalisingControlProcessor,
                                () => EndControlProcessorTransfer()));
                            break;
                        case FirmwareFileType.ControlProcessorSPI:
                        // Same layout as ControlProcessor, but the transfer and verify use the
                        // control processor SPI commands.
                        UpdateSteps.Enqueue(new FirmwareUpdateStep(
                            FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.ActivatingControlProcessor,
                            () => BeginControlProcessorTransfer()));
                            UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferringFirmware,
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress, () => WriteControlProcessorSPIFlash(firmwareFile.IntStartAddress, new MemoryStream(firmwareFile.Binary))));
                            if (!firmwareFile.IgnoreValidateAfterWrite)
                            {
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerifyingFirmware,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.VerificationProgress,
                                        () =>
                                            VerifyControlProcessorSPIFlash(firmwareFile.IntStartAddress,
                                                    new MemoryStream(firmwareFile.Binary))));
                            }
                            if (firmwareFile.WriteToFlashAfterWrite)
                            {
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.WritingToFlash,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress,
                                        () => WriteBufferedFile()));
                                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.WritingToFlash,
                                        FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TransferProgress,
                                        () => RepeatingPollWriteBufferedFile()));
                            }
                            UpdateSteps.Enqueue(new FirmwareUpdateStep(
                                FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.FinalisingControlProcessor,
                                () => EndControlProcessorTransfer()));
                            break;
                    }
                }
                // To make the boot time faster reset last as this resets the unit
                UpdateSteps.Enqueue(new FirmwareUpdateStep(
                    FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.RestartModule,
                    () => QuitBootLoaderToApplication()));
            }
            catch 
            {
                // Any exception while loading or building drops every step, so no partial update
                // can run, and returns the invalid-file message.
                UpdateSteps.Clear();
                returnString = FirmwareUpdateDevClass_1.FirmwareUpdate_Class1_Resources.TheFirmwareUpdateFileIsInvalidForTheConnectedModule;
            }

            return returnString;
        }

        public override string ValidateModule(ModuleDescriptor md = null)
        {
            // A null md is replaced by the descriptor read from the channel. The bootloader
            // descriptor always comes from the channel, and its ChipIdRegister goes to the
            // validator with bootinfo.
            ModuleDescriptor MD = md ?? (Channel as IUSBChannel).GetModuleDescriptor; 
            BootloaderDescriptor bd = (Channel as IUSBChannel).GetBootLoaderDescriptor; 
            
            return FirmwareUpdateDevClass_1.ModuleValidator.ValidateModule(MD, bootinfo, bd.ChipIdRegister);
        }

        public override string ValidateModule(out ModuleDescriptor md)
        {
            // Reads the module descriptor from the channel, returns it through md, and validates
            // it with the overload above.
            md = (Channel as IUSBChannel).GetModuleDescriptor;
            return ValidateModule(md);
          
        }

        public override string ValidateVersion()
        {
            // Checks the connected module's descriptor against the bootinfo loaded by
            // PrepareUpdateFile.
            return FirmwareUpdateDevClass_1.ModuleValidator.ValidateVersion((Channel as IUSBChannel).GetModuleDescriptor, bootinfo);
        }

        public void ResetDevice()
        {
            ResetMicro();
        }
        #endregion
        #endregion
        
        #region For use by sub class
        
        /// <summary>
        /// This function should return a PDU. Putting this here to make it more modular.
        /// This is a virtual function so that some subclasses can change the generated PDU.
        /// </summary>
        /// <param name="messageType">messageType to be sent</param>
        /// <returns>A new instance of a ProtocolDataUnit</returns>
        protected virtual ProtocolDataUnit CreatePDUForCoProTransfer(MessageType messageType)
        {
            // The default PDU holds only the function code, with no parameters.
            return new ProtocolDataUnit((byte)messageType);
        }
        #endregion

        #region DevClass Construct
        
        /// <summary>
        /// The attribute marks this as the factory for the "1" key. It builds an instance through
        /// the two-argument constructor, so isReceiveAddress is false.
        /// </summary>
        [FirmwareUpdateDeviceFactory("1")]
        public
        static
        FirmwareUpdateDeviceBase
        Construct(ICommsChannel channel, int sourceAddress)
        {
            return new FirmwareUpdate_DevClass_1(channel, sourceAddress);
        }
        
        #endregion
    }
}
