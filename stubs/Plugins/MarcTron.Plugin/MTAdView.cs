// Stand-in for MarcTron.Plugin (MtAdmob, not served here): the ad banner view, which shows no ads.
namespace MarcTron.Plugin.Controls
{
    public class MTAdView : Xamarin.Forms.View
    {
        public string AdsId { get; set; }
    }
}

namespace Plugin.MtAdmob
{
    // FindWiz imports this namespace and names nothing in it.
    public static class CrossMTAdmob { }
}
