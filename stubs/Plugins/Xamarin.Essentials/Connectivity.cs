// Stand-in for Xamarin.Essentials (not served here): Connectivity reports the network this machine has.
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Xamarin.Essentials also has Unknown and ConstrainedInternet, so its numeric values differ
    /// from these.
    /// </summary>
    public enum NetworkAccess { None, Local, Internet }

    public static class Connectivity
    {
        // An interface that is up and has a gateway leads out; one without leads only to the local network.
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var up = NetworkInterface.GetAllNetworkInterfaces().Where(n =>
                    n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback).ToList();
                if (up.Any(n => n.GetIPProperties().GatewayAddresses.Count > 0)) return NetworkAccess.Internet;
                return up.Count > 0 ? NetworkAccess.Local : NetworkAccess.None;
            }
        }
    }
}
