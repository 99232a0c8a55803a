/*
 * Runs a background mail service over a SQL database of enabled accounts. SyncStart starts a
 * cancellable background job that loads one MailBoxCache per enabled account row and loops: it
 * begins folder sync once an account's last folder sync is at least 60 minutes old, begins message
 * sync at 15 minutes, then sleeps. SaveEmlStart separately starts two jobs per account. These jobs
 * download raw messages that have no stored eml path, write them under the account's download
 * folder, and record the path in Mail_Messages, with odd and even UIDs split between the two jobs.
 * SyncStop and SaveEmlStop cancel their jobs and wait up to five minutes each, and Dispose calls
 * both. Per-message failures are written to Mail_EventLog through EventLogWrite, while MsgToEml
 * converts Outlook .msg files on its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using ValroVex.DB;
using ValroVex.Data;
using ValroVex.Imap;
using ValroVex.OS;
using ValroVex.Threading;
using MsgReader;
using MsgReader.Outlook;
using MimeKit;

namespace ValroVex.Mail
{
	/// <summary>
	///     Classe di gestione posta elettronica
	/// </summary>
	internal class MailManager : IDisposable
	{
		/// <summary>
		///     Enumeratore per stato di avvio / fermo
		/// </summary>
		public enum State
		{
			Started,
			Stopped
		}
		/// <summary>
		/// Connection string used for every recordset and database opened in this class.
		/// </summary>
		private string _dbCnString = "";

		/// <summary>
		///     Percorso stringa connessione al database
		/// </summary>
		public string DbConnectionString
		{
			get
			{
				return _dbCnString;
			}
			set
			{
				// The sync job reads this value whenever it loads accounts, so it may be changed
				// only while the state is Stopped.
				if (_state != State.Stopped)
					throw new Exception("Impossibile impostare la prorpietà DbConnectionString mentre il servizio e avviato.");

				_dbCnString = value;
			}
		}

		/// <summary>
		///     Numero di serie del dispositivo MitApps
		/// </summary>
		public string DbSerial { get; set; }

		/// <summary>
		/// One cache per enabled account, filled by LoadAccounts and emptied by UnloadAccounts. The
		/// sync job iterates it on its own thread, and SyncNow iterates it from the caller's
		/// thread.
		/// </summary>
		private List<MailBoxCache> _mbcList = new List<MailBoxCache>();
		/// <summary>
		/// Recomputed on each loop pass as true when any cache reports busy, and cleared when the
		/// job completes.
		/// </summary>
		private bool _isBusy;

		/// <summary>
		///     Restituisce stato corrente del servizio
		/// </summary>
		public State CurrentState
		{
			get
			{
				return _state;
			}
		}

		/// <summary>
		///     Restituisce operazioni in corso
		/// </summary>
		public bool IsBusy
		{
			get
			{
				return _isBusy;
			}
		}
		/// <summary>
		/// Query for enabled accounts ordered by AccOrder, built once in the constructor and shared
		/// by LoadAccounts and SaveEml.
		/// </summary>
		private string _sqlAccounts;
		private Job _jobMailManager = new Job("MailManager");
		/// <summary>
		/// MailManagerJob sets Started when the job body begins, and JobMailManagerOnCompleted sets
		/// it back to Stopped.
		/// </summary>
		private State _state = State.Stopped;

		/// <summary>
		///     Restituisce tempo di attività del servizio di posta
		/// </summary>
		public TimeSpan TimeActive
		{
			get
			{
				TimeSpan tsRet;
				var dtNow = DateTime.Now;
				// Outside the Started state the result is a zero span.
				if (_state == State.Started)
					tsRet = dtNow - _startDateTime;
				else
					tsRet = dtNow - dtNow;
				return tsRet;
			}
		}
		private const bool IsDebug = true;
		/// <summary>
		/// Set when the job body begins and read only by TimeActive.
		/// </summary>
		private DateTime _startDateTime = DateTime.MinValue;
		/// <summary>
		/// Scratch value overwritten for each cache in the loop, holding the time elapsed since
		/// that cache's last sync.
		/// </summary>
		private TimeSpan _timeSpan;

		/// <summary>
		/// Costruttore
		/// </summary>
		public MailManager()
		{
			_sqlAccounts = "SELECT * FROM Mail_Accounts";
			// The condition object becomes a SQL fragment through its explicit string conversion.
			_sqlAccounts += " WHERE " + (string)new QueryCondition().SetColumn("AccEnabled", QueryOperator.Equal, 1);
			_sqlAccounts += " ORDER BY [AccOrder] ASC ";

			// Subscribed once here, so repeated starts reuse the same handlers; completion is what
			// resets state and caches.
			_jobMailManager.Completed += JobMailManagerOnCompleted;
			_jobMailManager.Updated += JobMailManagerOnUpdated;
		}

		/// <summary>
		///     Avvio sincronizzazione servizio con scarico eml automatico non bloccante
		/// </summary>
		public void SyncStart()
		{
			if (_dbCnString.IsNullOrEmpty())
				throw new Exception("Impossibile avviare il servizio la proprietà DbConnectionString non è stata impostata.");

			// A running job is cancelled and awaited before the same Job object is started again.
			if (_state == State.Started)
				SyncStop();

			_jobMailManager.IsCancellable = true;
			_jobMailManager.IsBackground = true;

			// The state switches to Started inside MailManagerJob, not in this method.
			_jobMailManager.Start(MailManagerJob);
		}

		private void JobMailManagerOnUpdated(object sender, JobUpdatedEventArgs jobUpdatedEventArgs)
		{

		}

		private void JobMailManagerOnCompleted(object sender, EventArgs eventArgs)
		{
			// Disposing the caches here makes the next start reload them from the database.
			UnloadAccounts();
			_state = State.Stopped;
			_isBusy = false;
		}

		/// <summary>
		///     Blocca sincronizzazione servizio di posta
		/// </summary>
		public void SyncStop()
		{
			if (_state == State.Stopped)
				return;

			// The loop checks cancellation once per pass, after its sync steps and before
			// sleeping, so the wait can last up to one pass plus a 30 second sleep; WaitFor is
			// given at most five minutes.
			_jobMailManager.Cancel();
			_jobMailManager.WaitFor(TimeSpan.FromMinutes(5));
		}

		private bool LoadAccounts()
		{
			// Clearing first prevents the same account from being cached twice.
			UnloadAccounts();

			using (var rs = new Recordset(new DatabaseSql(_dbCnString)))
			{
				rs.Access = DataAccess.Read;
				// On an open failure the list stays empty, and the sync loop tries again on its
				// next pass.
				if (!rs.Open(_sqlAccounts))
					return false;

				rs.MoveFirst();
				while (!rs.IsEOF)
				{
					// Each enabled row becomes a cache keyed by its AccEmail, with message bodies
					// saved.
					var mbc = new MailBoxCache(_dbCnString, (string)rs.Row.GetValue("AccEmail"), DbSerial) { MessageBodySave = true };
					_mbcList.Add(mbc);
					rs.MoveNext();
				}
			}
			return true;
		}

		private void UnloadAccounts()
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					foreach (var mbc in _mbcList)
					{
						// A cache that is still syncing has its folder and message syncs ended
						// before it is disposed.
						if (mbc.IsBusy)
						{
							mbc.FoldersSyncEnd();
							mbc.FoldersMessagesSyncEnd();
						}
						mbc.Dispose();
					}
					_mbcList.Clear();
				}
			}
			catch (Exception exc)
			{
				Fault.Catch(exc);
			}
		}

		private void MailManagerJob()
		{
			try
			{
				_state = State.Started;
				_startDateTime = DateTime.Now;

				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					using (var tc = new TaskControl())
					{
						while (true)
						{
							// Caricamento account improvviso
							if (_mbcList.Count < 1)
							{
								// The list reloads only while it is empty (first pass, or a failed
								// or empty query), so accounts enabled later appear only after a
								// stop and restart.
								LoadAccounts();
							}

							// Sync cartelle account
							foreach (var a in _mbcList)
							{
								if (a.IsBusy) continue;
								// Example: LastSync at 09:00 and now 10:05 gives 65 minutes, so
								// folder sync begins; at 09:30 only 30 minutes have passed and the
								// cache is skipped.
								_timeSpan = DateTime.Now - a.LastSync;
								if (_timeSpan.TotalMinutes >= 60 /*60 minuti*/)
									a.FoldersSyncBegin();

							}

							// Sync messaggi cartelle
							foreach (var a in _mbcList)
							{
								// A cache that the previous loop made busy is skipped here, so
								// folder and message syncs are not begun together on one cache.
								if (a.IsBusy) continue;
								_timeSpan = DateTime.Now - a.LastMessageSync;
								if (_timeSpan.TotalMinutes >= 15 /*15 minuti*/)
									a.FoldersMessagesSyncBegin();
							}

							_isBusy = false;
							foreach (var a in _mbcList)
							{
								if (!a.IsBusy) continue;
								_isBusy = true;
								break;
							}

							// Cancellation is tested only after sync steps have been started, so
							// the job can end while caches are still busy; UnloadAccounts on
							// completion ends those syncs.
							if (tc.Canceled)
								break;

							// An idle pass sleeps 10 seconds, and a pass with any busy cache
							// sleeps 30 seconds.
							Thread.Sleep(!_isBusy ? TimeSpan.FromSeconds(10) : TimeSpan.FromSeconds(30));
						}
					}
				}
			}
			catch (Exception exc)
			{
				Fault.Catch(exc);
			}
		}

		/// <summary>
		///     Invoca sincronizzazione posta servizio server
		/// </summary>
		public void SyncNow()
		{
			if (_state == State.Stopped)
				return;

			try
			{
				using (Fault.ActionNone())
				{
					foreach (var a in _mbcList)
					{
						// A timestamp this old makes the next pass see more than 60 and 15 minutes
						// elapsed, so both syncs begin for every cache that is not busy.
						a.LastSync = new DateTime(2000, 1, 1, 0, 0, 0);
						a.LastMessageSync = a.LastSync;
					}
				}
			}
			catch (Exception exc)
			{
				Fault.Catch(exc);
			}
		}

		/// <summary>
		/// Every SaveEml call appends its jobs here, and SaveEmlStop cancels all of them.
		/// </summary>
		private List<Job> _jobsEmlList = new List<Job>();

		/// <summary>
		///     Avvia thread per scarico automatico eml non bloccante
		/// </summary>
		public void SaveEmlStart()
		{
			// Each call adds two more jobs per enabled account.
			SaveEml();
		}

		/// <summary>
		///     Ferma Thread per scarico automatico eml
		/// </summary>
		public void SaveEmlStop()
		{
			// Cancella i job per il salvataggio dell'eml
			foreach (var j in _jobsEmlList)
				j.Cancel();
			Job.WaitForAll(_jobsEmlList, TimeSpan.FromMinutes(5));
		}

		private void SaveEml()
		{
			using (Fault.ActionThrow(SeverityLevel.Warning))
			{
				using (var rsAccs = new Recordset(new DatabaseSql(_dbCnString)))
				{
					rsAccs.Access = DataAccess.Read;
					rsAccs.Open(_sqlAccounts);

					rsAccs.MoveFirst();
					while (!rsAccs.IsEOF)
					{
						// Each account gets two jobs (i = 1 and 2), each with its own mail client,
						// and SaveAccEml uses the number to pick odd or even UIDs so the jobs do
						// not fetch the same message.
						for (var i = 1; i <= 2; i++)
						{
							var mc = MailBoxCache.GetMailClient(rsAccs, DbSerial);

							mc.ImapClientObject.IsDebug = true;

							// Avvio thread per email
							var j = new Job($@"SaveAccEml({mc.Email})") { IsCancellable = true, IsBackground = true };
							_jobsEmlList.Add(j);
							j.Completed += JobSaveAccEmlOnCompleted;
							// Copying the loop variable gives each lambda its own value, 1 or 2,
							// instead of the shared i.
							var istance = i;

							j.Start(() => { SaveAccEml(mc, istance); });
						}
						rsAccs.MoveNext();
					}
				}
			}
		}

		private void JobSaveAccEmlOnCompleted(object sender, EventArgs eventArgs)
		{
			var j = (Job)sender;
		}

		/// <summary>
		/// Loops until cancelled: it logs in when needed, queries up to 25 unsaved messages of this
		/// account, fetches each by UID, writes it as AccPathDownload/XX/MSGID.eml, and stores that
		/// path. Rows that fail join failedIds and are excluded until a query returns nothing.
		/// </summary>
		private void SaveAccEml(MailClient mc, int numIstance = 0)
		{
			using (var tc = new TaskControl())
			{
				var db = new DatabaseSql(_dbCnString);
				using (var rs = new Recordset(db))
				{
					// At most 25 pending messages per pass. Saved rows drop out of the MsgEmlFile
					// IS NULL set, so each query brings the next batch. Rows that failed are left
					// out until nothing else is pending.
					var sql = "SELECT TOP (25) Mail_Messages.MsgAccId, Mail_Accounts.AccName, Mail_Accounts.AccPathDownload";
					sql += ", Mail_Messages.MsgFldId, Mail_Folders.FldPath, Mail_Messages.MsgUid";
					sql += ", Mail_Messages.MsgDateTime, Mail_Messages.MsgId, Mail_Messages.MsgEmlFile";
					sql += " FROM Mail_Messages LEFT OUTER JOIN";
					sql += " Mail_Folders ON dbo.Mail_Messages.MsgFldId = dbo.Mail_Folders.FldId LEFT OUTER JOIN";
					sql += " Mail_Accounts ON Mail_Messages.MsgAccId = Mail_Accounts.AccId";
					// Single quotes in the address are doubled for the SQL literal, and a null
					// address becomes an empty string.
					sql += $@" WHERE (Mail_Messages.MsgEmlFile IS NULL) AND (Mail_Accounts.AccEmail = N'{(mc.Email ?? "").Replace("'", "''")}')";

					// The split applies only inside a job. Example: instance 1 takes UIDs 3, 5, 7
					// and instance 2 takes 2, 4, 6; any other number adds no filter.
					if (tc.IsInJob)
						switch (numIstance)
						{
						case 1:
							sql += @" AND (Mail_Messages.MsgUid % 2 <> 0)";
							break;
						case 2:
							sql += @" AND (Mail_Messages.MsgUid % 2 = 0)";
							break;
						}
					var sqlOrder = " ORDER BY Mail_Accounts.AccName, Mail_Folders.FldPath, Mail_Messages.MsgDateTime DESC";
					// Message ids left out of later queries, cleared when a query finds no rows.
					var failedIds = new HashSet<Guid>();

					rs.Access = DataAccess.Read;
					while (!tc.Canceled)
					{
						// A login is attempted when either flag is false; if it fails, the else
						// branch below waits.
						if (!mc.IsAuthenticated || !mc.IsConnected)
							if (mc.ImapLogin())
							{
								var c = mc.Folders.Count();
							}

						if (mc.IsAuthenticated)
						{
							var sqlPass = sql;
							if (failedIds.Count > 0)
								sqlPass += " AND (Mail_Messages.MsgId NOT IN ('" + string.Join("','", failedIds) + "'))";
							if (rs.IsOpen)
								rs.Close();
							rs.Open(sqlPass + sqlOrder, false);

							rs.MoveFirst();
							// With nothing pending the job waits 10 seconds before querying again,
							// rather than spinning. Rows that failed are then tried again.
							if (rs.IsEOF)
							{
								failedIds.Clear();
								Thread.Sleep(10000);
							}

							while ((!rs.IsEOF) && (!tc.Canceled))
							{
								// A dropped connection ends the batch, so the outer loop logs in
								// again before the next query.
								if (tc.Canceled || !mc.IsConnected || !mc.IsAuthenticated) break;

								var fldPath = (string)rs.Row.GetValue("FldPath");
								// A row whose folder path is missing from the left join cannot be
								// fetched, so it is excluded and skipped.
								if (fldPath.IsNullOrEmpty(false))
								{
									failedIds.Add((Guid)rs.Row.GetValue("MsgId"));
									// This branch and the missing-folder branch advance the cursor
									// themselves because continue skips the MoveNext at the end of
									// the loop.
									rs.MoveNext();
									continue;
								}

								var accId = (Guid)rs.Row.GetValue("MsgAccId");
								var fldId = (Guid)rs.Row.GetValue("MsgFldId");

								var uid = (long)rs.Row.GetValue("MsgUid");
								var msgId = (Guid)rs.Row.GetValue("MsgId");
								var saved = false;
								// Example: a MsgId starting "3f" goes into subfolder "3F",
								// spreading files over at most 256 directories.
								var subfolderName = msgId.ToString().Substring(0, 2).ToUpper();
								try
								{
									using (Fault.ActionThrow(SeverityLevel.Warning))
									{
										var accPathDownload = (PathItem)rs.Row.GetValue("AccPathDownload");
										var emlDirectory = accPathDownload.Append(subfolderName);
										if (!emlDirectory.DirectoryExists())
											emlDirectory.CreateDirectory();
										var fileEml = emlDirectory.Append(msgId.ToString().ToUpper() + ".eml");

										var folder = mc.GetFolder(fldPath);
										if (folder == null)
										{
											failedIds.Add(msgId);
											rs.MoveNext();
											continue;
										}

										if (folder.Select())
										{
											// Only an exact single match is saved; any other count
											// leaves saved false, so the id is excluded.
											var msgs = mc.ImapClientObject.SelectedFolder.Search(new[] { uid }, Imap.Enums.MessageFetchMode.Minimal);
											var debugStep = "";
											if (msgs.Length == 1)
											{
												try
												{
													debugStep = "msgs[0].GetRawMessage()";
													var msgRaw = msgs[0].GetRawMessage();

													debugStep = "creazione eml";
													// A file from an earlier save would be read-only,
													// which FileMode.Create cannot overwrite, so it is
													// deleted first.
													fileEml.DeleteFile(true);
													using (var fs = new FileStream(fileEml, FileMode.Create, FileAccess.Write))
														using (var ms = new MemoryStream(msgRaw))
														{
															ms.WriteTo(fs);
															debugStep = "creazione eml (dopo write)";
															ms.Close();
															debugStep = "creazione eml (dopo close)";
														}
													msgRaw = null;

													// The Date header is preferred and the internal date
													// is the fallback; with neither, the file keeps its
													// own times.
													var dtAny = false;
													var msgDateTime = DateTime.Now;
													if (msgs[0].Date.HasValue)
													{
														msgDateTime = (DateTime)msgs[0].Date.ToAny();
														dtAny = true;
													}
													else if (msgs[0].InternalDate.HasValue)
													{
														msgDateTime = (DateTime)msgs[0].InternalDate.ToAny();
														dtAny = true;
													}

													if (dtAny)
													{
														debugStep = "PathTimeType.Creation";
														fileEml.SetFileTime(msgDateTime, PathTimeType.Creation);
														debugStep = "PathTimeType.LastAccess";
														fileEml.SetFileTime(msgDateTime, PathTimeType.LastAccess);
														debugStep = "SetFileTime";
														fileEml.SetFileTime(msgDateTime, PathTimeType.LastWrite);
													}
													// Read-only is set after the file times, since those
													// are written to the file first.
													debugStep = "FileAttributes.ReadOnly";
													fileEml.SetFileAttributes(FileAttributes.ReadOnly);

													// The row is updated only after the file is
													// complete, which drops it from the IS NULL set for
													// the next query.
													var sqlUpd = $@"UPDATE [Mail_Messages] SET [MsgEmlFile] = '{fileEml.ToString().Replace("'", "''")}' WHERE [MsgId] = '{msgId}'";
													db.Execute(sqlUpd, DataAccess.Updatable, -1);
													saved = true;
												}
												catch (Exception excIn)
												{
													// debugStep names the last step reached, showing
													// where the save stopped.
													EventLogWrite(0, $"SaveAccEml({numIstance} - {debugStep})", excIn.Message, accId, fldId, msgId, uid);
												}
											}

										}
									}
								}
								catch (Exception exc)
								{
									// With unique set, this error is logged at most once per
									// message per day.
									EventLogWrite(0, $"SaveAccEml()", exc.Message, accId, fldId, msgId, uid, true);
								}

								if (!saved)
									failedIds.Add(msgId);
								rs.MoveNext();
							}
						}
						else
							// A failed login waits before the next attempt.
							Thread.Sleep(10000);
					}

					// Runs only after cancellation ends the outer loop.
					mc.ImapLogout();
				}
			}
		}

		/// <summary>
		///     Registra un evento nel registro di controllo
		/// </summary>
		public void EventLogWrite(int type, string source, string description, Guid? accountGuid, Guid? folderGuid, Guid? messageGuid, long? messageUid, bool unique = false)
		{
			// Inserts one row into Mail_EventLog. With unique set, it first looks for a row from
			// today with the same account, folder, message and UID, and returns if one exists.
			// Every error is swallowed so that logging cannot stop a caller.
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					using (var rs = new Recordset(new DatabaseSql(_dbCnString)))
					{
						lock (rs)
						{
							if (unique)
							{
								QueryExpression qe;
								qe = new QueryExpression()
								{
									new QueryCondition().SetColumn("EventAccId", QueryOperator.Equal, accountGuid.ToAny()),
									new QueryCondition().SetColumn("EventFldId", QueryOperator.Equal, folderGuid.ToAny()),
									new QueryCondition().SetColumn("EventMsgId", QueryOperator.Equal, messageGuid.ToAny()),
									new QueryCondition().SetColumn("EventMsgUid", QueryOperator.Equal, messageUid.ToAny()),
									new QueryCondition().SetColumn("EventDateTime", QueryOperator.GreaterOrEqual, DateTime.Today)
								};
								var sql = "SELECT * FROM [Mail_EventLog] WHERE " + (string)qe;
								if (rs.Open(sql))
								{
									if (rs.IsEmpty)
									{
										rs.Close();
									}
									else
									{
										rs.Close();
										return;
									}
								}
							}

							rs.Access = DataAccess.Updatable;
							rs.IdColumn = "EventId";
							// The 1=0 filter opens an empty updatable set that still carries the
							// table's columns for NewRow.
							if (!rs.Open("SELECT * FROM [Mail_EventLog] WHERE 1=0", false))
								return;

							var dr = rs.NewRow();
							dr["EventId"] = Guid.NewGuid();
							dr["EventDateTime"] = DateTime.Now;
							dr["EventType"] = type;
							dr["EventSource"] = source;
							dr["EventDescription"] = description;
							// Null arguments leave their columns unset rather than writing a
							// value.
							if (accountGuid != null)
								dr["EventAccId"] = accountGuid;
							if (folderGuid != null)
								dr["EventFldId"] = folderGuid;
							if (messageGuid != null)
								dr["EventMsgId"] = messageGuid;
							if (messageUid != null)
								dr["EventMsgUid"] = messageUid;
							rs.Add(dr);

							rs.Update();
							rs.Close();
						}
					}
				}
			}
			catch
			{
				// ignored
			}
		}

		/// <summary>
		///     Converte un messaggio Outlook (.msg) in un file .eml
		/// </summary>
		public bool MsgToEml(string fileMsg, string fileEml)
		{
			// Copies sender, recipients, subject, sent date, text and HTML bodies, and attachments
			// from the .msg into a MimeMessage written to fileEml. It returns true on success, or
			// false after Fault.Catch.
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					using (var fs = new FileStream(fileMsg, FileMode.Open, FileAccess.Read))
					using (var msg = new Storage.Message(fs, FileAccess.Read))
					{
						var eml = new MimeMessage();
						if (msg.Sender != null)
							eml.From.Add(new MailboxAddress(msg.Sender.DisplayName, msg.Sender.Email));
						// Recipients that are neither Cc nor Bcc go to To.
						foreach (var r in msg.Recipients)
							(r.Type == RecipientType.Cc ? eml.Cc : r.Type == RecipientType.Bcc ? eml.Bcc : eml.To).Add(new MailboxAddress(r.DisplayName, r.Email));
						eml.Subject = msg.Subject ?? "";
						if (msg.SentOn.HasValue)
							eml.Date = msg.SentOn.Value;

						var body = new BodyBuilder { TextBody = msg.BodyText, HtmlBody = msg.BodyHtml };
						// Only Storage.Attachment items are copied, and other attachment kinds are
						// skipped.
						foreach (var a in msg.Attachments.OfType<Storage.Attachment>())
							body.Attachments.Add(a.FileName, a.Data);
						eml.Body = body.ToMessageBody();
						eml.WriteTo(fileEml);
					}
					return true;
				}
			}
			catch (Exception exc)
			{
				Fault.Catch(exc);
			}
			return false;
		}

		#region IDisposable Support
		private bool _disposed; // Per individuare chiamate ridondanti

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Both the sync job and the eml jobs are stopped only on the first dispose, and only
			// when called explicitly.
			if (!_disposed && disposing)
			{
				SyncStop();
				SaveEmlStop();
			}
			_disposed = true;
		}
		#endregion
	}
}
