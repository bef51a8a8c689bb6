/*
 * Common base type for every entry stored in a SegmentedRtf.
 */
namespace Dravitia.TextConverter.Rtf
{
    public abstract class RtfSegment
    {

    }
}
