/*
 * Runs the idle scene's top HUD as a singleton reached through Idle_UI.Instance. Awake builds
 * three pools of inactive popup objects under panel_uiTop. InstantiateFoodPopup,
 * InstantiateCoinsPopup and InstantiateCarrotsPopup start coroutines that give those popups a
 * target and a per-popup amount, then switch one on every 0.1 seconds at the pointer position.
 * Start loads saved data, fills the coin, carrot and chick counters, and polls for a rewarded ad
 * before enabling the food-for-ad button. The counters refresh again whenever Store raises
 * exitStoreEvent, and the play buttons save all data before the loading screen takes over.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class Idle_UI : MonoBehaviour
{
    private SavingScript savingScript = null;
    private LoadingScreenControlller loadingScreenController = null;
    private CameraMovementMenu cameraMovementMenu = null;
    private ADSController adsController = null;

    [SerializeField] private TextMeshProUGUI text_coins = null;
    [SerializeField] private TextMeshProUGUI text_chicks = null;
    [SerializeField] private TextMeshProUGUI text_carrots = null;
    /// <summary>
    /// Padded chick and chick-limit strings that UpdateTexts builds and joins into text_chicks.
    /// </summary>
    string chicks;
    string chicksMax;

    public GameObject panel_uiTop = null;
    public GameObject panel_newBuilding = null;
    public GameObject panel_Idle = null;
    public GameObject prefab_food_popup = null;
    public GameObject prefab_coin_popup = null;
    public GameObject prefab_carrot_popup = null;
    public GameObject popupTarget_buyFood = null;
    public GameObject popupTarget_claimDiamonds = null;
    public GameObject panel_smallMessage_idleTutorial = null;
    public GameObject hand_buyBuilding = null;

    public Idle_PanelNewBuilding idle_PanelNewBuilding = null;

    private CanvasGroup cg_panelIdle;

    public int foodPrice;
    public int foodAmount_coins;
    public int foodAmount_ad;

    List<GameObject> food_popups;
    List<GameObject> coin_popups;
    List<GameObject> carrots_popups;

    [SerializeField] private Button button_buyfoodAD = null;

    /// <summary>
    /// Not assigned in this class; while it is true, Escape in Update closes the store.
    /// </summary>
    public bool storeWindowShowed;

    /// <summary>
    /// Set in Awake, so scripts that read Instance in their own Start, such as
    /// Idle_UI_FoodCollectSlot, find it filled.
    /// </summary>
    private static Idle_UI instance = null;
    public static Idle_UI Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;

        // Unity runs every Awake before any Start, so the pools exist before another script's
        // Start can ask for a popup.
        PopulateLists();

        cg_panelIdle = panel_Idle.GetComponent<CanvasGroup>();
    }

    private void Start()
    {
        if (idle_PanelNewBuilding == null)
        {
            idle_PanelNewBuilding = panel_newBuilding.GetComponent<Idle_PanelNewBuilding>();
        }

        adsController = ADSController.Instance;
        savingScript = SavingScript.instance;
        cameraMovementMenu = CameraMovementMenu.Instance;
        // LoadAllData runs before UpdateTexts and the completedLvls checks, so both read whatever
        // it fills in rather than defaults.
        savingScript.LoadAllData();
        UpdateTexts();
        StartCoroutine(FoodForADButtonVisibility());

        // The counter only advances once five levels are done. With a loaded count of 0, the first
        // such Start makes it 1 and shows the buy-building hand and camera move below. Later
        // Starts push it past 1 and skip them.
        if (savingScript.completedLvls >= 5)
        {
            savingScript.idlePanelOpenedCount += 1;
        }

        if (savingScript.completedLvls >= 5 && savingScript.idlePanelOpenedCount == 1)
        {
            hand_buyBuilding.SetActive(true);
            cameraMovementMenu.StartMoveToExactPoint(1);
        }
    }

    private void Update()
    {
        // In Unity, Escape also reports the Android back button, so back closes the store, but
        // only while storeWindowShowed is set.
        if(Input.GetKeyDown(KeyCode.Escape) && storeWindowShowed)
        {
            Store.Instance.HideStore();
        }
    }

    //Button
    public void ArrowLeft()
    {
        cameraMovementMenu.StartMoveToPoint(true);
    }

    //Button
    public void ArrowRight()
    {
        cameraMovementMenu.StartMoveToPoint(false);
    }

    private void PopulateLists()
    {
        // Pool sizes are fixed at 20 food, 20 coin and 50 carrot popups; the spawning coroutines
        // stop at the end of a pool.
        food_popups = new List<GameObject>();
        for (int i = 0; i < 20; i++)
        {
            GameObject foodPopup = Instantiate(prefab_food_popup, Vector3.zero, Quaternion.identity);
            food_popups.Add(foodPopup);
            // SetParent keeps the world transform, so the scale picked up from the canvas
            // hierarchy is reset to 1 two lines later.
            foodPopup.transform.SetParent(panel_uiTop.transform);
            // Each popup is inserted at sibling index 3. UI draws later siblings on top, so popups
            // cover the panel's first three children and lie under the ones after them.
            foodPopup.transform.SetSiblingIndex(3);
            foodPopup.transform.localScale = new Vector3(1, 1, 1);
            // Inactive entries count as free; the coroutines pick popups by activeInHierarchy.
            foodPopup.SetActive(false);
        }

        coin_popups = new List<GameObject>();
        for (int i = 0; i < 20; i++)
        {
            GameObject coinPopup = Instantiate(prefab_coin_popup, Vector3.zero, Quaternion.identity);
            coin_popups.Add(coinPopup);
            coinPopup.transform.SetParent(panel_uiTop.transform);
            coinPopup.transform.SetSiblingIndex(3);
            coinPopup.transform.localScale = new Vector3(1, 1, 1);
            coinPopup.SetActive(false);
        }

        carrots_popups = new List<GameObject>();
        for (int i = 0; i < 50; i++)
        {
            GameObject carrotPopup = Instantiate(prefab_carrot_popup, Vector3.zero, Quaternion.identity);
            carrots_popups.Add(carrotPopup);
            carrotPopup.transform.SetParent(panel_uiTop.transform);
            carrotPopup.transform.SetSiblingIndex(3);
            carrotPopup.transform.localScale = new Vector3(1, 1, 1);
            carrotPopup.SetActive(false);
        }
    }

    public delegate void Delegate();
    public static event Delegate exitFoodModeEvent;

    /// <summary>
    /// Returns at once; the popups appear over the following frames, one every 0.1 seconds.
    /// </summary>
    public void InstantiateFoodPopup(GameObject _target, int _amount, Idle_HouseController _houseController, int _amountInOnePopup, bool _world)
    {
        StartCoroutine(InstantiateFoodPopupCoroutine(_target, _amount, _houseController, _amountInOnePopup, _world));
    }

    private IEnumerator InstantiateFoodPopupCoroutine(GameObject _target, int _amount, Idle_HouseController _houseController, int _amountInOnePopup, bool _world)
    {
        WaitForSeconds wait = new WaitForSeconds(0.1f);

        int amount = _amount;
        // The pointer position is read once, so every popup from one call starts at the same point
        // even if the pointer moves during the gaps.
        Vector3 screenPoint = Input.mousePosition;
        screenPoint.z = 10;
        int spawnedPopUps = 0;

        // Walks the pool in index order and uses each free entry once. A popup switched on earlier
        // in this walk is not picked again by it, even after it finishes and goes inactive.
        for (int i = 0; i < food_popups.Count; i++)
        {
            if (!food_popups[i].activeInHierarchy)
            {
                FoodPopup foodPopup = food_popups[i].GetComponent<FoodPopup>();
                foodPopup.worldTarget = _world;
                foodPopup.target = _target;
                foodPopup.idle_HouseController = _houseController;
                foodPopup.amountInOnePopup = _amountInOnePopup;
                food_popups[i].transform.position = screenPoint;
                food_popups[i].SetActive(true);
                spawnedPopUps++;
                yield return wait;

                // amount only counts down on a spawn, so the walk stops after _amount popups or at
                // the end of the pool, whichever comes first.
                amount--;
                if (amount == 0)
                {
                    break;
                }
            }
        }

        // Popups that found no free entry are paid straight into savingScript.food. For example,
        // with _amount 25, 20 free popups and _amountInOnePopup 3, the missing 5 add 15 food.
        if (spawnedPopUps < _amount)
        {
            savingScript.food += (_amount - spawnedPopUps) * _amountInOnePopup;
        }
    }




    public void InstantiateCoinsPopup(GameObject _target, int _amount, int _amountInOnePopup)
    {
        StartCoroutine(InstantiateCoinsPopupCoroutine(_target, _amount, _amountInOnePopup));
    }

    /// <summary>
    /// Same pool walk as the food coroutine, over coin_popups with CoinPopup targets.
    /// </summary>
    private IEnumerator InstantiateCoinsPopupCoroutine(GameObject _target, int _amount, int _amountInOnePopup)
    {
        WaitForSeconds wait = new WaitForSeconds(0.1f);

        int amount = _amount;
        Vector3 screenPoint = Input.mousePosition;
        screenPoint.z = 10;
        int spawnedPopUps = 0;

        for (int i = 0; i < coin_popups.Count; i++)
        {
            if (!coin_popups[i].activeInHierarchy)
            {
                coin_popups[i].GetComponent<CoinPopup>().target = _target;
                coin_popups[i].GetComponent<CoinPopup>().amountInOnePopup = _amountInOnePopup;
                coin_popups[i].transform.position = screenPoint;
                coin_popups[i].SetActive(true);
                spawnedPopUps++;
                yield return wait;

                amount--;
                if (amount == 0)
                {
                    break;
                }
            }
        }
    }

    public void InstantiateCarrotsPopup(GameObject _target, int _amount, int _amountInOnePopup)
    {
        StartCoroutine(InstantiateCarrotsPopupCoroutine(_target, _amount, _amountInOnePopup));
    }

    /// <summary>
    /// Same pool walk over the 50 carrot popups with CarrotPopup targets.
    /// </summary>
    private IEnumerator InstantiateCarrotsPopupCoroutine(GameObject _target, int _amount, int _amountInOnePopup)
    {
        WaitForSeconds wait = new WaitForSeconds(0.1f);

        int amount = _amount;
        Vector3 screenPoint = Input.mousePosition;
        screenPoint.z = 10;
        int spawnedPopUps = 0;

        for (int i = 0; i < carrots_popups.Count; i++)
        {
            if (!carrots_popups[i].activeInHierarchy)
            {
                carrots_popups[i].GetComponent<CarrotPopup>().target = _target;
                carrots_popups[i].GetComponent<CarrotPopup>().amountInOnePopup = _amountInOnePopup;
                carrots_popups[i].transform.position = screenPoint;
                carrots_popups[i].SetActive(true);
                spawnedPopUps++;
                yield return wait;

                amount--;
                if (amount == 0)
                {
                    break;
                }
            }
        }
    }

    //Button
    public void Button_Play()
    {
        // openMapFromIdle is set before SaveAllData runs. The loading screen is found with
        // FindObjectOfType on each press rather than cached.
        savingScript.openMapFromIdle = true;
        savingScript.SaveAllData();
        loadingScreenController = FindObjectOfType<LoadingScreenControlller>();
        loadingScreenController.StartLoading(2, false);
    }

    public void Button_Ikea()
    {
        // Same hand-off as Button_Play, but openMapFromIdle is left unchanged.
        savingScript.SaveAllData();
        loadingScreenController = FindObjectOfType<LoadingScreenControlller>();
        loadingScreenController.StartLoading(55, false);
    }

    /// <summary>
    /// Polls every half second. The button stays disabled until ADSController reports any rewarded
    /// ad loaded, then it is enabled and the loop ends, so availability is not checked again
    /// afterwards.
    /// </summary>
    private IEnumerator FoodForADButtonVisibility()
    {
        WaitForSeconds wait = new WaitForSeconds(0.5f);

        // Start normally fills adsController before starting this coroutine; this lookup covers a
        // null field.
        if (adsController == null)
        {
            adsController = ADSController.Instance;
        }

        while (true)
        {
            if (adsController.IsAnyRewardedLoaded())
            {
                button_buyfoodAD.interactable = true;
                break;
            }
            else
            {
                button_buyfoodAD.interactable = false;
                yield return wait;
            }
        }
    }

    /// <summary>
    /// Pads each value to three digits: coins 5 show "005", 42 show "042", and 1234 stays "1234".
    /// Each counter ends with its TextMeshPro inline sprite tag, chosen by index.
    /// </summary>
    public void UpdateTexts()
    {
        //Coins
        if (SavingScript.instance.coins < 10)
        {
            text_coins.text = "00" + SavingScript.instance.coins.ToString() + " <sprite=0>";
        }
        else if (SavingScript.instance.coins < 100 && SavingScript.instance.coins > 9)
        {
            text_coins.text = "0" + SavingScript.instance.coins.ToString() + " <sprite=0>";
        }
        else
        {
            text_coins.text = SavingScript.instance.coins.ToString() + " <sprite=0>";
        }

        //Carrots
        if (SavingScript.instance.carrots < 10)
        {
            text_carrots.text = "00" + SavingScript.instance.carrots.ToString() + " <sprite=2>";
        }
        else if (SavingScript.instance.carrots < 100 && SavingScript.instance.carrots > 9)
        {
            text_carrots.text = "0" + SavingScript.instance.carrots.ToString() + " <sprite=2>";
        }
        else
        {
            text_carrots.text = SavingScript.instance.carrots.ToString() + " <sprite=2>";
        }

        //Chicks/ChicksMax
        if (SavingScript.instance.chicks < 10)
        {
            chicks = "00" + SavingScript.instance.chicks.ToString();
        }
        else if (SavingScript.instance.chicks < 100 && SavingScript.instance.chicks > 9)
        {
            chicks = "0" + SavingScript.instance.chicks.ToString();
        }
        else
        {
            chicks = SavingScript.instance.chicks.ToString();
        }

        if (SavingScript.instance.chicksMax < 10)
        {
            chicksMax = "00" + SavingScript.instance.chicksMax.ToString();
        }
        else if (SavingScript.instance.chicksMax < 100 && SavingScript.instance.chicksMax > 9)
        {
            chicksMax = "0" + SavingScript.instance.chicksMax.ToString();
        }
        else
        {
            chicksMax = SavingScript.instance.chicksMax.ToString();
        }

        // Chicks and their limit share one label; for example, 7 of 20 shows "007/020" followed by
        // sprite 1.
        text_chicks.text = chicks + "/" + chicksMax + " <sprite=1>";
    }

    private void OnEnable()
    {
        // Subscribing on enable and removing on disable keeps the static event from calling
        // UpdateTexts on a disabled or destroyed HUD.
        Store.exitStoreEvent += UpdateTexts;
    }

    private void OnDisable()
    {
        Store.exitStoreEvent -= UpdateTexts;
    }
}
