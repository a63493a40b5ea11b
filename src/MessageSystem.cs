/*
 * Shows a message panel with a header, a body and an optional exit button, reached through a
 * static instance set in Awake. ShowMessage makes the canvas group visible and clickable and plays
 * the show animation. ExitMessage, also run by Escape, plays the hide animation and hides the
 * panel 0.8 seconds later.
 */
using UnityEngine;
using TMPro;


public class MessageSystem : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text_header, text_message;
    CanvasGroup canvasGroup;
    Animator animator;

    [SerializeField] GameObject exitButton;

    public bool messageActive = false;

    /// <summary>
    /// Each Awake overwrites this, so the last instance to wake wins.
    /// </summary>
    static MessageSystem instance = null;
    public static MessageSystem Instance { get { return instance; } }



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

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitMessage();
        }
    }

    public void ShowMessage(string _text_header, string _text_message, bool _showExitButton)
    {
        if (_showExitButton)
        {
            exitButton.SetActive(true);
        }
        else exitButton.SetActive(false);


        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        messageActive = true;

        text_header.text = _text_header;
        text_message.text = _text_message;

        animator.Play("StoreShow");

        // Drops a pending UnactivePanel from a recent ExitMessage, which would otherwise blank
        // this new message.
        CancelInvoke();
    }

    public void ExitMessage()
    {
        messageActive = false;

        animator.Play("StoreHide");

        // The delay lets the hide animation play before visibility and input are turned off.
        Invoke("UnactivePanel", 0.8f);
    }

    void UnactivePanel()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
