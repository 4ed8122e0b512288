/*
 * Keeps an append-only, line-based event log file under the user's local application data, with
 * one process-wide instance created by CreateInstance or replaced by Load. Append opens the file
 * through OpenWriter, which writes the header first when the file is new, then writes each entry
 * as one line and records per-device sync points. Runtime entries that are still fetching are
 * parked and written later, either by OnRuntimeEntryFetchComplete or by SyncAppend. Load and Read
 * parse the header, and for older formats a sync-point section, before the entries; Load also
 * rewrites older-version files in the current format. All file access in these methods is
 * serialised on one static lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Text;
using System.Globalization;
using DorsaTro.Exceptions;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;


namespace DorsaTro.NetworkUtils.EventLog
{
	public class PersistedEventLog
	{
		/// <summary>
		/// Static, so every instance and the static Load, Read and ArchiveEventLogFile paths share
		/// one lock; Monitor locks are re-entrant, which lets Append call OpenWriter while already
		/// holding it.
		/// </summary>
		private static readonly Object syncRoot = new Object();
		/// <summary>
		/// Runtime entries whose fetch had not finished when they were appended; each is listed at
		/// most once and has the completion handler attached while it is here.
		/// </summary>
		private readonly List<RuntimeEventEntry> pendingEntries = new List<RuntimeEventEntry>();
		/// <summary>
		/// Number of entries written or loaded since the header was created; ResetHeader sets it
		/// back to zero.
		/// </summary>
		private long entryCount = 0L;
		/// <summary>
		/// Written as the first line whenever OpenWriter has to create the log file.
		/// </summary>
		private PersistedEventLogHeader header;
		/// <summary>
		/// Latest timestamp seen per device id, fed by Append and Load and used by SyncAppend to
		/// drop entries that are not newer.
		/// </summary>
		private SyncPointCollection syncPoints = new SyncPointCollection();
		/// <summary>
		/// Pause between the open attempts made by OpenWithRetry.
		/// </summary>
		private static TimeSpan retryDelay = TimeSpan.FromSeconds(1);
		/// <summary>
		/// Current format; a file with this version has no sync-point section after its header.
		/// </summary>
		public static readonly Version ExpectedVersion = new Version(2, 3);
		/// <summary>
		/// PreviousVersion and NoneCultureVersion are older formats that ReadHeaderAndPoints
		/// accepts and Load upgrades to ExpectedVersion.
		/// </summary>
		public static readonly Version PreviousVersion = new Version(2, 2);
		public static readonly Version NoneCultureVersion = new Version(2, 1);


		/// <summary>
		/// Raised by Append after the lock is released, and only when at least one entry was
		/// written.
		/// </summary>
		public event EventHandler<EventLogUpdatedEventArgs> EventLogUpdated;
		/// <summary>
		/// Static and raised with a null sender, after CreateInstance creates the instance and
		/// after Load installs a new one.
		/// </summary>
		public static event EventHandler<EventArgs> Initialised;

		/// <summary>
		/// Null until CreateInstance or Load has run.
		/// </summary>
		private static PersistedEventLog instance;

		public long EntryCount
		{
			get
			{
				return this.entryCount;
			}
		}


		public DateTime FileCreationDate
		{
			get
			{
				return this.header.Created;
			}
		}


		public Version FileVersion
		{
			get
			{
				return this.header.Version;
			}
		}


		public static PersistedEventLog Instance
		{
			get
			{
				{
					return instance;
				}
			}
		}


		/// <summary>
		/// True while any runtime entry is parked waiting for its fetch to finish; this read does
		/// not take syncRoot.
		/// </summary>
		public bool IsFetching
		{
			get
			{
				int count = this.pendingEntries.Count;
				bool toReturn = count > 0;
				return toReturn;
			}
		}


		/// <summary>
		/// The folder name carries the format version, so files written in another versioned folder
		/// are not seen here.
		/// </summary>
		public static string LogDirectory
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DorsaTro", "EventLogV2.3");
			}
		}


		public static string LogFile
		{
			get
			{
				return Path.Combine(LogDirectory, "EventLog.log");
			}
		}


		/// <summary>
		/// A fresh log stamps the current version and the invariant culture name, so Load later
		/// parses its entries with the invariant culture.
		/// </summary>
		private PersistedEventLog()
			: this(new PersistedEventLogHeader(ExpectedVersion, CultureInfo.InvariantCulture.Name))
			{
		}


		private PersistedEventLog(PersistedEventLogHeader header)
			: base()
		{
			this.header = header;
		}


		/// <summary>
		/// Used after archiving so the next OpenWriter writes a new header into a new file; sync
		/// points and parked entries are kept.
		/// </summary>
		private void ResetHeader()
		{
			this.entryCount = 0L;
			this.header = new PersistedEventLogHeader(ExpectedVersion, CultureInfo.InvariantCulture.Name);
		}


		/// <summary>
		/// Entries are written in input order in one writer session; on any write failure the
		/// writer is closed and a DSEException wrapping the cause is thrown, leaving earlier lines
		/// of this call already written.
		/// </summary>
		public void Append(IEnumerable<EventEntry> entries)
		{
			int written = 0;
			lock (PersistedEventLog.syncRoot)
			{
				StreamWriter mStreamWriter = this.OpenWriter();
				foreach (EventEntry current in entries)
				{
					if (current is RuntimeEventEntry)
					{
						RuntimeEventEntry runtimeEventEntry = (RuntimeEventEntry)current;
						// The handler is attached only once the entry is parked, so a fetch that
						// completes during FetchIfRequired is written directly below.
						EventHandler<EventArgs> eventHandler = EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.OnRuntimeEntryFetchComplete));
						runtimeEventEntry.FetchIfRequired();
						// The fetch finished, so any handler attached by an earlier call is
						// detached. Otherwise the entry would be appended a second time when the
						// event fires.
						if (!runtimeEventEntry.IsFetching)
						{
							eventHandler = EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.OnRuntimeEntryFetchComplete));
							runtimeEventEntry.FetchComplete -= eventHandler;
							PersistedEventEntry mPersistedEventEntry = (PersistedEventEntry)runtimeEventEntry;
							Logger.Instance.Log(Logger.Level.Debug, "PersistedEventEntry.Append writing PersistedEventEntry {0} to log", new object[] { mPersistedEventEntry });
							DateTime? timeStamp = runtimeEventEntry.TimeStamp;
							if (timeStamp != null)
							{
								try
								{
									mStreamWriter.WriteLine(mPersistedEventEntry.ToString());
								}
								catch (IOException innerException)
								{
									mStreamWriter.Close();
									throw new DSEException(string.Format("Exception occurred when trying to write to event log file \"{0}\"", LogFile), innerException);
								}
								catch (Exception e)
								{
									mStreamWriter.Close();
									throw new DSEException(string.Format("Exception occurred when trying to write to event log file \"{0}\"", LogFile), e);
								}
								// entryCount and sync points move only after the line has been
								// written, so a failed write leaves them unchanged.
								this.entryCount++;
								this.syncPoints.Update(mPersistedEventEntry.DeviceId, mPersistedEventEntry.TimeStamp.Value);
								written++;
							}
							else
							{
								mStreamWriter.Close();
								// A finished runtime entry without a timestamp is treated as an
								// error, whereas a plain entry without one is still written below.
								throw new DSEException("Error writing event log - event entry has no timestamp. We should not have claimed the event log is complete if this is the case.");
							}
						}
						else
						{
							bool parked = false;
							foreach (RuntimeEventEntry pending in this.pendingEntries)
							{
								// Checking before adding keeps an entry passed to Append twice
								// from being parked twice or given a second handler.
								if (pending == runtimeEventEntry)
								{
									parked = true;
									break;
								}
							}
							if (!parked)
							{
								this.pendingEntries.Add(runtimeEventEntry);
								runtimeEventEntry.FetchComplete += eventHandler;
							}
						}
					}
					else
					{
						try
						{
							mStreamWriter.WriteLine(current.ToString());
						}
						catch (IOException innerException)
						{
							mStreamWriter.Close();
							throw new DSEException(string.Format("Exception occurred when trying to write to event log file \"{0}\"", LogFile), innerException);
						}
						catch (Exception e)
						{
							mStreamWriter.Close();
							throw new DSEException(string.Format("Exception occurred when trying to write to event log file \"{0}\"", LogFile), e);
						}
						this.entryCount++;
						DateTime? timeStamp = current.TimeStamp;
						if (timeStamp != null)
						{
							// Plain entries without a timestamp are counted and written but do not
							// move any sync point.
							this.syncPoints.Update(current.DeviceId, current.TimeStamp.Value);
						}
						written++;
					}
				}
				// Closing flushes the buffered lines; this runs even when every runtime entry was
				// parked and nothing else was written.
				mStreamWriter.Close();
			}
			// Counts here are read outside the lock, so a concurrent call may already have changed
			// them.
			Logger.Instance.Log(Logger.Level.Debug, string.Format("PersistedEventEntry.Append {0} entries appended to event log (runtimeEntriesPending={1}, totalEntriesInLog={2}, eventHandler!=null={3}, updated={4})", written, this.pendingEntries.Count, this.entryCount, this.EventLogUpdated != null, written > 0), new object[0]);
			// The handler receives the number written by this call and the running total, for
			// example 3 and 120 after three lines are added to a log of 117.
			if (this.EventLogUpdated != null && written > 0)
			{
				this.EventLogUpdated(this, new EventLogUpdatedEventArgs(written, this.entryCount));
			}
		}


		/// <summary>
		/// Renames the current file next to itself with a time-based part inserted before ".log",
		/// then resets the live instance so the next write starts a new file; throws if no log file
		/// exists.
		/// </summary>
		public static void ArchiveEventLogFile()
		{
			Logger.Instance.Log(Logger.Level.Debug, "PersistedEventEntry.ArchiveEventLogFile", new object[0]);
			if (!File.Exists(PersistedEventLog.LogFile))
			{
				throw new DSEException("Trying to archive missing event log file");
			}
			// Cuts at the last dot, so "…/EventLog.log" gives the prefix "…/EventLog".
			string prefix = PersistedEventLog.LogFile.Substring(0, PersistedEventLog.LogFile.LastIndexOf('.'));
			string text = DateTime.Now.ToString("yyMMdd-HHmmss");
			string target = string.Format("{0}.{1}.log", prefix, DateTime.Now.ToString(text));
			lock (PersistedEventLog.syncRoot)
			{
				try
				{
					// File.Move throws if the target already exists, and that is reported below as
					// an InvalidEventLogException.
					File.Move(PersistedEventLog.LogFile, target);
					Logger.Instance.Log(Logger.Level.Debug, string.Format("Event log archived from {0} to {1}", PersistedEventLog.LogFile, target), new object[0]);
				}
				catch (Exception innerException)
				{
					throw new InvalidEventLogException(ExpectedVersion, null, null, "Unable to archive event log file", innerException);
				}
			}
			if (PersistedEventLog.instance != null)
			{
				PersistedEventLog.instance.ResetHeader();
			}
		}


		/// <summary>
		/// For a new file this leaves just the header line on disk; for an existing file it opens
		/// and closes it without change.
		/// </summary>
		public void CreateFile()
		{
			StreamWriter streamWriter = this.OpenWriter();
			streamWriter.Close();
		}


		/// <summary>
		/// Returns true only when this call created the instance; it does not take syncRoot, and
		/// Load can later replace the instance it created.
		/// </summary>
		public static bool CreateInstance()
		{
			bool result;
			if (PersistedEventLog.instance == null)
			{
				PersistedEventLog.instance = new PersistedEventLog();
				Logger.Instance.Log(Logger.Level.Debug, "Created singleton PersistedEventLog instance", new object[0]);
				if (PersistedEventLog.Initialised != null)
				{
					PersistedEventLog.Initialised(null, EventArgs.Empty);
				}
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}


		private static StreamReader OpenReader()
		{
			// FileMode.Open fails when the file is missing, and OpenWithRetry turns repeated
			// failures into a DSEException.
			return PersistedEventLog.OpenWithRetry<StreamReader>(() => new StreamReader(new FileStream(PersistedEventLog.LogFile, FileMode.Open)));
		}


		private StreamWriter OpenWriter()
		{
			StreamWriter writer;
			lock (PersistedEventLog.syncRoot)
			{
				// Existing files are opened for appending, so their header is not written again.
				if (File.Exists(PersistedEventLog.LogFile))
				{
					writer = PersistedEventLog.OpenWithRetry<StreamWriter>(() => new StreamWriter(PersistedEventLog.LogFile, true));
				}
				else
				{
					if (!Directory.Exists(PersistedEventLog.LogDirectory))
					{
						try
						{
							Directory.CreateDirectory(PersistedEventLog.LogDirectory);
						}
						catch (UnauthorizedAccessException e)
						{
							throw new DSEException(string.Format("Access denied when trying to create event log sub-directory {0}", PersistedEventLog.LogDirectory), e);
						}
						catch (IOException innerException)
						{
							throw new DSEException(string.Format("IO exception when trying to creating event log sub-directory {0}", PersistedEventLog.LogDirectory), innerException);
						}
						catch (NotSupportedException innerException)
						{
							throw new DSEException(string.Format("Unable to creating event log sub-directory {0} (the path is in an unsupported format)", PersistedEventLog.LogDirectory), innerException);
						}
						catch (Exception innerException)
						{
							throw new DSEException(string.Format("Unable to creating event log sub-directory {0}", PersistedEventLog.LogDirectory), innerException);
						}
						Logger.Instance.Log(Logger.Level.Debug, "Created event log sub-directory " + PersistedEventLog.LogDirectory, new object[0]);
					}
					// The header line comes first in a new file because ReadHeaderAndPoints
					// expects it before any entry or sync point.
					writer = PersistedEventLog.OpenWithRetry<StreamWriter>(() => new StreamWriter(PersistedEventLog.LogFile, true));
					try
					{
						writer.WriteLine(this.header.ToString());
					}
					catch (IOException innerException)
					{
						writer.Close();
						throw new DSEException(string.Format("Unable to write event log header to \"{0}\"", PersistedEventLog.LogFile), innerException);
					}
					catch (Exception innerException)
					{
						writer.Close();
						throw new DSEException(string.Format("Unable to write event log header to \"{0}\"", PersistedEventLog.LogFile), innerException);
					}
				}
			}
			return writer;
		}


		/// <summary>
		/// Reads the whole file and installs the result as Instance; on a parse error it throws
		/// after reading as far as it could and leaves Instance as it was.
		/// </summary>
		public static void Load()
		{
			Logger.Instance.Log(Logger.Level.Debug, "PersistedEventEntry.Load", new object[0]);
			if (!File.Exists(PersistedEventLog.LogFile))
			{
				throw new DSEException("Trying to load missing event log file");
			}
			StringBuilder stringBuilder = new StringBuilder();
			lock (PersistedEventLog.syncRoot)
			{
				StreamReader streamReader = PersistedEventLog.OpenReader();
				PersistedEventLogHeader persistedEventLogHeader;
				SyncPointCollection points;
				try
				{
					PersistedEventLog.ReadHeaderAndPoints(streamReader, out persistedEventLogHeader, out points);
				}
				catch (DSEException)
				{
					streamReader.Close();
					throw;
				}
				catch (Exception)
				{
					streamReader.Close();
					throw;
				}
				Logger.Instance.Log(Logger.Level.Debug, "Loaded header", new object[0]);
				PersistedEventLog persistedEventLog = new PersistedEventLog(persistedEventLogHeader);
				persistedEventLog.syncPoints = points;
				string text = null;
				StreamWriter mStreamWriter = null;
				PersistedEventLogHeader eventLogHeader = null;
				PersistedEventLog temporaryLibary = null;
				// Older versions are copied entry by entry into a temporary file under a
				// current-version header, which then replaces the log file.
				if (persistedEventLogHeader.Version == PersistedEventLog.PreviousVersion || persistedEventLogHeader.Version == PersistedEventLog.NoneCultureVersion)
				{
					text = Path.GetTempFileName();
					mStreamWriter = new StreamWriter(text);
					eventLogHeader = new PersistedEventLogHeader(PersistedEventLog.ExpectedVersion, CultureInfo.InvariantCulture.Name);
					temporaryLibary = new PersistedEventLog(eventLogHeader);
					// The upgraded instance is given the same sync points collection that the loop
					// below updates.
					temporaryLibary.syncPoints = points;
					mStreamWriter.WriteLine(eventLogHeader.ToString());
				}
				persistedEventLog.entryCount = 0L;
				Logger.Instance.Log(Logger.Level.Debug, "Reading from disk - loading entries", new object[0]);
				PersistedEventEntry persistedEventEntry = null;
				// Passing false for useUserOverride means the machine's user culture settings do
				// not change how entries are parsed.
				CultureInfo culture = new CultureInfo(persistedEventLogHeader.Culture, false);
				do
				{
					try
					{
						// A null result marks the end of the file and ends the loop.
						persistedEventEntry = PersistedEventEntry.Read(streamReader, persistedEventLogHeader.Version, culture);
						if (persistedEventEntry == null)
						{
							break;
						}
						persistedEventLog.entryCount += 1L;
						DateTime? timeStamp = persistedEventEntry.TimeStamp;
						if (timeStamp != null)
						{
							persistedEventLog.syncPoints.Update(persistedEventEntry.DeviceId, persistedEventEntry.TimeStamp.Value);
						}
					}
					catch (InvalidEventLogException e)
					{
						// The number shown is the count of entries read successfully, which is the
						// zero-based index of the entry that failed; reading stops at the first
						// invalid entry.
						stringBuilder.AppendLine(string.Format("* {0} in entry #{1}", e.Message, persistedEventLog.entryCount));
						break;
					}
					catch (DSEException)
					{
						streamReader.Close();
						throw;
					}
					catch (Exception)
					{
						streamReader.Close();
						throw;
					}
					if (mStreamWriter != null)
					{
						mStreamWriter.WriteLine(persistedEventEntry.ToString());
					}
				}
				while (persistedEventEntry != null);
				streamReader.Close();
				if (stringBuilder.Length != 0)
				{
					// Thrown after the reader is closed, before Instance is touched.
					throw new InvalidEventLogException(string.Concat("Invalid event log, partially read before error occurred: ", stringBuilder));
				}
				if (mStreamWriter != null)
				{
					mStreamWriter.Close();
					// Carries over the count from the pass over the old file, since the upgraded
					// instance wrote nothing itself.
					temporaryLibary.entryCount = persistedEventLog.entryCount;
					PersistedEventLog.instance = temporaryLibary;
					try
					{
						// Errors from copying or deleting are ignored here, so Instance still
						// reports the current version even if the file on disk was not replaced.
						File.Copy(text, PersistedEventLog.LogFile, true);
						File.Delete(text);
					}
					catch
					{
					}
				}
				else
				{
					PersistedEventLog.instance = persistedEventLog;
				}
			}
			if (PersistedEventLog.Initialised != null)
			{
				PersistedEventLog.Initialised(null, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Returns up to count entries starting at zero-based startIndex among the lines after the
		/// header section; it returns an empty list when no log file exists and throws DSEException
		/// if startIndex is past the end.
		/// </summary>
		public List<PersistedEventEntry> Read(long startIndex, int count)
		{
			Logger.Instance.Log(Logger.Level.Debug, string.Format("PersistedEventLog.Read reading {0}, {1} entries", startIndex, count), new object[0]);
			// A negative count makes the List constructor throw ArgumentOutOfRangeException.
			List<PersistedEventEntry> list = new List<PersistedEventEntry>(count);
			if (File.Exists(PersistedEventLog.LogFile))
			{
				StringBuilder stringBuilder = new StringBuilder();
				lock (PersistedEventLog.syncRoot)
				{
					StreamReader streamReader = PersistedEventLog.OpenReader();
					PersistedEventLogHeader persistedEventLogHeader;
					SyncPointCollection syncPointCollection;
					CultureInfo culture;
					try
					{
						PersistedEventLog.ReadHeaderAndPoints(streamReader, out persistedEventLogHeader, out syncPointCollection);
						culture = new CultureInfo(persistedEventLogHeader.Culture, false);
					}
					catch (DSEException)
					{
						streamReader.Close();
						throw;
					}
					catch (Exception)
					{
						streamReader.Close();
						throw;
					}
					long skipped = 0L;
					// Skipping counts raw lines, so startIndex matches an entry index only while
					// each entry takes exactly one line; for example, startIndex 5 discards five
					// lines after the header.
					while (skipped < startIndex)
					{
						string line;
						try
						{
							line = streamReader.ReadLine();
						}
						catch (OutOfMemoryException innerException)
						{
							streamReader.Close();
							throw new DSEException("Requested entry outside range available in log", innerException);
						}
						catch (IOException innerException)
						{
							streamReader.Close();
							throw new DSEException("IO exception occurs when trying to read from event log", innerException);
						}
						catch (Exception innerException)
						{
							streamReader.Close();
							throw new DSEException("Exception occurs when trying to read from event log", innerException);
						}
						if (line == null)
						{
							streamReader.Close();
							throw new DSEException("Requested entry outside range available in log");
						}
						skipped += 1L;
					}
					Logger.Instance.Log(Logger.Level.Debug, string.Format("PersistedEventLog.Read skipped to entry {0} in log", skipped), new object[0]);
					PersistedEventEntry persistedEventEntry = null;
					long readCount = 0L;
					while (readCount < count)
					{
						try
						{
							// Entries are parsed as the current version whatever version the
							// header states, but with the culture from the header.
							persistedEventEntry = PersistedEventEntry.Read(streamReader, PersistedEventLog.ExpectedVersion, culture);
						}
						catch (Exception ex)
						{
							stringBuilder.AppendLine(ex.Message + " in entry " + (startIndex + readCount));
							if (ex.InnerException != null)
							{
								stringBuilder.AppendLine("  " + ex.InnerException.Message);
							}
						}
						// End of file ends the loop early, so fewer than count entries can come
						// back; for example, asking for 10 from index 95 of a 100-entry log
						// returns 5.
						if (persistedEventEntry == null)
						{
							break;
						}
						list.Add(persistedEventEntry);
						readCount += 1L;
					}
					Logger.Instance.Log(Logger.Level.Debug, string.Format("PersistedEventLog.Read read complete: read {0} entries from log", readCount), new object[0]);
					streamReader.Close();
				}
				if (stringBuilder.Length != 0)
				{
					// Thrown after the reader is closed, so the caller gets the messages but not
					// the list built so far.
					throw new InvalidEventLogException(string.Concat("Invalid event log, partial results returned: ", stringBuilder));
				}
			}
			else
			{
				Logger.Instance.Log(Logger.Level.Debug, "PersistedEventLog.Read cancelled - event log file does not exist", new object[0]);
			}
			return list;
		}


		/// <summary>
		/// Keeps only timestamped entries newer than their device's sync point, adds every parked
		/// runtime entry whose fetch has finished without that timestamp check, and passes them all
		/// to Append.
		/// </summary>
		public void SyncAppend(IEnumerable<EventEntry> entries)
		{
			List<EventEntry> list = new List<EventEntry>();
			foreach (EventEntry current in entries)
			{
				DateTime? timeStamp = current.TimeStamp;
				if (timeStamp != null)
				{
					if (this.syncPoints.Contains(current.DeviceId))
					{
						timeStamp = current.TimeStamp;
						// The comparison is strict, so with a sync point of 10:00 for a device, an
						// entry stamped 10:00 is dropped and one stamped 10:01 is kept.
						if (timeStamp.Value > this.syncPoints[current.DeviceId])
						{
							list.Add(current);
						}
					}
					else
					{
						list.Add(current);
					}
				}
			}
			List<RuntimeEventEntry> finished = new List<RuntimeEventEntry>();
			foreach (RuntimeEventEntry entry in this.pendingEntries)
			{
				if (!entry.IsFetching)
				{
					Logger.Instance.Log(Logger.Level.Debug, "PersistedEventLog.SyncAppend adding runtime entry", new object[0]);
					finished.Add(entry);
					entry.FetchComplete -= EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.OnRuntimeEntryFetchComplete));
					list.Add(entry);
				}
			}
			// Removal happens in a second loop because removing items from a List while
			// enumerating it throws InvalidOperationException.
			foreach (RuntimeEventEntry entry in finished)
			{
				this.pendingEntries.Remove(entry);
			}
			this.Append(list);
		}


		/// <summary>
		/// The sender must be a RuntimeEventEntry; it is removed from the parked list before
		/// Append, and Append writes it because its fetch has now finished.
		/// </summary>
		private void OnRuntimeEntryFetchComplete(object sender, EventArgs e)
		{
			RuntimeEventEntry runtimeEventEntry = (RuntimeEventEntry)sender;
			runtimeEventEntry.FetchComplete -= EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.OnRuntimeEntryFetchComplete));
			this.pendingEntries.Remove(runtimeEventEntry);
			this.Append(new RuntimeEventEntry[]
				{
					runtimeEventEntry
				});
			Logger.Instance.Log(Logger.Level.Debug, "PersistedEventEntry.Append_FetchComplete Fetching complete " + this.pendingEntries.Count, new object[0]);
		}


		/// <summary>
		/// Makes up to five attempts with retryDelay between them; if all fail, the last exception
		/// is rethrown after four sleeps (about four seconds) and wrapped in a DSEException by the
		/// outer handlers.
		/// </summary>
		private static T OpenWithRetry<T>(FileOpener<T> open) where T : class
		{
			int attempts = 5;
			T opened = default(T);
			try
			{
				while (attempts > 0)
				{
					attempts--;
					try
					{
						opened = open();
						// A successful open leaves the loop at once, so no delay follows it.
						break;
					}
					catch
					{
						// Only the fifth failure escapes; earlier ones are swallowed and followed
						// by a sleep and another attempt.
						if (attempts == 0)
						{
							throw;
						}
					}
					Thread.Sleep(PersistedEventLog.retryDelay);
				}
			}
			catch (UnauthorizedAccessException innerException)
			{
				throw new DSEException(string.Format("Failed to grant permission to write to {0}.  Is the user added to the group \"Users\"?", PersistedEventLog.LogFile), innerException);
			}
			catch (ArgumentException innerException)
			{
				throw new DSEException(string.Format("{0} may contain illegal characters used in paths.  Use double quotes around arguments containing spaces.", PersistedEventLog.LogFile), innerException);
			}
			catch (IOException innerException)
			{
				throw new DSEException(string.Format("{0} may contain illegal characters used in paths.  Use double quotes around arguments containing spaces.", PersistedEventLog.LogFile), innerException);
			}
			catch (System.Security.SecurityException innerException)
			{
				throw new DSEException(string.Format("Failed to gain {0} write permission, may need to be run as administrator", PersistedEventLog.LogFile), innerException);
			}
			catch (Exception innerException)
			{
				throw new DSEException(string.Format("{0} may contain illegal characters used in paths.  Use double quotes around arguments containing spaces.", PersistedEventLog.LogFile), innerException);
			}
			return opened;
		}


		/// <summary>
		/// Reads the header line and, for older formats, the sync-point section that follows it,
		/// leaving the reader at the first entry; failures become InvalidEventLogException or
		/// DSEException.
		/// </summary>
		private static void ReadHeaderAndPoints(StreamReader reader, out PersistedEventLogHeader header, out SyncPointCollection points)
		{
			Logger.Instance.Log(Logger.Level.Debug, "PersistedEventLog.ReadHeaderAndPoints reading header", new object[0]);
			try
			{
				header = PersistedEventLogHeader.Read(reader);
			}
			catch (InvalidEventLogException)
			{
				throw;
			}
			catch (DSEException)
			{
				throw;
			}
			catch (Exception innerException)
			{
				throw new InvalidEventLogException(string.Format("Invalid header in event log \"{0}\"", PersistedEventLog.LogFile), innerException);
			}
			Logger.Instance.Log(Logger.Level.Debug, "PersistedEventLog.ReadHeaderAndPoints read header", new object[0]);
			if (header == null)
			{
				reader.Close();
				throw new DSEException(string.Format("Invalid header in event log \"{0}\"", PersistedEventLog.LogFile));
			}
			// Any version other than the three known ones is rejected, with the expected and found
			// versions carried in the exception.
			if (header.Version != PersistedEventLog.ExpectedVersion && header.Version != PersistedEventLog.PreviousVersion && header.Version != PersistedEventLog.NoneCultureVersion)
			{
				reader.Close();
				throw new InvalidEventLogException(PersistedEventLog.ExpectedVersion, header.Version, new DateTime?(header.Created), "Unsupported event log format/version");
			}
			if (header.Version == PersistedEventLog.ExpectedVersion)
			{
				// Current-format files store no sync points, so the collection starts empty and
				// Load rebuilds it from the entries' timestamps.
				points = new SyncPointCollection();
			}
			else
			{
				try
				{
					points = SyncPointCollection.Read(reader, header.Culture);
				}
				catch (DSEException)
				{
					throw;
				}
				catch (Exception innerException)
				{
					throw new InvalidEventLogException(string.Format("Invalid sync points in event log \"{0}\"", PersistedEventLog.LogFile), innerException);
				}
			}
		}

		/// <summary>
		/// Passing a factory instead of an open stream lets each retry build a fresh stream.
		/// </summary>
		private delegate T FileOpener<T>();
	}
}
