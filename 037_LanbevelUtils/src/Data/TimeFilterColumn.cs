/*
 * A FilterColumn whose column type is fixed to DateTime. Every constructor sets that type, and the
 * new getter-only Type property hides the base property when accessed through this type.
 */
using System;

namespace Lanbevel.Utils.Data
{
    [Serializable]
    public class TimeFilterColumn : FilterColumn, ICloneable
    {
        #region Constructors

        public TimeFilterColumn()
        {
            base.Type = typeof (DateTime);
        }

        public TimeFilterColumn(string member, FilterLocalization localization)
            : base(typeof (DateTime), member, localization)
        {
        }

        public TimeFilterColumn(string member, FilterLocalization localization, SortingDirection sortDir,
                                int sortPriority) : base(typeof (DateTime), member, localization, sortDir,
                                                         sortPriority)
        {
        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// Code holding the object as a FilterColumn goes to the base property instead of this
        /// getter.
        /// </summary>
        public new Type Type
        {
            get { return base.Type; }
        }

        #endregion

        #region Instance Methods

        #region ICloneable members

        public override object Clone()
        {
            // The parameterless constructor presets DateTime before the inherited Clone overload
            // receives the new instance.
            var newFilterColumn = new TimeFilterColumn();
            Clone(newFilterColumn);

            return newFilterColumn;
        }

        #endregion

        #endregion
    }
}
