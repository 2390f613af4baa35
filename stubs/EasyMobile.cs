// Stand-in for EasyMobile's ads: prints which ad it would show.
namespace EasyMobile
{
    public enum BannerAdPosition { Bottom }

    /// <summary>
    /// Only prints; no ad is shown.
    /// </summary>
    public static class AdManager
    {
        public static void ShowBannerAd(BannerAdPosition position) => System.Console.WriteLine("ad: banner " + position);
        public static void ShowInterstitialAd() => System.Console.WriteLine("ad: interstitial");
        public static void ShowRewardedAd() => System.Console.WriteLine("ad: rewarded");
    }
}
