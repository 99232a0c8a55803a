/*
 * Event data that pairs the incoming values, never null, with an empty Result store for handlers
 * to fill.
 */
using System;

namespace ValroVex.Remote
{
  public sealed class RemoteServiceArgs : EventArgs
  {
    public RemoteServiceArgs(DataStore data)
    {
      Data = data ?? new DataStore();
      Result = new DataStore();
    }

    public DataStore Data { get; }
    public DataStore Result { get; }
  }

}
