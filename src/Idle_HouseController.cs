/*
 * Runs one house. It handles unlocking and buying it, levelling it up, its carrot income timer,
 * its info panels, and saving and loading its level and timer. Load, raised by SavingScript's load
 * event, is the only place savingScript is set, so the other methods depend on it having run
 * first. A built house runs IncomeCounter, which counts down only while chicks live there, then
 * stops and shows the claim icon. Claiming through Idle_DiamondController adds carrots and
 * restarts the countdown. Level changes are reported to Idle_Controller to update total capacity
 * and chick assignment.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Idle_HouseController : MonoBehaviour
{
    SavingScript savingScript;
    SoundManager soundManager;
    Idle_UI idle_UI;
    Idle_Controller idle_Controller;
    CameraMovementMenu cameraMovementMenu;

    private Animator anim_panel_info_more;
    [HideInInspector]public ImageFlasher imageFlasher_slider;
    private SpriteFlasher spriteFlasher;

    public string building_name;
    public int idx;
    public int cameraPosIDX;
    public int lvl;
    /// <summary>
    /// Visual tier, calculated as lvl / 5 + 1: level 4 is tier 1, level 5 is tier 2, level 12 is
    /// tier 3.
    /// </summary>
    public int masterLvl;
    public int lastMasterLvl;
    public int stagesToUnlock;
    /// <summary>
    /// Occupant count, kept by Idle_Controller and Idle_ChickController.Load.
    /// </summary>
    public int chicks;

    /// <summary>
    /// Set from lvl in UpdateTexts. Before the first UpdateTexts it keeps its Inspector value.
    /// </summary>
    public int upgrade_price; 
    public int chicks_capacity;
    public int carrots_per_cycle;
    [SerializeField] private TextMeshProUGUI text_lvl;
    [SerializeField] private TextMeshProUGUI text_button_upgrade;
    [SerializeField] private TextMeshProUGUI text_upgrade_chicks;
    [SerializeField] private TextMeshProUGUI text_upgrade_carrots;
    [SerializeField] private TextMeshProUGUI text_carrots_per_cycle;
    [SerializeField] private TextMeshProUGUI text_chicks_amount;
    [SerializeField] private TextMeshProUGUI text_sign;
    [SerializeField] private Slider slider_lvl;
    [SerializeField] private Slider slider_carrots;

    [SerializeField] private GameObject building_sprite;
    [SerializeField] private GameObject panel_info;
    [SerializeField] private GameObject panel_info_more;
    [SerializeField] private GameObject slot;
    [SerializeField] private GameObject claim_carrot;
    public GameObject button_plus;

    private SpriteRenderer renderer;
    private Image image_icon_more;
    [SerializeField] private Image image_icon_sign;
    [SerializeField] private Sprite sprite_icon_down;
    [SerializeField] private Sprite sprite_icon_up;
    [SerializeField] private Sprite sprite_icon_lock;
    [SerializeField] private Sprite sprite_icon_add;
    [SerializeField] private List<Sprite> sprites_house;

    private bool panelExtended;
    private bool builded;
    /// <summary>
    /// Income countdown: 60 means a fresh cycle and 0 means ready to claim.
    /// </summary>
    private int counter_carrots = 60;
    /// <summary>
    /// Prevents a second IncomeCounter from starting while one is running.
    /// </summary>
    private bool coroutineCarrotsStarted;
    private bool canCollect;

    void Awake()
    {
        anim_panel_info_more = panel_info_more.GetComponentInChildren<Animator>();
        renderer = building_sprite.GetComponent<SpriteRenderer>();
        spriteFlasher = building_sprite.GetComponent<SpriteFlasher>();
    }

    private void Start()
    {
        soundManager = SoundManager.Instance;
        idle_UI = Idle_UI.Instance;
        cameraMovementMenu = CameraMovementMenu.Instance;

        if (idle_Controller == null)
        {
            idle_Controller = Idle_Controller.Instance;
        }
    }

    /// <summary>
    /// Opens the purchase window once enough stages are completed, otherwise shows a localized lock
    /// message. Either way the camera moves to this house.
    /// </summary>
    public void ButtonNewBuilding()
    {
        if (savingScript.completedLvls >= stagesToUnlock)
        {
            idle_UI.idle_PanelNewBuilding.ShowWindow();
            idle_UI.idle_PanelNewBuilding.SetWindow(this);

            if(idx == 0)
            {
                // The first house hides the hand_buyBuilding object when opened.
                idle_UI.hand_buyBuilding.SetActive(false);
            }
        }
        else
        {
            MessageSystem.Instance.ShowMessage(I2.Loc.LocalizationManager.GetTranslation("house_not_available"), I2.Loc.LocalizationManager.GetTranslation("house_not_available_desc") + " " + stagesToUnlock.ToString() + "!", true);
        }
        cameraMovementMenu.StartMoveToExactPoint(cameraPosIDX);
    }

    /// <summary>
    /// Called by Idle_PanelNewBuilding after the coins are taken; that panel then calls
    /// CountMaxChicks.
    /// </summary>
    public void BuyBuilding()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("HOUSE_" + idx + "_UPGRADE", lvl);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("HOUSE UPGRADED AT  LVL", savingScript.completedLvls);

        building_sprite.SetActive(true);
        panel_info.SetActive(true);

        lvl++;
        savingScript.housesLvl ++;
        masterLvl = lvl / 5 + 1;
        ChangeSprite();

        builded = true;
        if (coroutineCarrotsStarted == false)
        {
            StartCoroutine(IncomeCounter());
        }
        UpdateTexts();
        UpdateSlider();

        // Runs after UpdateTexts, so the new capacity and lvl > 0 already apply when chicks are
        // placed.
        idle_Controller.AssignChicksToBuildings();
        lastMasterLvl = masterLvl;
        savingScript.buildedHouses ++;
    }
    /// <summary>
    /// Rebuilds a saved house from its loaded lvl without charging coins or sending analytics.
    /// </summary>
    public void ActivateBuildingOnStart()
    {
        masterLvl = lvl / 5 + 1;

        building_sprite.SetActive(true);
        button_plus.SetActive(false);
        panel_info.SetActive(true);

        builded = true;
        if (coroutineCarrotsStarted == false)
        {
            StartCoroutine(IncomeCounter());
        }
        UpdateTexts();
        UpdateSlider();

        if (idle_Controller == null)
        {
            idle_Controller = Idle_Controller.Instance;
        }
        idle_Controller.CountMaxChicks();
        ChangeSprite();

        lastMasterLvl = masterLvl;
        savingScript.buildedHouses ++;
    }

    public void Button_ExtendPanel()
    {
        cameraMovementMenu.StartMoveToExactPoint(cameraPosIDX);
        if (!panelExtended)
        {
            CancelInvoke("SetInfoPanelMoreInactive");
            panel_info_more.SetActive(true);
            panelExtended = true;
            anim_panel_info_more.SetTrigger("show");
            UpdateTexts();

            // Shifts the camera 96 units left of the house so the panel fits on screen.
            cameraMovementMenu.instantPos = new Vector2(this.transform.position.x-96, Camera.main.transform.position.y);
            cameraMovementMenu.instantMove = true;
        }
        else
        {
            // Deactivation waits for the hide animation; reopening within 0.8 s cancels it.
            Invoke("SetInfoPanelMoreInactive", 0.8f);
            panelExtended = false;
            anim_panel_info_more.SetTrigger("hide");
        }
    }

    private void SetInfoPanelMoreInactive()
    {
        panel_info_more.SetActive(false);
    }

    /// <summary>
    /// Everything derives from lvl. For example, level 3 gives price 12, capacity 6 and 3 carrots
    /// per cycle, and the next level shows +8 chicks and +4 carrots.
    /// </summary>
    public void UpdateTexts()
    {
        upgrade_price = lvl * 4;
        chicks_capacity = lvl * 2;
        carrots_per_cycle = lvl; 

        text_lvl.text = "-" + I2.Loc.LocalizationManager.GetTranslation("Level") + ": " + lvl.ToString() + "-";
        text_button_upgrade.text = upgrade_price.ToString() + " <sprite=0>";

        text_upgrade_chicks.text = "+" + ((lvl + 1) * 2).ToString() + " <sprite=1>";
        text_upgrade_carrots.text = "+" + (carrots_per_cycle + 1).ToString() + " <sprite=2>";
        text_carrots_per_cycle.text = "+" + carrots_per_cycle.ToString() + " <sprite=2>";
    }
    /// <summary>
    /// Level bar range is the current tier's span: for level 7 (tier 2) it runs from 5 to 10. The
    /// income bar shows elapsed progress, 60 - counter_carrots.
    /// </summary>
    public void UpdateSlider()
    {
        slider_lvl.minValue = 5 * (masterLvl - 1);
        slider_lvl.maxValue = 5 * (masterLvl);
        slider_lvl.value = lvl;

        slider_carrots.minValue = 0;
        slider_carrots.maxValue = 60;
        slider_carrots.value = 60 - counter_carrots;

        if(chicks <= 0)
        {
            // With no chicks the per-cycle text is replaced, since the timer is paused.
            text_carrots_per_cycle.text = I2.Loc.LocalizationManager.GetTranslation("no_chicks");
        }
        else
        text_carrots_per_cycle.text = "+" + carrots_per_cycle.ToString() + " <sprite=2>";
    }

    public void Button_Upgrade()
    {
        if (savingScript.coins >= upgrade_price)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("HOUSE_" + idx + "_UPGRADE", lvl);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("HOUSE UPGRADED AT  LVL", savingScript.completedLvls);
            // Before UpdateTexts runs, upgrade_price still holds the price for the old level, so
            // that is what the player is charged.
            lvl++;
            savingScript.housesLvl ++;
            masterLvl = lvl / 5 + 1;
            savingScript.coins -= upgrade_price;
            UpdateTexts();
            idle_Controller.CountMaxChicks();
            idle_Controller.AssignChicksToBuildings();
            // The sprite changes only when the tier changes, such as going from level 9 to 10.
            if (lastMasterLvl != masterLvl)
            {
                lastMasterLvl = masterLvl;
                ChangeSprite();
            }
        }
        else
        {
            Store.Instance.ShowStore();
        }
    }

    /// <summary>
    /// Does nothing until the countdown has finished. Otherwise it resets the timer to 60, restarts
    /// counting, and queues carrots_per_cycle carrots with a popup.
    /// </summary>
    public void ClaimDiamonds()
    {
        if (canCollect == true)
        {
            canCollect = false;
            claim_carrot.SetActive(false);

            idle_UI.UpdateTexts();
            counter_carrots = 60;
            if (coroutineCarrotsStarted == false)
            {
                StartCoroutine(IncomeCounter());
            }
            savingScript.carrotsAmountToAdd += carrots_per_cycle;
            idle_UI.InstantiateCarrotsPopup(idle_UI.popupTarget_claimDiamonds, carrots_per_cycle, 1);
            idle_UI.UpdateTexts(); 
        }
    }
   
    /// <summary>
    /// Each loop waits 0.5 s, takes 2 off the counter while chicks &gt; 0, refreshes the bar, and
    /// waits 0.5 s again. That makes a full cycle about 30 s with occupants. At zero it enables
    /// claiming, clears the running flag and exits.
    /// </summary>
    private IEnumerator IncomeCounter()
    {
        coroutineCarrotsStarted = true;
        var wait = new WaitForSeconds(0.5f);
        if (idle_UI == null)
        {
            idle_UI = Idle_UI.Instance;
        }
        while (true)
        {
            yield return wait;
            if (chicks > 0)
            {
                if (counter_carrots > 0)
                {
                    counter_carrots -= 2;
                }
                if (counter_carrots <= 0)
                {
                    UpdateSlider();
                    UpdateTexts();
                    canCollect = true;
                    coroutineCarrotsStarted = false;
                    claim_carrot.SetActive(true);
                    break;
                }
            }
            UpdateSlider();
            yield return wait;
        }
    }

    private void CheckIfCanBuild()
    {
        if (savingScript.completedLvls >= stagesToUnlock)
        {
            image_icon_sign.sprite = sprite_icon_add;
            text_sign.text = I2.Loc.LocalizationManager.GetTranslation("Buy now");
        }
        else
        {
            image_icon_sign.sprite = sprite_icon_lock;
            text_sign.text = "LVL " + stagesToUnlock.ToString();
        }
    }

    /// <summary>
    /// Tiers 1–5 use sprites 0–4, and any higher tier keeps sprite 4, so the list needs at least
    /// five entries.
    /// </summary>
    private void ChangeSprite()
    {
        if(masterLvl < 6)
        {
            renderer.sprite = sprites_house[masterLvl-1];
        }
        else
        {
            renderer.sprite = sprites_house[4];
        }
        spriteFlasher.FlashMe();
    }

    /// <summary>
    /// Keys include idx, so each house needs a distinct idx to avoid overwriting another house's
    /// data.
    /// </summary>
    private void Save()
    {
        savingScript.SaveInt(lvl, "B1" + idx);
        savingScript.SaveInt(counter_carrots, "B4" + idx);
    }
    private void Load()
    {
        savingScript = SavingScript.instance;
        lvl = savingScript.LoadInt("B1" + idx, 0);
        counter_carrots = savingScript.LoadInt("B4" + idx, 60);
        // Offline time counts only if the house already has occupants at this point. For example,
        // counter 40 with 15 s elapsed gives 25, and with 100 s elapsed it gives 0.
        if(chicks > 0)
        {
            if (counter_carrots >= savingScript.secondsDifference)
            {
                counter_carrots -= savingScript.secondsDifference;
            }
            else if (counter_carrots <= savingScript.secondsDifference && counter_carrots > 0)
            {
                counter_carrots = 0;
            }
        }
        if (lvl > 0)
        {
            ActivateBuildingOnStart();
        }
        // builded is set by ActivateBuildingOnStart just above, so this separates built houses
        // from locked ones.
        if(builded == true)
        {
            if (coroutineCarrotsStarted == false)
            {
                StartCoroutine(IncomeCounter());
            }
            UpdateTexts();
        }

        else
        {
            // Unbuilt houses show either a buy icon or the level needed to unlock.
            CheckIfCanBuild();
        }
    }
    void OnEnable()
    {
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;
    }
    void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
    }
}
