/*
 * Plays the scripted intro cutscene and then loads scene 2. StartIntro shows the canvas and runs
 * Intro, a single coroutine of fixed waits. Intro switches entries of the scenes list on and off
 * by index, shows speaker portraits, and launches AnimateText for localized lines. The camera
 * shake, the fade of the scene 7 background, and the bunny's run with its dust particles are all
 * timed inside that same sequence. Awake caches components from the serialized objects. Start
 * looks up the loading screen controller and the menu camera used later in the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Cutscene_intro : MonoBehaviour
{
    private LoadingScreenControlller loadingScreenController;
    private CameraMovementMenu cameraMovementMenu;
    private Animator anim_blackBars;
    private Animator anim_scene_8_bunny;
    private Animator anim_scene_8_chick_mom;


    bool animatingText = false;
    private float elapsedTime = 0;

    [SerializeField] private GameObject canvas;
    [SerializeField] private GameObject blackBars;
    [SerializeField] private GameObject go_image_speaker_left;
    [SerializeField] private GameObject go_image_speaker_right;
    [SerializeField] private GameObject scene_8_bunny;
    [SerializeField] private GameObject scene_8_bunnyParticle;
    [SerializeField] private GameObject scene_7_background;
    [SerializeField] private GameObject scene_8_chick_mom;

    private Image image_speaker_left;
    private Image image_speaker_right;

    SpriteRenderer scene7BackgroundRenderer;

    [SerializeField] private TextMeshProUGUI text_dialogue_left;
    [SerializeField] private TextMeshProUGUI text_dialogue_right;
    [SerializeField] private List<string> texts;
    [SerializeField] private List<Sprite> sprites_speaker_left;
    [SerializeField] private List<Sprite> sprites_speaker_right;
    public List<GameObject> scenes;

    private ParticleSystem bunny_dust;

    private Color bColor;

    /// <summary>
    /// Seconds between revealed characters. A value shorter than a frame still waits at least one
    /// frame per character.
    /// </summary>
    [SerializeField] private float textSpeed = 0.001f;
    /// <summary>
    /// Duration of the scene 7 background fade that Intro starts.
    /// </summary>
    [SerializeField] float b7Backgroundtime = 2f;
    private void Awake()
    {
        anim_blackBars = blackBars.GetComponent<Animator>();
        anim_scene_8_bunny = scene_8_bunny.GetComponent<Animator>();
        anim_scene_8_chick_mom = scene_8_chick_mom.GetComponent<Animator>();

        image_speaker_left = go_image_speaker_left.GetComponent<Image>();
        image_speaker_right = go_image_speaker_right.GetComponent<Image>();

        bunny_dust = scene_8_bunnyParticle.GetComponent<ParticleSystem>();
    }
    
    void Start()
    {
        loadingScreenController = FindObjectOfType<LoadingScreenControlller>();
        cameraMovementMenu = CameraMovementMenu.Instance;
        scene7BackgroundRenderer = scene_7_background.GetComponent<SpriteRenderer>();
    }
    public void StartIntro()
    {
        canvas.SetActive(true);
        StartCoroutine(Intro());

        // Dust stays off until the bunny starts running near the end of Intro. EmissionModule is a
        // handle into the particle system, so setting enabled on this local copy takes effect.
        ParticleSystem.EmissionModule em = bunny_dust.emission;
        em.enabled = false;
    }
    /// <summary>
    /// Needs at least nine entries in scenes, three in sprites_speaker_left and two in
    /// sprites_speaker_right. All timings are fixed, so the whole run lasts about 48 seconds.
    /// </summary>
    IEnumerator Intro()
    {
        go_image_speaker_left.SetActive(false);
        go_image_speaker_right.SetActive(false);

        anim_blackBars.Play("intro_blackbars_show");

        yield return new WaitForSeconds(0.1f);

        scenes[0].SetActive(true);
        yield return new WaitForSeconds(4f);
        scenes[0].SetActive(false);

        scenes[1].SetActive(true);
        yield return new WaitForSeconds(1.6f);

        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[0];
        // AnimateText runs alongside this sequence. The wait that follows is what gives the line
        // time to type out before the portrait hides.
        StartCoroutine(AnimateText("cutscene_intro_0", true, text_dialogue_left));

        yield return new WaitForSeconds(3.5f);
        go_image_speaker_left.SetActive(false);
        yield return new WaitForSeconds(1.4f);
        scenes[1].SetActive(false);
        scenes[2].SetActive(true);

        yield return new WaitForSeconds(2.5f);
        scenes[2].SetActive(false);
        scenes[3].SetActive(true);
        yield return new WaitForSeconds(1.4f);
        scenes[3].SetActive(false);
        scenes[4].SetActive(true);

        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[1];
        StartCoroutine(AnimateText("cutscene_intro_1", true, text_dialogue_left));

        yield return new WaitForSeconds(2.5f);

        go_image_speaker_left.SetActive(false);
        yield return new WaitForSeconds(0.4f);

        scenes[4].SetActive(false);
        scenes[5].SetActive(true);
        yield return new WaitForSeconds(0.8f);
        scenes[5].SetActive(false);
        scenes[6].SetActive(true);
        yield return new WaitForSeconds(0.2f);

        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[2];
        StartCoroutine(AnimateText("cutscene_intro_2", true, text_dialogue_left));

        yield return new WaitForSeconds(0.4f);

        // introActive is cleared for the 2 seconds of the shake and restored afterwards.
        cameraMovementMenu.introActive = false;
        cameraMovementMenu.Shake(4f);

        yield return new WaitForSeconds(2f);

        cameraMovementMenu.introActive = true;
        go_image_speaker_left.SetActive(false);
        scenes[6].SetActive(false);
        scenes[7].SetActive(true);
        yield return new WaitForSeconds(4.5f);
        // The fade runs in its own coroutine while scene 8 is activated at once. Scene 7 is
        // switched off 3 seconds later.
        StartCoroutine(FadeToAlpha(0f, b7Backgroundtime));
        scenes[8].SetActive(true);

        yield return new WaitForSeconds(3f);

        scenes[7].SetActive(false);

        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[1];
        StartCoroutine(AnimateText("cutscene_intro_3", true, text_dialogue_left));

        yield return new WaitForSeconds(2f);

        go_image_speaker_left.SetActive(false);
        go_image_speaker_right.SetActive(true);
        // From here, scene 8's dialogue alternates between the left and right portraits, each line
        // held for a fixed 2 to 4 seconds.
        anim_scene_8_chick_mom.Play("chick_mom_sad_idle");
        image_speaker_right.sprite = sprites_speaker_right[1];
        StartCoroutine(AnimateText("cutscene_intro_4", false, text_dialogue_right));

        yield return new WaitForSeconds(3.5f);

        go_image_speaker_right.SetActive(false);
        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[1];
        StartCoroutine(AnimateText("cutscene_intro_5", true, text_dialogue_left));

        yield return new WaitForSeconds(3.5f);

        go_image_speaker_left.SetActive(false);
        go_image_speaker_right.SetActive(true);
        image_speaker_right.sprite = sprites_speaker_right[1];
        StartCoroutine(AnimateText("cutscene_intro_6", false, text_dialogue_right));

        yield return new WaitForSeconds(4f);

        go_image_speaker_right.SetActive(false);
        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[1];
        StartCoroutine(AnimateText("cutscene_intro_7", true, text_dialogue_left));

        yield return new WaitForSeconds(3f);

        go_image_speaker_left.SetActive(false);
        go_image_speaker_right.SetActive(true);
        image_speaker_right.sprite = sprites_speaker_right[1];
        StartCoroutine(AnimateText("cutscene_intro_8", false, text_dialogue_right));

        // The bunny run and its dust start with the last line. Four seconds later the right
        // portrait hides and scene 2 loads.
        anim_scene_8_bunny.Play("cutscene_0_bunny_run");

        ParticleSystem.EmissionModule em = bunny_dust.emission;
        em.enabled = true;

        yield return new WaitForSeconds(4f);

        go_image_speaker_right.SetActive(false);
        loadingScreenController.StartLoading(2, false);

    }
    IEnumerator FadeToAlpha(float aValue, float aTime)
    {
        // Starts from the current alpha. t advances by deltaTime / aTime, so with aTime = 2 the
        // loop takes about 2 seconds. RGB is forced to white on each step.
        float alpha = scene7BackgroundRenderer.color.a;
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            scene7BackgroundRenderer.color = newColor;
            yield return null;
        }
    }
    /// <summary>
    /// Loads scene 2 with the same call that ends Intro.
    /// </summary>
    public void SkipCutScene()
    {
        loadingScreenController.StartLoading(2, false);
    }
    IEnumerator AnimateText(string _text_id, bool _left, TextMeshProUGUI _text)
    {
        animatingText = true;
        string text = I2.Loc.LocalizationManager.GetTranslation(_text_id);

        // The full text is set at once and then hidden through maxVisibleCharacters, so the layout
        // stays fixed while the characters appear.
        _text.SetText(text);
        // Forces TextMeshPro to rebuild now, so textInfo.characterCount reflects the new text
        // before the reveal starts.
        _text.ForceMeshUpdate();

        int totalVisibleCharacters = _text.textInfo.characterCount; // Get # of Visible Character in text object
        int counter = 0;
        int visibleCount = 0;

        while (true)
        {
            // The loop breaks when visibleCount reaches the total, so the modulo never wraps and
            // visibleCount equals counter. With 5 characters it shows 0, 1, 2, 3, 4, 5 and stops
            // after 5 waits.
            visibleCount = counter % (totalVisibleCharacters + 1);
            _text.maxVisibleCharacters = visibleCount; // Show
            if (visibleCount >= totalVisibleCharacters)
            {
                break;
            }
            counter += 1;
            yield return new WaitForSeconds(textSpeed);
        }

        animatingText = false;
    }
}
