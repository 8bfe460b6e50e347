/*
 * Bundles the arguments for a data-download worker thread into one object: the IISPasswd list of
 * intercom servers and two flags, all set once in the constructor and exposed read-only.
 */
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
  internal class GetDLDataThreadData
  {
    private readonly bool dataWithNames;
    private readonly bool ignoreDiffPasswords;
    private readonly IList<IISPasswd> intercomServers;

    public GetDLDataThreadData(IList<IISPasswd> intercomServers, bool dataWithNames, bool ignoreDiffPasswords)
    {
      this.intercomServers = intercomServers;
      this.dataWithNames = dataWithNames;
      this.ignoreDiffPasswords = ignoreDiffPasswords;
    }

    public bool DataWithNames
    {
      get { return dataWithNames; }
    }

    public bool IgnoreDiffPasswords
    {
      get { return ignoreDiffPasswords; }
    }

    public IList<IISPasswd> IntercomServers
    {
      // The list is handed back as given, so changes made to it elsewhere stay visible here.
      get { return intercomServers; }
    }
  }
}
