/*
 * Carries the culture that was just applied to the handlers of a culture-change event.
 */
using System;
using System.Globalization;

namespace Lanbevel.MultiLanguage
{
    public class CultureChangedEventArgs : EventArgs
    {
        #region Construction
        public CultureChangedEventArgs(CultureInfo newCulture)
        {
            this.NewCulture = newCulture;
        }
        #endregion
        #region Properties

        public CultureInfo NewCulture { get; private set; }

        #endregion
    }
}
