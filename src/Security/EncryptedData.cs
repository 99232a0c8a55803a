/*
 * Wraps one Passcode and builds an Encryptor for each DataEncrypt value. Encryption uses the
 * requested scheme. Decryption tries each scheme except None in enum order and keeps the first one
 * whose Decrypt returns non-null. If no scheme accepts the input, it comes back unchanged with
 * DataEncrypt.None.
 */
using ValroVex.Security.Cryptography;
using System;

namespace ValroVex.Security
{
	internal sealed class EncryptedData
	{
		public Passcode Passcode;

		public EncryptedData(Passcode passcode = default(Passcode))
		{
			Passcode = passcode;
		}

		/// <summary>
		/// Any value without a case, None included, yields null.
		/// </summary>
		public Encryptor NewEncryptor(DataEncrypt encryption)
		{
			switch (encryption) {
				case DataEncrypt.Default:
					return new RijndaelEncryptor(Passcode);
				case DataEncrypt.DESBase64:
					return new DESBase64Encryptor(Passcode);
				case DataEncrypt.CAPICOM:
					return new CAPICOMEncryptor(Passcode);
			}
			return null;
		}

		/// <summary>
		/// Enum.GetValues lists values in ascending numeric order, and that order decides which
		/// scheme wins when several would accept the input.
		/// </summary>
		public DataEncrypt FindEncryption(Func<Encryptor, Boolean> check)
		{
			foreach (DataEncrypt _encryption in Enum.GetValues(typeof(DataEncrypt)))
				if (_encryption != DataEncrypt.None && check(NewEncryptor(_encryption)))
					return _encryption;
			return DataEncrypt.None;
		}

		public BinaryData Encrypt(BinaryData data, DataEncrypt encryption = DataEncrypt.Default)
		{
			if (encryption == DataEncrypt.None)
				return data;
			return NewEncryptor(encryption).Encrypt(data);
		}

		public BinaryData Decrypt(BinaryData data, out DataEncrypt encryption)
		{
			// The lambda overwrites the captured data only on success. If every scheme refuses,
			// the caller gets the original input back.
			encryption = FindEncryption(_encryptor => {
				BinaryData _result = _encryptor.Decrypt(data);
				if (_result == null)
					return false;
				data = _result;
				return true;
			});
			return data;
		}

		public BinaryData Decrypt(BinaryData data)
		{
			return Decrypt(data, out _);
		}

		public String EncryptString(String str, DataEncrypt encryption = DataEncrypt.Default)
		{
			if (encryption == DataEncrypt.None)
				return str;
			return NewEncryptor(encryption).EncryptString(str);
		}

		public String DecryptString(String data, out DataEncrypt encryption)
		{
			encryption = FindEncryption(_encryptor => {
				String _result = _encryptor.DecryptString(data);
				if (_result == null)
					return false;
				data = _result;
				return true;
			});
			return data;
		}

		public String DecryptString(String data)
		{
			return DecryptString(data, out _);
		}
	}
}
