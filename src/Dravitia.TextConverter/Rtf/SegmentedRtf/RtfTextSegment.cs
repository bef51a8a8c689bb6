/*
 * A run of converted plain text between bookmark markers.
 */
namespace Dravitia.TextConverter.Rtf
{
    public class RtfTextSegment : RtfSegment
    {
        public string Text { get; set; }
    }
}
