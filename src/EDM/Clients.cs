/*
 * Registers the running host in the client table. It looks up the row matching the host's GUID and
 * USID and creates one if none exists. It refuses a disabled client, then refreshes the name,
 * domain, IP and last-access time and saves. Errors are reported and give false, and a row created
 * during a failed call is deleted.
 */
using System;
using ValroVex.Remote;

namespace ValroVex.EDM
{
	internal sealed class Clients : EDMRecordset<Clients, ClientsRecord>
	{
		public const string _TABLE_ = "Clients";

		public Clients(EDMConfig config = null)
			: base(config, _TABLE_)
		{
			IdColumn = "ID_Client";
		}

		public static bool Update(EDMConfig config)
		{
			ClientsRecord row = null;
			bool isNew = false;
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				using (Clients clients = new Clients(config))
				{
					RemoteClientHost host = RemoteClient.Host;
					if (host == null)
						throw new ArgumentException("Informazioni host non disponibili");

					Data.QueryExpression filter = new Data.QueryExpression(null);
					filter.Add(new Data.QueryCondition(null).SetColumn("GUID", Data.QueryOperator.Equal, (Any)host.Guid, default(Any), null));
					filter.And(new Data.QueryCondition(null).SetColumn("USID", Data.QueryOperator.Equal, (Any)host.USID, default(Any), null));
					// GUID and USID must both match. Updatable access lets the same recordset save
					// the row.
					clients.Filter = (string)filter;
					clients.Access = DataAccess.Updatable;
					clients.OpenRow(null);

					row = clients.Row;
					// A null Row after OpenRow means no client matched, so a new row is built from
					// the host values.
					isNew = row == null;
					if (isNew)
					{
						row = clients.NewRow();
						row.Guid = host.Guid;
						row.USID = host.USID;
					}
					else if (!row.Enabled)
					{
						throw new InvalidOperationException("Client disabilitato");
					}

					row.Name = host.Name;
					row.Domain = host.Domain;
					row.IP = host.Ip;
					row.LastAccess = DateTime.Now;
					// A new row is added only after all its fields are set.
					if (isNew)
						clients.Add(row);

					clients.Update();
					return true;
				}
			}
			catch (Exception ex)
			{
				// Only a row created during this call is deleted on failure, so an existing client
				// row is left as it was.
				if (isNew)
					row?.Delete();

				Fault.Catch(ex, new Any[0]);
				return false;
			}
		}
	}

	internal sealed class ClientsRecord : EDMRecord<Clients, ClientsRecord>
	{
		public const string _ID_Client_ = "ID_Client";
		public const string _GUID_ = "GUID";
		public const string _USID_ = "USID";
		public const string _Enabled_ = "Enabled";
		public const string _Name_ = "Name";
		public const string _Domain_ = "Domain";
		public const string _IP_ = "IP";
		public const string _LastAccess_ = "LastAccess";

		public ClientsRecord()
		{
		}

		public long IdClient
		{
			// Read as int with -1 when unset, then widened to long.
			get { return GetValue<int>(_ID_Client_, -1); }
		}

		public Guid Guid
		{
			get { return (Guid)GetValue(_GUID_); }
			set { SetValue(_GUID_, value); }
		}

		public string USID
		{
			get { return (string)GetValue(_USID_); }
			set { SetValue(_USID_, value); }
		}

		public bool Enabled
		{
			get { return (bool)GetValue(_Enabled_); }
			set { SetValue(_Enabled_, value); }
		}

		public string Name
		{
			get { return (string)GetValue(_Name_); }
			set { SetValue(_Name_, value); }
		}

		public string Domain
		{
			get { return (string)GetValue(_Domain_); }
			set { SetValue(_Domain_, value); }
		}

		public string IP
		{
			get { return (string)GetValue(_IP_); }
			set { SetValue(_IP_, value); }
		}

		public DateTime LastAccess
		{
			get { return (DateTime)GetValue(_LastAccess_); }
			set { SetValue(_LastAccess_, value); }
		}
	}
}
