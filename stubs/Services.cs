// Stand-ins for the analytics and ad services, which are not rebuilt here: each call prints what it
// asks for. The ad service grants no reward and never sets "Purchasing": the game stays unpaid.
using System;

public class GoogleAnalytics
{
    public static GoogleAnalytics instance = new GoogleAnalytics();

    public void LogScreen(string title)
    {
        Console.WriteLine("analytics " + title);
    }
}

public class AdsHandler
{
    public static AdsHandler Instance = new AdsHandler();

    public void LoadAd()
    {
        Console.WriteLine("ad load");
    }

    public void ShowRewardedAd()
    {
        Console.WriteLine("ad rewarded");
    }
}
