using Ads;
using UnityEngine;

/// <summary>
/// Shows the ads through the picked provider and hands a watched rewarded ad's reward to the
/// script of its placement. It lives on the boot scene's managers object.
/// </summary>
public class ADSController : MonoBehaviour
{
    #region Instance
    static ADSController instance = null;

    public static ADSController Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion

    private AdNetwork provider = AdNetwork.AdMob;

    void Awake()
    {
        instance = this;
    }

    public void SetManuallyAdmobActive()
    {
        provider = AdNetwork.AdMob;
        Debug.Log("ADS: AdMob active");
    }

    public void SetManuallyUnityADSActive()
    {
        provider = AdNetwork.UnityAds;
        Debug.Log("ADS: Unity Ads active");
    }

    public bool IsAnyRewardedLoaded()
    {
        return AdNetwork.AdMob.IsRewardedLoaded() || AdNetwork.UnityAds.IsRewardedLoaded();
    }

    /// <summary>
    /// Shows nothing once the player has bought the ad removal.
    /// </summary>
    public void ShowInterStitial()
    {
        if (SavingScript.instance.removedADS != 1)
        {
            provider.ShowInterstitial();
        }
    }

    public void ShowRewardedVideo(string placement)
    {
        provider.ShowRewarded(watched =>
        {
            // A skipped ad gives nothing.
            if (watched)
            {
                GiveReward(placement);
            }
        });
    }

    private void GiveReward(string placement)
    {
        switch (placement)
        {
            case "rewarded_unlock_lvl":
                Menu_WindowUnlockLvl.Instance.WatchADReward();
                break;
            case "rewarded_revive":
                Level_UI_Window_Revive.Instance.ReviveByAD();
                break;
            case "rewarded_double_carrots":
                SavingScript.instance.carrots += Level_HUD.Instance.carrots;
                Level_UI_Window_Victory.Instance.UpdateWindowX2Carrots();
                break;
            case "rewarded_food":
                FindObjectOfType<Idle_UIFoodPanel>().Refill();
                break;
        }
    }
}
