using System;
using System.Collections.Generic;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
  public class ClientDataVolumes : IClientDataVolumes
  {
    public ClientDataVolumes(ushort[] volumes)
    {
      // The list copies the array, so later changes to the source do not show here. A null array
      // throws.
      this.volumes = new List<ushort>(volumes);
    }

    #region IClientDataVolumes members...

    /// <summary>
    /// Liefert die Anzahl der Elemente der Lautstärkenliste.
    /// </summary>
    public int Count
    {
      get { return volumes.Count; }
    }

    /// <summary>
    /// Liefert die Lautstärke an dem jeweiligen Index
    /// </summary>
    /// <param name="index">Index der Liste</param>
    /// <returns>Lautstärke an dem jeweiligen Index. Wichtig: NICHT die SourceID</returns>
    public ushort GetAt(int index)
    {
      // Out-of-range indexes throw. The position is a list index, not a source id.
      return volumes[index];
    }

    #endregion

    #region private things...

    IList<ushort> volumes;

    #endregion
  }
}
