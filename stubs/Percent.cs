// Stand-in for the maker's Percent SDK (cross-promotion ads and event tracking): logs its calls; interstitials
// are showable.
using UnityEngine;

namespace Percent
{
    public static class CrossPromotion
    {
        public static void showAds() => Debug.Log("Percent: cross-promotion ads shown");
        public static bool isInterstitialShowable() => true;
    }
}

namespace Percent.Event
{
    public class PercentTracker : MonoBehaviour
    {
        public void triggerSeeAdsInterstitial() => Debug.Log("Percent: tracked interstitial seen");
    }
}
