/*
 * Fills the game-over window and handles its buttons: restarting, leaving through Home or Idle,
 * and three purchases through IAPController. SetWindow must run after Start, because it reads the
 * SavingScript fetched there.
 */
using UnityEngine;
using TMPro;

public class Level_UI_Window_GameOver : MonoBehaviour
{
    SavingScript savingScript;
    LoadingScreenControlller loadingScreenControlller;

    [SerializeField] GameObject noAdsButton;
    [SerializeField] GameObject carrotsDoublerButton;
    [SerializeField] GameObject otheriAPButton;

    [SerializeField] TextMeshProUGUI text_carrotsDoublerPrice;
    [SerializeField] TextMeshProUGUI text_otheriAPPrice;

    [SerializeField] private void Start()
    {
        savingScript = SavingScript.instance;
        loadingScreenControlller = FindObjectOfType<LoadingScreenControlller>();
    }

    public void SetWindow()
    {
        // Once the doubler is owned (flag 1), its button gives way to the other purchase. Each
        // button's price uses the same flag and product index as its buy call below.
        if (savingScript.carrotDoubler_iap == 1)
        {
            carrotsDoublerButton.SetActive(false);
            otheriAPButton.SetActive(true);
            text_otheriAPPrice.text = IAPController.Instance.LocalizedPrice(true, 0);
        }
        else
        {
            carrotsDoublerButton.SetActive(true);
            otheriAPButton.SetActive(false);
            text_carrotsDoublerPrice.text = "2x<sprite=2> \n" + IAPController.Instance.LocalizedPrice(false, 1);
        }

        if (savingScript.removedADS == 1)
            noAdsButton.SetActive(false);
        else
            noAdsButton.SetActive(true);
    }

    public void Restart()
    {
        savingScript.SaveAllData();
        Debug.Log("GameAnalytics.Restart");
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "RESTART_LEVEL_" + Level_Manager.Instance.levelNumber.ToString());

        ADSController.Instance.ShowInterStitial();
        // The loading argument is the target level plus 3, so targetLvl 5 gives 8.
        loadingScreenControlller.StartLoading(savingScript.targetLvl + 3, true);
    }

    public void Home()
    {
        // Both exits save first and show an interstitial before loading. Home clears
        // openMapFromIdle and loads 2; Idle clears openMenuFromAnim and loads 1.
        savingScript.SaveAllData();

        ADSController.Instance.ShowInterStitial();
        savingScript.openMapFromIdle = false;
        loadingScreenControlller.StartLoading(2, true);
    }

    public void Idle()
    {
        savingScript.SaveAllData();
        savingScript.openMenuFromAnim = false;

        ADSController.Instance.ShowInterStitial();
        loadingScreenControlller.StartLoading(1, true);
    }

    public void CarrotsDoubler()
    {
        IAPController.Instance.BuySomeNonConsumableProduct(1);
    }

    public void OtherIAP()
    {
        IAPController.Instance.BuySomeConsumableProduct(0);
    }

    public void NoADS()
    {
        IAPController.Instance.BuySomeNonConsumableProduct(0);
    }
}
