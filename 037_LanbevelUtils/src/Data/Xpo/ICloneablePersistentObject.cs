using System;
using System.Collections.Generic;
using DevExpress.Xpo;

namespace Lanbevel.Utils.Data.Xpo
{
    /// <summary>
    /// A persistent object that makes its clone in another session itself (instead of the member
    /// by member copy of XPBaseObjectExtensions.Clone).
    /// </summary>
    public interface ICloneablePersistentObject
    {
        /// <summary>
        /// Returns the clone of this object in the target session: one already in clonedObjects,
        /// or a new one (recorded there).
        /// </summary>
        object CreateOrCopyToClone(Session targetSession, Type ignoreCloneAttributeType, bool preserveKeysWithPreserveKeyOnCloning, Dictionary<object, object> clonedObjects);
    }
}
