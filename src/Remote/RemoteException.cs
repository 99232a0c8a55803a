/*
 * Carries a server-side error, described by ExceptionData, that the client read from a response
 * header and rethrew locally. The message comes from that data. Binary serialization stores the
 * data under a fixed key in GetObjectData, and the private constructor reads it back.
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace ValroVex.Remote
{
  
  [Serializable, DoNotPruneType, DoNotObfuscateType]

  public sealed class RemoteException : Exception, IExceptionDataContainer
  {

    #region Costruttori

    /// <summary>
    /// Null data leaves the base message null, so Exception supplies its default message.
    /// </summary>
    public RemoteException(ExceptionData data = null) : base(data?.Message)
    {
      ExceptionData = data;
    }
        
         
    private RemoteException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      ExceptionData = (ExceptionData)info.GetValue(s_data, typeof(ExceptionData));
    }

    #endregion


    #region Proprietà

    public ExceptionData ExceptionData { get; }

    #endregion


    #region Dati privati

    /// <summary>
    /// The same key must be used for writing in GetObjectData and for reading in the serialization
    /// constructor.
    /// </summary>
    private const string s_data = @"RemoteExceptionData";


    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue(s_data, ExceptionData);
    }

    #endregion

    
  }
  
}
