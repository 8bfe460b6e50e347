namespace Lanbevel.Common.DataTypes
{
    /// <summary>
    /// Empty is value 0, so a default-initialised field reads as no digits.
    /// </summary>
    public enum CallNrDigits 
    { 
        Empty, 
        Digits4, 
        Digits6, 
        Digits8
    }
}
