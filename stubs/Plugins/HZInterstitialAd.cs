// Stand-in for the ad service's interstitial API (not the vendor's code): no ad is fetched or
// shown. fetch makes a tag ready; show records an ad shown for a ready tag.
using System.Collections.Generic;

namespace Heyzap
{
    public static class HZInterstitialAd
    {
        public static readonly HashSet<string> Ready = new HashSet<string>();
        public static readonly List<string> Shown = new List<string>();

        public static void fetch(string tag) { Ready.Add(tag); }

        public static void show(string tag)
        {
            if (Ready.Remove(tag)) Shown.Add(tag);
        }
    }
}
