/*
 * Marks where a named bookmark ends; Identifier holds its name.
 */
namespace Dravitia.TextConverter.Rtf
{
    public class RtfBookmarkEndSegment : RtfSegment
    {
        public string Identifier { get; set; }
    }
}
