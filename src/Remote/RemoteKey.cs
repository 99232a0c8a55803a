using System;
using System.IO;
using System.Security.Cryptography;
using ValroVex.OS;
using ValroVex.Security;

namespace ValroVex.Remote
{

  /// <summary>
  /// Holds one RSA key: the own key pair (RSAOut of a manager) or the other side's public key
  /// (RSAIn). Data are encrypted with a fresh AES key, which travels RSA-encrypted (OAEP) in front of
  /// them, so any length can be encrypted.
  /// </summary>
  internal sealed class RemoteKey : IEncryptor, IDisposable
  {

    #region Dati privati

    private const int s_keySize = 2048;
    private const int s_aesKey = 32;
    private const int s_aesIv = 16;
    private RSACryptoServiceProvider m_rsa;

    #endregion


    #region Chiave

    private RSACryptoServiceProvider Rsa => m_rsa ?? throw new InvalidOperationException(@"Chiave RSA non impostata");


    private void Set(RSACryptoServiceProvider rsa)
    {
      m_rsa?.Dispose();
      m_rsa = rsa;
    }


    /// <summary>
    /// Creates a new key pair and returns its public key (XML). With a file, the whole pair is also
    /// saved there, encrypted with the passcode.
    /// </summary>
    public string NewKey(PathItem file, Passcode passcode, PathOverwrite overwrite)
    {
      var rsa = new RSACryptoServiceProvider(s_keySize) { PersistKeyInCsp = false };
      Set(rsa);

      if(file.IsSet)
      {
        PathManager.InitDestinationFile(file, overwrite);
        File.WriteAllText(file, new RijndaelEncryptor(passcode).EncryptString(rsa.ToXmlString(true)));
      }

      return rsa.ToXmlString(false);
    }


    /// <summary>
    /// Sets the key from its XML form.
    /// </summary>
    public void SetKey(string key)
    {
      if(key.IsNullOrEmpty(true))
        throw new CryptographicException(@"Chiave RSA mancante");

      var rsa = new RSACryptoServiceProvider { PersistKeyInCsp = false };
      rsa.FromXmlString(key);
      Set(rsa);
    }

    #endregion


    #region Cifratura

    private static AesEncryptor NewAes(byte[] secret) =>
      new AesEncryptor(Any.ISO_8859_1.GetString(secret, 0, s_aesKey), Any.ISO_8859_1.GetString(secret, s_aesKey, s_aesIv));


    private static byte[] NewSecret()
    {
      var secret = new byte[s_aesKey + s_aesIv];

      using(var rng = RandomNumberGenerator.Create())
        rng.GetBytes(secret);

      return secret;
    }


    public BinaryData Encrypt(BinaryData data)
    {
      if(data == null)
        return null;

      byte[] secret = NewSecret();
      return new BinaryData(Rsa.Encrypt(secret, true)).Append(NewAes(secret).Encrypt(data));
    }


    public BinaryData Decrypt(BinaryData data)
    {
      try
      {
        int length = Rsa.KeySize / 8;

        if(data == null || data.Length <= length)
          return null;

        return NewAes(Rsa.Decrypt(data.GetBytes(0, length), true)).Decrypt(data.GetBytes(length, data.Length - length));
      }
      catch
      {
        return null;
      }
    }


    public string EncryptString(string str) =>
      str == null ? null : Encrypt(System.Text.Encoding.UTF8.GetBytes(str)).ToBase64();


    public string DecryptString(string data)
    {
      BinaryData bytes = data == null ? null : Decrypt(new BinaryData(data));
      return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
    }


    public EncryptorStream EncryptStream(Stream source, long length = 0)
    {
      byte[] secret = NewSecret();
      byte[] header = Rsa.Encrypt(secret, true);
      EncryptorStream stream = NewAes(secret).EncryptStream(source, length);
      return new EncryptorStream(header, stream, stream.HasLength ? header.Length + stream.Length : -1);
    }


    public EncryptorStream DecryptStream(Stream source)
    {
      try
      {
        var header = new byte[Rsa.KeySize / 8];

        if(!Encryptor.ReadFully(source, header))
          return null;

        EncryptorStream stream = NewAes(Rsa.Decrypt(header, true)).DecryptStream(source);
        return stream == null ? null : new EncryptorStream(null, stream, -1);
      }
      catch
      {
        return null;
      }
    }

    #endregion


    public void Dispose() => Set(null);

  }

}
