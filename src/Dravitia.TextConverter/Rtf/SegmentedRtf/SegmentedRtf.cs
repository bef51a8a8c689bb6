/*
 * Ordered list of text and bookmark segments, kept in document order.
 */
using System.Collections.Generic;

namespace Dravitia.TextConverter.Rtf
{
    public class SegmentedRtf
    {
        public List<RtfSegment> Segments { get; } = new List<RtfSegment>();
    }
}
