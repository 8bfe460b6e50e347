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
        Digits8,

        // Names the message layer uses for the same widths.
        None = Empty,
        Zero = Empty,
        Automatic = Empty,
        Four = Digits4,
        FourDigits = Digits4,
        Two = Digits6,
        Three = Digits8,
        Eight = Digits8,
        TenDigits = Digits8,
        CN12digits
    }
}
