/*
 * Defines three enums of CCT intercom codes: the kinds of line, a device type for every possible
 * byte value, and tag byte values. DeviceType gets its numbers from member order, while LineType
 * and TagType set each number explicitly.
 */
using System;
using Lanbevel.Utils;

namespace Lanbevel.Common.Cct
{
    /// <summary>
    /// Type of a intercom line
    /// </summary>
    public enum LineType
    {
        /// <summary>
        /// The numbers are written out as 0 to 9. Unknown = 0 is the value of any LineType field
        /// that was never assigned.
        /// </summary>
        Unknown = 0,	//Unknown line
        Data = 1,		//Data line
        Text = 2,		//Text line
        Vers = 3,		//Version line (including GE-R)
        Modem = 4,		//Modem lin
        Init = 5,		//Initialisation hardware line
        Info = 6,		//Information line
        Virt = 7,		//Virtual line
        SisMas = 8,     //SIS master
        SisTru = 9      //SIS trunk
    };

    /// <summary>
    /// Table of CCT device types (department 127)
    /// </summary>
    public enum DeviceType : byte
    {
        /// <summary>
        /// No member has an explicit number, so each takes its position: the first is 0 and each
        /// next one is one higher. Each ST_0xNN placeholder therefore equals the number in its
        /// name, and a trailing comment such as //0x10 stays true only while all 256 slots keep
        /// their order. Example: EE401 is the 17th member, so its value is 16 = 0x10. Inserting or
        /// removing one member shifts every later code.
        /// </summary>
        AnalogStandard, //0x00
        Stento_Slave,   //0x01
        ST_0x02,
        ST_0x03,
        EE400,
        ST_0x05,
        ST_0x06,
        ST_0x07,
        ST_0x08,
        ST_0x09,
        ST_0x0A,
        ST_0x0B,
        ST_0x0C,
        ST_0x0D,
        ST_0x0E,
        ST_0x0F,

        EE401,  //0x10
        ST_0x11,
        EE411,  //0x12
        ST_0x13,
        ST_0x14,
        ST_0x15,
        ST_0x16,
        ST_0x17,
        ST_0x18,
        ST_0x19,
        ST_0x1A,
        ST_0x1B,
        ST_0x1C,
        ST_0x1D,
        ST_0x1E,
        ST_0x1F,

        ST_0x20,
        ST_0x21,
        /// <summary>
        /// EE211 and EE311 have no value comment; by position they are 0x22 and 0x23.
        /// </summary>
        EE211,
        EE311,
        ET311_312,  //0x24
        EE342,      //0x25
        ST_0x26,
        ST_0x27,
        ST_0x28,
        ST_0x29,
        ST_0x2A,
        ST_0x2B,
        ST_0x2C,
        ST_0x2D,
        ST_0x2E,
        /// <summary>
        /// Last member of the 0x20 row, so its value is 0x2F.
        /// </summary>
        EE311xx,

        ST_0x30,
        ST_0x31,
        ET708,  //0x32
        ST_0x33,
        ST_0x34,
        ST_0x35,
        ST_0x36,
        ST_0x37,
        ET808,  //0x38
        ET861,  //0x39
        ET862,  //0x3A
        ST_0x3B,
        ST_0x3C,
        ST_0x3D,
        ST_0x3E,
        /// <summary>
        /// Last member of the 0x30 row, so its value is 0x3F.
        /// </summary>
        ET808xx,

        SimplexMake,    //0x40
        SimplexBreak,   //0x41
        ST_0x42,
        ST_0x43,
        ST_0x44,
        ST_0x45,
        ST_0x46,
        ST_0x47,
        ST_0x48,
        ST_0x49,
        ST_0x4A,
        ST_0x4B,
        ST_0x4C,
        ST_0x4D,
        ST_0x4E,
        ST_0x4F,

        ET706,  //0x50
        ST_0x51,
        ST_0x52,
        ST_0x53,
        ST_0x54,
        ST_0x55,
        ST_0x56,
        ST_0x57,
        ST_0x58,
        ST_0x59,
        ST_0x5A,
        ST_0x5B,
        ST_0x5C,
        ST_0x5D,
        ST_0x5E,
        ST_0x5F,
        
        ST_0x60,
        ST_0x61,
        ST_0x62,
        ST_0x63,
        ST_0x64,
        ST_0x65,
        ST_0x66,
        ST_0x67,
        ST_0x68,
        ST_0x69,
        ST_0x6A,
        ST_0x6B,
        ST_0x6C,
        ST_0x6D,
        ST_0x6E,
        ST_0x6F,

        DigitalStandard,    //0x70
        ST_0x71,
        EE711,  //0x72
        EE811,  //0x73
        ST_0x74,
        ST_0x75,
        ST_0x76,
        ST_0x77,
        ST_0x78,
        ST_0x79,
        ST_0x7A,
        ST_0x7B,
        ST_0x7C,
        ST_0x7D,
        ST_0x7E,
        /// <summary>
        /// Last member of the 0x70 row, so its value is 0x7F.
        /// </summary>
        EE811xx,

