/*
 * Declares option enums for text input: validation modes, such as character sets, masks, regular
 * expressions or hex, overwrite versus insert entry, and preset regular expression kinds. They
 * hold no behavior themselves.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Registrator;
using DevExpress.Utils;

namespace IPStationConfig.IPStation.Controls
{
    public enum ValidationModes
    {
        None,
        ValidCharacters,
        InvalidCharacters,
        Letters,
        Numbers,
        MaskEdit,
        RegularExpression,
        HexNumbers
    }

    public enum InputMode
    {
        Overwrite,
        Insert
    }

    public enum RegularExpressionModes
    {
        Custom,
        Email,
        Url,
        IP,
        Dates,
        Zip
    }

}
