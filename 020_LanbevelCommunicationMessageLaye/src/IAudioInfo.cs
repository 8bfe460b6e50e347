/*
 * Audio level data in which Level and ActConvInfo are write-only, the other values read-only, and
 * instances cloneable.
 */
using System;

namespace Lanbevel.Communication.MessageLayer
{
    public interface IAudioInfo : ICloneable
    {
        byte Level { set; }
        byte CurrentLevel { get; }
        byte MicLevel { get; }
        byte ActConvInfo { set; }
        byte ActConvLevel { get; }
    }
}
