/*
 * Purchase window for a locked house, shown and hidden through its CanvasGroup and animator.
 * SetWindow caches the house and fills in price and reward texts. The buy button then charges
 * coins, calls the house's BuyBuilding and the controller's capacity count, and closes. For every
 * house except the first it opens the store when coins are short.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Idle_PanelNewBuilding : MonoBehaviour
{
    Idle_Controller idle_Controller;
    Idle_UI idle_UI;
    private int idx;

    [SerializeField] private TextMeshProUGUI text_button_buy;
    [SerializeField] private TextMeshProUGUI text_upgrade_chicks;
    [SerializeField] private TextMeshProUGUI text_upgrade_diamonds;
    CanvasGroup canvasGroup;
    Animator animator;
    Idle_HouseController controller;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
    }
    void Start()
    {
        idle_Controller = Idle_Controller.Instance;
        idle_UI = Idle_UI.Instance;
        UnactivePanel();
    }

    /// <summary>
    /// Must run before Button_BuyBuilding, which reads the cached controller.
    /// </summary>
    public void SetWindow(Idle_HouseController houseController)
    {
        controller = houseController;
        if (controller.idx == 0)
        {
            if (SavingScript.instance.coins >= controller.upgrade_price)
            {
                // For the first house the shown price is capped at the player's coins, matching
                // the purchase rule below.
                text_button_buy.text = houseController.upgrade_price.ToString() + " <sprite=0>";
            }
            else
            {
                text_button_buy.text = SavingScript.instance.coins.ToString() + " <sprite=0>";
            }
        }
        else
        {
            text_button_buy.text = houseController.upgrade_price.ToString() + " <sprite=0>";
        }

        // Shows the chick gain as UpdateTexts does: building gives capacity (lvl+1)*2.
        text_upgrade_chicks.text = "+" + ((houseController.lvl + 1) * 2).ToString() + " <sprite=1>";
        // Shows the per-cycle carrot gain the house will have at lvl + 1.
        text_upgrade_diamonds.text = "+" + (houseController.lvl + 1).ToString() + " <sprite=2>";
    }

    public void Button_BuyBuilding()
    {
        // The first house can always be bought: when coins are short, they drop to zero instead of
        // the purchase failing.
        if (controller.idx == 0)
        {
            if (SavingScript.instance.coins >= controller.upgrade_price)
            {
                SavingScript.instance.coins -= controller.upgrade_price;
                controller.BuyBuilding();
                idle_Controller.CountMaxChicks();
                Exit();
                controller.button_plus.SetActive(false);
            }
            else
            {
                SavingScript.instance.coins = 0;
                controller.BuyBuilding();
                idle_Controller.CountMaxChicks();
                Exit();
                controller.button_plus.SetActive(false);
            }
        }
        else
        {
            if (SavingScript.instance.coins >= controller.upgrade_price)
            {
                SavingScript.instance.coins -= controller.upgrade_price;
                controller.BuyBuilding();
                idle_Controller.CountMaxChicks();
                Exit();
                controller.button_plus.SetActive(false);
            }
            else
            {
                Store.Instance.ShowStore();
            }
        }
    }

    public void ShowWindow()
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        animator.Play("StoreShow");
        // Cancels a pending UnactivePanel from an earlier Exit, so reopening quickly keeps the
        // panel visible.
        CancelInvoke();
    }
    public void Exit()
    {
        animator.Play("StoreHide");
        // Waits for the hide animation before making the panel transparent and ignoring input.
        Invoke("UnactivePanel", 0.8f);
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

}
