/*
 * Builds a description of the current machine and a hardware fingerprint for it. Current fills a
 * MachineInfo from the registry's MachineGuid, from the host and domain names, and from
 * AppCore.CurrentUSID. The first two lookups are each wrapped in Fault.Try, so a failure leaves
 * only those fields at their defaults. ComputeID reads selected hardware properties through one
 * SystemObjectInfo and joins them into a single string. It returns either a labelled dump of that
 * string or its SHA-1 hash.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Security.Cryptography;
using ValroVex.Security;
using Microsoft.Win32;
using System.Net.NetworkInformation;

namespace ValroVex
{
	/// <summary>
	/// Classe elementare di rappresentazione del sistema
	/// </summary>
	[Serializable()]
	[SmartAssembly.Attributes.DoNotMangle()]
	[SmartAssembly.Attributes.DoNotObfuscate()]
	public class MachineInfo
	{
		private string m_name;
		private string m_domain;
		private string m_usid;

		/// <summary>
		/// Identificativo del Computer
		/// </summary>
		public Guid Guid { get; set; }

		/// <summary>
		/// Nome
		/// </summary>
		public string Name
		{
			// A null backing field reads as an empty string, so callers never see null here.
			get { return m_name ?? ""; }
			set { m_name = value.ValidTrimmedString(); }
		}

		/// <summary>
		/// Dominio
		/// </summary>
		public string Domain
		{
			get { return m_domain ?? ""; }
			set { m_domain = value.ValidTrimmedString(); }
		}

		/// <summary>
		/// Utente
		/// </summary>
		public string USID
		{
			get { return m_usid ?? ""; }
			set { m_usid = value.ValidTrimmedString(); }
		}

		/// <summary>
		/// Oggetto relativo alla macchina corrente
		/// </summary>
		public static MachineInfo Current
		{
			get
			{
				MachineInfo info = new MachineInfo();

				Fault.Try(() =>
				{
					// The 64-bit registry view is opened explicitly so that a 32-bit process is
					// not redirected away from the real Cryptography key.
					using (RegistryKey key1 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
					using (RegistryKey key2 = key1.OpenSubKey("SOFTWARE\\Microsoft\\Cryptography"))
						info.Guid = (Guid)((key2 != null) ? key2.GetValue("MachineGuid") : null).ToAny();
				});

				Fault.Try(() =>
				{
					IPGlobalProperties props = IPGlobalProperties.GetIPGlobalProperties();
					info.Name = props.HostName;
					info.Domain = props.DomainName;
				});

				info.USID = AppCore.CurrentUSID;

				return info;
			}
		}

		/// <summary>
		/// Calcola identificativo univoco macchina
		/// </summary>
		/// <param name="usedData">Passare vero per provocare l'ispezione completa dei dati utilizzati, o falso per il loro utilizzo in forma cumulativa</param>
		/// <returns>Identificativo univoco in caso di successo, oppure stringa vuota in caso di errore e comunque mai restituisce null</returns>
		public static string ComputeID(bool usedData = false)
		{
			using (Fault.ActionNone())
			{
				using (SystemObjectInfo system = new SystemObjectInfo())
				{
					#region locals

					StringBuilder sb = new StringBuilder();

					// Loads every instance of the target object and appends the listed properties,
					// in order, for each instance that passes the check. A null check accepts
					// every instance. If Init fails, the object is skipped. Clear resets the
					// shared SystemObjectInfo before the next target.
					void _ChkAdd(SystemObject _target, Func<SystemObjectInfoItem, bool> _check, string[] _props)
					{
						if (!system.Init(_target))
							return;

						for (int cr = system.Count, i = 0; i < cr; i++)
						{
							SystemObjectInfoItem item = system[i];

							if (_check == null || _check(item))
								for (int cp = _props.Length, p = 0; p < cp; p++)
								{
									string value = ((string)item.GetProperty(_props[p])).ValidTrimmedString("");

									// In inspection mode each value gets its own line, labelled
									// with the object name and property, as "Name.SerialNumber"
									// followed by "- 'value'".
									if (usedData)
										sb.AppendLine(SystemObjectInfo.NameOf(_target) + "." + _props[p] + "\n- '" + value + "'");
									else
										sb.Append(value);
								}
						}

						system.Clear();
					}

					void _Add(SystemObject _target, string[] _props) { _ChkAdd(_target, null, _props); }

					#endregion

					// The order of these calls and their property lists fixes the concatenated
					// string, so changing either one changes every computed ID.
					_Add(SystemObject.ComputerSystemProduct, new string[] { "IdentifyingNumber", "UUID" });
					_Add(SystemObject.BaseBoard, new string[] { "Product", "SerialNumber" });
					_Add(SystemObject.BIOS, new string[] { "Name", "SerialNumber" });
					// Only the first physical drive whose media type is a fixed hard disk
					// contributes, so attaching other drives leaves the ID unchanged.
					_ChkAdd(SystemObject.DiskDrive, (SystemObjectInfoItem item) => (((string)item.GetProperty("DeviceID")).EndsWith("PHYSICALDRIVE0", StringComparison.OrdinalIgnoreCase) && ((string)item.GetProperty("MediaType")).StartsWith("Fixed hard disk", StringComparison.OrdinalIgnoreCase)),
						new string[] { "FirmwareRevision", "SerialNumber" });

					string use = sb.ToString();

					if (usedData)
						return use;

					// SHA-1 yields a fixed-length ID however many values were found, including
					// when the string is empty.
					using (SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider())
						return sha.ComputeHash(use).Format("x02");
				}
			}
		}
	}
}
