// Stand-in for the interstitial-ad bridge (not the ad SDK): it prints the request and shows no ad.
// See README.md.
using System;

public class ClickObject
{
    public static void OnIntersClick(string level)
    {
        Console.WriteLine("[ads] interstitial asked for at level " + level + "; no ad is shown");
    }
}
