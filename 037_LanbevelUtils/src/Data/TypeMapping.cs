/*
 * Translates between COM variant type codes from VarEnum and CLR types, in both directions.
 * GetSysType matches a code, plain or OR'd with the VT_ARRAY flag, in a switch. GetUnmanagedType
 * looks a type up in a dictionary built on each call. The two are not exact inverses: several
 * codes share one type, and the object mappings differ between scalar and array forms.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lanbevel.Utils.Data
{
    public class TypeMapping
    {
        /// <summary>
        /// The parameter is a short, so each case casts VarEnum to short. Unlisted codes, including
        /// VT_VARIANT on its own, return null rather than throwing.
        /// </summary>
        public static Type GetSysType(short unmanagedType)
        {
            switch (unmanagedType)
            {
                case (short) VarEnum.VT_I1:
                    return typeof (SByte);
                case (short) VarEnum.VT_UI1:
                    return typeof (Byte);
                case (short) VarEnum.VT_I2:
                    return typeof (Int16);
                case (short) VarEnum.VT_UI2:
                    return typeof (UInt16);
                case (short) VarEnum.VT_I4:
                    return typeof (Int32);
                // VT_INT and VT_I4 both map to Int32, as VT_UINT and VT_UI4 both map to UInt32.
                // GetUnmanagedType returns only the VT_I4 and VT_UI4 forms, so a round trip from
                // VT_INT comes back as VT_I4.
                case (short) VarEnum.VT_INT:
                    return typeof (Int32);
                case (short) VarEnum.VT_UI4:
                    return typeof (UInt32);
                case (short) VarEnum.VT_UINT:
                    return typeof (UInt32);
                case (short) VarEnum.VT_I8:
                    return typeof (Int64);
                case (short) VarEnum.VT_UI8:
                    return typeof (UInt64);
                case (short) VarEnum.VT_R4:
                    return typeof (Single);
                case (short) VarEnum.VT_R8:
                    return typeof (Double);
                // Decimal is reached from the currency code VT_CY, and GetUnmanagedType maps
                // decimal back to that code.
                case (short) VarEnum.VT_CY:
                    return typeof (Decimal);
                case (short) VarEnum.VT_BOOL:
                    return typeof (Boolean);
                case (short) VarEnum.VT_DATE:
                    return typeof (DateTime);
                case (short) VarEnum.VT_BSTR:
                    return typeof (String);
                // A plain Object comes from VT_EMPTY.
                case (short) VarEnum.VT_EMPTY:
                    return typeof (Object);

                // Array codes are the element code OR'd with VT_ARRAY; for example, VT_I4|VT_ARRAY
                // yields Int32[]. The OR of two constants is itself constant, so it is allowed as
                // a case label.
                case (short) VarEnum.VT_I1|(short) VarEnum.VT_ARRAY:
                    return typeof (SByte[]);
                case (short) VarEnum.VT_UI1|(short) VarEnum.VT_ARRAY:
                    return typeof (Byte[]);
                case (short) VarEnum.VT_I2|(short) VarEnum.VT_ARRAY:
                    return typeof (Int16[]);
                case (short) VarEnum.VT_UI2|(short) VarEnum.VT_ARRAY:
                    return typeof (UInt16[]);
                case (short) VarEnum.VT_I4|(short) VarEnum.VT_ARRAY:
                    return typeof (Int32[]);
                case (short) VarEnum.VT_INT|(short) VarEnum.VT_ARRAY:
                    return typeof (Int32[]);
                case (short) VarEnum.VT_UI4|(short) VarEnum.VT_ARRAY:
                    return typeof (UInt32[]);
                case (short) VarEnum.VT_UINT|(short) VarEnum.VT_ARRAY:
                    return typeof (UInt32[]);
                case (short) VarEnum.VT_I8|(short) VarEnum.VT_ARRAY:
                    return typeof (Int64[]);
                case (short) VarEnum.VT_UI8|(short) VarEnum.VT_ARRAY:
                    return typeof (UInt64[]);
                case (short) VarEnum.VT_R4|(short) VarEnum.VT_ARRAY:
                    return typeof (Single[]);
                case (short) VarEnum.VT_R8|(short) VarEnum.VT_ARRAY:
                    return typeof (Double[]);
                case (short) VarEnum.VT_CY|(short) VarEnum.VT_ARRAY:
                    return typeof (Decimal[]);
                case (short) VarEnum.VT_BOOL|(short) VarEnum.VT_ARRAY:
                    return typeof (Boolean[]);
                case (short) VarEnum.VT_DATE|(short) VarEnum.VT_ARRAY:
                    return typeof (DateTime[]);
                case (short) VarEnum.VT_BSTR|(short) VarEnum.VT_ARRAY:
                    return typeof (String[]);
                // Object[] comes from VT_VARIANT|VT_ARRAY, not from VT_EMPTY|VT_ARRAY, so it does
                // not mirror the scalar Object case.
                case (short) VarEnum.VT_VARIANT|(short) VarEnum.VT_ARRAY:
                    return typeof (Object[]);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a type with no entry, such as
        /// Guid or a nullable int, whereas GetSysType returns null for an unknown code. Lookup is
        /// by exact Type, so a two-dimensional array such as int[,] does not match int[].
        /// </summary>
        public static VarEnum GetUnmanagedType(Type type)
        {
            return new Dictionary<Type, VarEnum>
                          {
                              {typeof (sbyte), VarEnum.VT_I1},
                              {typeof (byte), VarEnum.VT_UI1},
                              {typeof (short), VarEnum.VT_I2},
                              {typeof (ushort), VarEnum.VT_UI2},
                              {typeof (int), VarEnum.VT_I4},
                              {typeof (uint), VarEnum.VT_UI4},
                              {typeof (long), VarEnum.VT_I8},
                              {typeof (ulong), VarEnum.VT_UI8},
                              {typeof (float), VarEnum.VT_R4},
                              {typeof (double), VarEnum.VT_R8},
                              {typeof (decimal), VarEnum.VT_CY},
                              {typeof (bool), VarEnum.VT_BOOL},
                              {typeof (DateTime), VarEnum.VT_DATE},
                              {typeof (string), VarEnum.VT_BSTR},
                              {typeof (object), VarEnum.VT_EMPTY},
                              {typeof (sbyte[]), VarEnum.VT_I1|VarEnum.VT_ARRAY},
                              {typeof (byte[]), VarEnum.VT_UI1|VarEnum.VT_ARRAY},
                              {typeof (short[]), VarEnum.VT_I2|VarEnum.VT_ARRAY},
                              {typeof (ushort[]), VarEnum.VT_UI2|VarEnum.VT_ARRAY},
                              {typeof (int[]), VarEnum.VT_I4|VarEnum.VT_ARRAY},
                              {typeof (uint[]), VarEnum.VT_UI4|VarEnum.VT_ARRAY},
                              {typeof (long[]), VarEnum.VT_I8|VarEnum.VT_ARRAY},
                              {typeof (ulong[]), VarEnum.VT_UI8|VarEnum.VT_ARRAY},
                              {typeof (float[]), VarEnum.VT_R4|VarEnum.VT_ARRAY},
                              {typeof (double[]), VarEnum.VT_R8|VarEnum.VT_ARRAY},
                              {typeof (decimal[]), VarEnum.VT_CY|VarEnum.VT_ARRAY},
                              {typeof (bool[]), VarEnum.VT_BOOL|VarEnum.VT_ARRAY},
                              {typeof (DateTime[]), VarEnum.VT_DATE|VarEnum.VT_ARRAY},
                              {typeof (string[]), VarEnum.VT_BSTR|VarEnum.VT_ARRAY},
                              {typeof (object[]), VarEnum.VT_VARIANT|VarEnum.VT_ARRAY}
                          }[type];
        }
    }
}
