/*
 * Contract for a call number held as an unsigned integer with a digit width, cloneable and ordered
 * through IComparable. Its ToString overloads take growing sets of formatting flags, alongside
 * eight-digit and byte-array forms.
 */
using System;

namespace Lanbevel.Common.DataTypes
{
    public interface ICallNr : ICloneable, IComparable<ICallNr>
    {
        uint Number { get; set; }
        CallNrDigits Digits { get; }
        bool MoreThan4Digits { get; }
       
        string ToString(bool styleGED);
        string ToString(bool styleGED, bool giveFInNumber, bool giveTInNumber);
        string ToString(bool styleGED, bool giveFInNumber, bool giveTInNumber, bool raw);
        string ToString(bool styleGED, bool giveFInNumber, bool giveTInNumber, bool raw, bool bigEndian);

        string ToString8Digits();
        string ToString8Digits(bool giveFInNumber, bool raw);
        byte[] ToBytes();
    }
}
