// Stand-in for TouchTracking (not served here): FindWiz imports the namespace and names only TouchPoint.
namespace TouchTracking
{
    public class TouchPoint { }
}
