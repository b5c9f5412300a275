// Stand-ins for the ads and game-services wrapper AFBase (no ad or sign-in service is rebuilt:
// each call writes a line saying what it was asked) and for GoogleAnalyticsV4, which writes
// each event it is given.
using System;

namespace AFBase
{
    public class Ads
    {
        public static Ads instance = new Ads();

        public void showInterstitial()
        {
            Console.WriteLine("ads: interstitial");
        }

        public bool isRewardedVideoAvailable()
        {
            return true;
        }

        /// <summary>The video counts as watched to the end.</summary>
        public void showRewardedVideo(Action<bool> finished)
        {
            Console.WriteLine("ads: rewarded video");
            finished(true);
        }
    }

    public class GameServices
    {
        public static GameServices instance = new GameServices();

        public void ReportProgress(int achievement, float progress)
        {
            Console.WriteLine("achievement: " + achievement + " " + progress);
        }
    }
}

public class GoogleAnalyticsV4
{
    public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogEvent(string category, string action, string label, long value)
    {
        Console.WriteLine("analytics: " + category + "/" + action + "/" + label + "/" + value);
    }
}