        EE880,  //0x80
        /// <summary>
        /// By position ET808CP is 0x81 and SISDongle is 0x82; further down, EE380 is 0x88 and
        /// EE8000 is 0x89.
        /// </summary>
        ET808CP,
        SISDongle,
        ST_0x83,
        ST_0x84,
        ST_0x85,
        ST_0x86,
        ST_0x87,
        EE380,
        EE8000,
        ST_0x8A,
        ST_0x8B,
        ST_0x8C,
        ST_0x8D,
        ST_0x8E,
        ST_0x8F,

        ET908,  //0x90
        /// <summary>
        /// By position ET901 is 0x91, EF963 is 0x93 and ET962A is 0x94.
        /// </summary>
        ET901,
        ST_0x92,
        EF963,
        ET962A,
        ST_0x95,
        ST_0x96,
        ST_0x97, //0x97
        EF030_CELL, //CELL Type 0x98
        ST_0x99,
        ST_0x9A,
        ST_0x9B,
        ST_0x9C,
        ST_0x9D,
        ST_0x9E,
        ST_0x9F,

        ST_0xA0,
        ST_0xA1,
        ET8E8A, //0xA2
        ST_0xA3,
        ST_0xA4,
        ST_0xA5,
        ST_0xA6,
        ST_0xA7,
        ST_0xA8,
        ST_0xA9,
        ST_0xAA,
        ST_0xAB,
        ST_0xAC,
        ST_0xAD,
        ST_0xAE,
        ST_0xAF,

        ST_0xB0,
        ST_0xB1,
        ST_0xB2,
        ST_0xB3,
        ST_0xB4,
        ST_0xB5,
        ST_0xB6,
        ST_0xB7,
        ST_0xB8,
        ST_0xB9,
        ST_0xBA,
        ST_0xBB,
        ST_0xBC,
        ST_0xBD,
        ST_0xBE,
        ST_0xBF,

        ST_0xC0,
        ST_0xC1,
        ST_0xC2,
        ST_0xC3,
        ST_0xC4,
        ST_0xC5,
        ST_0xC6,
        ST_0xC7,
        ST_0xC8,
        ST_0xC9,
        ST_0xCA,
        ST_0xCB,
        ST_0xCC,
        ST_0xCD,
        ST_0xCE,
        ST_0xCF,

        ST_0xD0,
        ST_0xD1,
        ST_0xD2,
        ST_0xD3,
        ST_0xD4,
        ST_0xD5,
        ST_0xD6,
        ST_0xD7,
        ST_0xD8,
        ST_0xD9,
        ST_0xDA,
        ST_0xDB,
        ST_0xDC,
        ST_0xDD,
        ST_0xDE,
        ST_0xDF,

        Tieline,//0xE0 = 224
        /// <summary>
        /// By position S0Station, Tel, DSP_Tel and DSP_Audio follow Tieline as 0xE1 to 0xE4.
        /// </summary>
        S0Station,
        Tel,
        DSP_Tel,
        DSP_Audio,
        ST_0xE5,
        ST_0xE6,
        ST_0xE7,
        ST_0xE8,
        ST_0xE9,
        ST_0xEA,
        ST_0xEB,
        ST_0xEC,
        ST_0xED,
        ST_0xEE,
        ST_0xEF,

        ST_0xF0,
        ST_0xF1,
        /// <summary>
        /// By position EE711Alt is 0xF2.
        /// </summary>
        EE711Alt,
        ST_0xF3,    //0xF3 = 243 Cell
        ST_0xF4,
        ST_0xF5,
        ST_0xF6,
        ST_0xF7,
        ST_0xF8,
        ST_0xF9,
        ST_0xFA,
        ST_0xFB,
        ST_0xFC,
        ST_0xFD,
        ST_0xFE,
        /// <summary>
        /// ST_0xFF is 255, the largest value a byte can hold. Any further member would not compile,
        /// and casting any byte to DeviceType gives a named member.
        /// </summary>
        ST_0xFF
    };

    /// <summary>
    /// The characters in the comments are the ASCII characters of each value. A byte outside this
    /// list casts to a TagType with no name. Unknown = 0 is the default value.
    /// </summary>
    public enum TagType : byte
    { 
        Station         = 0x60, //'`'
        WanInterface    = 0x65, //'e'
        Output          = 0x55, //'U'
        Input           = 0x56, //'V'
        IaxStation      = 0x69, //'i'
        Comment         = 0x4F, //'O'
        CallNumberDiscrimination    = 0x44, //'D'
        /// <summary>
        /// 0x0E is a control character with no printable form. It is the same number as
        /// Cards.CPUCard.
        /// </summary>
        CpuCard                     = 0x0E, //' = 14
        ExtraParameters             = 0x4C, //'L'
        Unknown = 0x00
    };
}
