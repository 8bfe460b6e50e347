/*
 * Version suffix kinds; ReleaseCandidate, at zero, is the default value.
 */
namespace Lanbevel.Communication.Common.Defines
{
    public enum SISVersionInfoSuffixType
    {
        ReleaseCandidate = 0,
        Release = 1,
        Modified = 2
    }
}
