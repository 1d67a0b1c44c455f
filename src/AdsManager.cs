using EasyMobile;
using UnityEngine;

/// <summary>
/// Ads for non-premium players: a banner, an interstitial when MenusManager asks for one, and
/// rewarded videos that give a power-up or unlock an Ad picture.
/// </summary>
public class AdsManager : MonoBehaviour
{
    private void Awake()
    {
        Global.adsManager = this;
    }

    private void OnEnable()
    {
        Advertising.RewardedAdCompleted += RewardedVideoWatched;
    }

    private void OnDisable()
    {
        Advertising.RewardedAdCompleted -= RewardedVideoWatched;
    }

    private void Start()
    {
        if (!Global.isPremium)
        {
            Advertising.ShowBannerAd();
            Global.menusManager.PrepareUIToBannerAd();
        }
    }

    public void ShowVideo()
    {
        Advertising.ShowRewardedAd();
    }

    public void ShowInterstitial()
    {
        Advertising.ShowInterstitialAd();
    }

    public void DestroyAllAds()
    {
        Advertising.RemoveAds();
    }

    /// <summary>
    /// A power-up video gives one more bomb (type 0) or cube paint (type 1); any other video unlocks
    /// the selected picture.
    /// </summary>
    void RewardedVideoWatched()
    {
        if (Global.isVideoPowerUp)
        {
            if (Global.typeOfRewardPowerUp == 0)
            {
                Global.moveMouse.AddBomb();
            }
            else
            {
                Global.moveMouse.AddCubePaint();
            }
            Global.menusManager.HideScreen("Screen_Video");
        }
        else
        {
            Global.galleryOptions.VideoRewardIsViewed();
        }
    }
}
