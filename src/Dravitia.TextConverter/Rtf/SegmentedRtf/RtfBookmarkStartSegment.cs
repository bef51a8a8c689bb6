/*
 * Marks where a named bookmark starts; Identifier holds its name.
 */
namespace Dravitia.TextConverter.Rtf
{
    public class RtfBookmarkStartSegment : RtfSegment
    {
        public string Identifier { get; set; }
    }
}
