/*
 * Declares read-only permission and group records for COM. A permission carries a name, a
 * multilanguage key, a mapping flag, a description, a display name and a double DisplayOrderId. A
 * group exposes its roles by count and by index through GetRoleAt.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using System.Windows.Forms;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("2FB7A2B8-6229-4CF0-84E3-E63A1503C3DB")]
  [ComVisible(true)]
  public interface IPermission
  {
    string Name { get; }

    string MultiLangKey { get; }

    bool Mapping { get; }

    string Description { get; }

    double DisplayOrderId { get; }

    string DisplayName { get; }
  }

  [Guid("A5CCEA8A-E1AF-47A1-A83B-397DAFD482C5")]
  [ComVisible(true)]
  public interface IGroup
  {
    string Name { get; }

    string Description { get; }

    int CountOfRoles { get; }

    IRole GetRoleAt(int index);
  }
}
