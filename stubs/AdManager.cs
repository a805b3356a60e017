// Stand-in for the ad service, not the real one: no ad is fetched or shown; each call logs that
// the ad was shown, and the house-ad links are placeholders.
using UnityEngine;

public class AdManager
{
    public enum BANNER_POS
    {
        BOTTOM
    }

    public enum FILE_INDEX
    {
        RECOMMEND_APP_ERASER_PARTY,
        RECOMMEND_APP_DROP_ERASER,
        RECOMMEND_APP_KYOUNARI,
        RECOMMEND_APP_SAKKA,
        RECOMMEND_APP_BOURYOKU,
        RECOMMEND_APP_SYOGI,
        RECOMMEND_NEW_WORLD_SPIN,
        RECOMMEND_APP_BASKETBALL_ON_DESK,
        RECOMMEND_APP_DROP_ERASER_BATTLE
    }

    public static readonly AdManager Instance = new AdManager();

    // One distinct store link a FILE_INDEX.
    public static readonly string[] IM_NATIVE_HOUSE_AD_URL = HouseAdUrls();

    private static string[] HouseAdUrls()
    {
        string[] urls = new string[System.Enum.GetValues(typeof(FILE_INDEX)).Length];
        for (int i = 0; i < urls.Length; i++)
        {
            urls[i] = "http://apps.example/house_ad/" + (FILE_INDEX)i;
        }
        return urls;
    }

    public void ShowFullScreen()
    {
        Debug.Log("Ad: full screen shown");
    }

    public void ShowBanner(BANNER_POS _pos)
    {
        Debug.Log("Ad: banner shown at " + _pos);
    }

    // No ad quit dialog, so the title opens its own.
    public bool ShowAppQuitDialog()
    {
        return false;
    }
}
