using UnityEngine;

/// <summary>
/// The farm's store window and the amounts that its packs give.
/// </summary>
public class Store : MonoBehaviour
{
    static Store instance = null;
    public static Store Instance { get { return instance; } }

    public delegate void Delegate();
    public static event Delegate exitStoreEvent;

    public int pack_amount_2;
    public int pack_amount_3;
    public int pack_amount_4_coins;
    public int pack_amount_4_carrots;

    CanvasGroup canvasGroup;
    Animator animator;

    private void Awake()
    {
        instance = this;

        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        UnactivePanel();
    }

    public void ShowStore()
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        animator.Play("StoreShow");
        // Cancels a pending hide, so a store reopened within 0.8 s stays visible.
        CancelInvoke();

        Idle_UI.Instance.storeWindowShowed = true;
    }

    public void HideStore()
    {
        animator.Play("StoreHide");
        Invoke("UnactivePanel", 0.8f);

        Idle_UI.Instance.storeWindowShowed = false;

        if (exitStoreEvent != null)
        {
            exitStoreEvent();
        }
    }

    /// <summary>
    /// The pack buttons: consumable 0 and 1 are the coin packs, 2 the special offer.
    /// </summary>
    public void BuyPack(int nr)
    {
        IAPController.Instance.BuySomeConsumableProduct(nr);
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
