/*
 * Builds every scene of the game in code and registers each builder with Engine under a scene
 * index: boot, farm, map, and one scene per level from 0 to LastLevel. Each builder creates
 * GameObjects through the helpers in the first region, attaches the game's scripts and fills their
 * fields. Fields are filled either by direct assignment or through Set when only a name is
 * available. Every scene except boot takes its loader, event system and tagged camera from Common
 * and ends by calling Overlays on its canvas. The builders share no state; each call starts from
 * nothing and builds a fresh object graph, so registration order has no effect on the result.
 */
using System;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part of loading a scene, standing in for the scene files: it builds just the
/// objects, components and fields that the game's scripts look up, and wires each button to its
/// handler. Sprites and clips are blank placeholders; screen coordinates are world coordinates.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Scene indices passed to Engine.AddScene. Boot, Farm and Map take 0 to 2, and level n is
    /// registered at n + 3, so level 0 is scene 3 and LastLevel 50 is scene 53.
    /// </summary>
    public const int Boot = 0, Farm = 1, Map = 2, LastLevel = 50;
    /// <summary>
    /// Layer index for the player object. The breakable block receives it as a bit mask, 1 &lt;&lt;
    /// 8 = 256, so this value and that mask must change together.
    /// </summary>
    public const int PlayerLayer = 8;

    /// <summary>
    /// Must run before any scene is loaded, because it fills Engine's scene table. The physics
    /// gravity is set here once and then holds for every scene.
    /// </summary>
    public static void Register()
    {
        // The project's physics setting, at the scale of these scenes: a chick's hop lands within a
        // second or so.
        Physics2D.gravity = new Vector2(0, -100);
        // Each builder is passed as a delegate, so no object is created until Engine builds that
        // scene.
        Engine.AddScene(Boot, BuildBoot);
        Engine.AddScene(Farm, BuildFarm);
        Engine.AddScene(Map, BuildMap);
        // The bound is inclusive, so 51 level scenes are registered, covering 0 to 50.
        for (int n = 0; n <= LastLevel; n++)
        {
            // The copy is required: all closures would otherwise share the single loop variable.
            // Every lambda would then see its final value, 51, and every level scene would build
            // level 51.
            int level = n;
            Engine.AddScene(level + 3, () => BuildLevel(level));
        }
    }

    #region Helpers

    /// <summary>
    /// Creates a named object, optionally parented, at world position (x, y). Every other builder
    /// creates its plain objects through this.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        Place(go, parent, x, y);
        return go;
    }

    /// <summary>
    /// The parent is set first and the position is assigned afterwards as the world position.
    /// Coordinates given to children are therefore absolute, not offsets from the parent. That is
    /// why a child repeats its parent's offset, e.g. a house at x 200 has its claim child at x 230.
    /// </summary>
    static void Place(GameObject go, GameObject parent, float x, float y)
    {
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.position = new Vector3(x, y);
    }

    // A UI rectangle; with an Image it takes raycasts (and clicks).
    static GameObject Ui(string name, GameObject parent, float x, float y, float w = 40, float h = 20, bool image = true)
    {
        // Created with a RectTransform from the start, so sizeDelta below can cast the transform
        // without failing.
        var go = new GameObject(name, typeof(RectTransform));
        Place(go, parent, x, y);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        // Text holders and layout panels pass image false. Only rectangles that should draw or
        // receive clicks get an Image.
        if (image) go.AddComponent<Image>();
        return go;
    }

    /// <summary>
    /// Labels are 40 by 10 and have no Image. The TextMeshProUGUI component is returned so callers
    /// can store it in a script field or set its text.
    /// </summary>
    static TextMeshProUGUI Text(string name, GameObject parent, float x = 0, float y = 0)
    {
        return Ui(name, parent, x, y, 40, 10, false).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Every button is a Ui rectangle with an Image, so it can receive clicks. It also gets a
    /// GlobalButtonsController, giving every button in every scene that shared behaviour.
    /// </summary>
    static Button Btn(string name, GameObject parent, float x, float y, UnityAction onClick)
    {
        GameObject go = Ui(name, parent, x, y);
        var button = go.AddComponent<Button>();
        go.AddComponent<GlobalButtonsController>();
        // A null handler adds no listener; the farm's food-ad button is built this way. The Button
        // is returned so callers can keep either it or its gameObject.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    // A window: a panel with a CanvasGroup and an Animator, as the scripts expect.
    static GameObject Window(string name, GameObject parent, float x = 0, float y = 0, float w = 400, float h = 300)
    {
        // Defaults to a 400 by 300 panel with an Image. The CanvasGroup added here is the
        // component Hidden later reads back.
        GameObject go = Ui(name, parent, x, y, w, h);
        go.AddComponent<CanvasGroup>();
        go.AddComponent<Animator>();
        return go;
    }

    // A window that the scene file keeps hidden until its script shows it.
    static GameObject Hidden(GameObject window)
    {
        // Requires a CanvasGroup, so it must only be given objects built by Window; anything else
        // makes group null. It returns its argument so it can wrap the Window call inline.
        var group = window.GetComponent<CanvasGroup>();
        group.alpha = 0;
        group.interactable = false;
        group.blocksRaycasts = false;
        return window;
    }

    /// <summary>
    /// A trigger by default, for pickups, zones and sensors. Callers pass trigger false for solid
    /// bodies such as the player, the door, the wall, the floor and the chicks.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = true)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        // Size is the full width and height centred on the object. For example, the farm floor at
        // y -166.5 with height 100 spans -216.5 to -116.5.
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Adds an Animator and returns the same object, so it can wrap Go or Ui inline.
    /// </summary>
    static GameObject WithAnimator(GameObject go)
    {
        go.AddComponent<Animator>();
        return go;
    }

    /// <summary>
    /// Every call makes a new placeholder sprite carrying the given name. Two calls with the same
    /// name still give two separate sprites.
    /// </summary>
    static Sprite Blank(string name)
    {
        return new Sprite(name);
    }

    /// <summary>
    /// The list keeps the order of the names. The receiving scripts see the sprites in exactly this
    /// order, e.g. the reward icons or the two speaker sprites.
    /// </summary>
    static List<Sprite> Blanks(params string[] names)
    {
        return new List<Sprite>(Array.ConvertAll(names, Blank));
    }

    /// <summary>
    /// Routes every by-name field assignment in this class through Engine.Set. It is used for
    /// fields the builders do not assign directly.
    /// </summary>
    static void Set(UnityEngine.Object target, string field, object value)
    {
        Engine.Set(target, field, value);
    }

    /// <summary>
    /// Deactivates the object and returns it, so objects can be created already switched off.
    /// </summary>
    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // What every scene but the boot holds: the loader, an event system and the main camera; and,
    // drawn over the rest, a store window for the purchase rewards and the reward and message
    // windows.
    static GameObject Common()
    {
        // Each of these three scenes creates its own loader, and only the boot loader has
        // openOnStart set.
        Go("loader").AddComponent<LoadingScreenControlller>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The MainCamera tag is set here, before any scene-specific camera script is attached.
        GameObject camera = Go("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The camera is returned so the caller can attach its scene's components: the level adds
        // Level_Manager and ProCamera2D, and the farm adds CameraMovementMenu. The map ignores it.
        return camera;
    }

    /// <summary>
    /// Every non-boot builder calls this last. The store, reward and message windows are therefore
    /// created after the rest of that canvas's UI.
    /// </summary>
    static void Overlays(GameObject canvas)
    {
        GameObject store = Window("store", canvas, 0, 0);
        var storeScript = store.AddComponent<Store>();
        // The four pack amounts are set directly here, and Store reads them from its own fields.
        storeScript.pack_amount_2 = 100;
        storeScript.pack_amount_3 = 300;
        storeScript.pack_amount_4_coins = 500;
        storeScript.pack_amount_4_carrots = 50;
        Btn("button_store_exit", store, 180, 130, storeScript.HideStore);
        // Three pack buttons placed at x -100, 0 and 100. Button i calls BuyPack(i), passing packs
        // 0 to 2.
        for (int i = 0; i < 3; i++)
        {
            // A per-iteration copy for the same reason as the level loop: without it every button
            // would pass 3.
            int pack = i;
            Btn("button_store_pack_" + i, store, -100 + 100 * i, 0, () => storeScript.BuyPack(pack));
        }

        // The reward window gets its two labels, its icon Image and the five icon sprites through
        // Set.
        GameObject reward = Window("reward_window", canvas, 0, 0);
        var rewardWindow = reward.AddComponent<RewardWindow>();
        Set(rewardWindow, "text_title", Text("text_reward_title", reward, 0, 100));
        Set(rewardWindow, "text_description", Text("text_reward_desc", reward, 0, 50));
        Set(rewardWindow, "image_icon", Ui("image_reward_icon", reward, 0, 0, 40, 40).GetComponent<Image>());
        // Five icons in this order; RewardWindow sees them in this order.
        Set(rewardWindow, "icons", Blanks("iap_coin_pack_1", "iap_coin_pack_2", "iap_special_offer_coins_1", "iap_remove_ads", "iap_carrots_doubler"));
        Btn("button_reward_exit", reward, 180, -130, rewardWindow.Exit);

        GameObject message = Window("message", canvas, 0, 0, 300, 200);
        var messageSystem = message.AddComponent<MessageSystem>();
        Set(messageSystem, "text_header", Text("text_message_header", message, 0, 60));
        Set(messageSystem, "text_message", Text("text_message", message, 0, 20));
        // The message window stores the exit button's gameObject rather than the Button.
        Set(messageSystem, "exitButton", Btn("button_message_exit", message, 130, -80, messageSystem.ExitMessage).gameObject);
    }

    #endregion

    static void BuildBoot()
    {
        // Boot has no camera, canvas or event system; it only creates the managers object and a
        // loader.
        GameObject managers = Go("managers");
        managers.AddComponent<GA_Init>();

        // A new game starts with some coins and two chicks waiting for the farm (the example's
        // levels hold no chick pickups).
        var savingScript = managers.AddComponent<SavingScript>();
        savingScript.coins = 20;
        savingScript.chicksInQueue = 2;
        // Both arrays have LastLevel + 1 = 51 slots, one per level number 0 to 50. unlockPrice
        // keeps C#'s default of zero in every slot.
        savingScript.unlockPrice = new int[LastLevel + 1];
        savingScript.revivePrice = new int[LastLevel + 1];
        // Every level's revive price is 5.
        for (int i = 0; i <= LastLevel; i++)
        {
            savingScript.revivePrice[i] = 5;
        }

        // The three audio sources are child objects of managers, and each is handed to
        // SoundManager by field name.
        var soundManager = managers.AddComponent<SoundManager>();
        Set(soundManager, "source_music", Go("music", managers).AddComponent<AudioSource>());
        Set(soundManager, "source_sfx", Go("sfx", managers).AddComponent<AudioSource>());
        Set(soundManager, "source_bunnySteps", Go("bunny_steps", managers).AddComponent<AudioSource>());
        // Three music clips in this order: farm, map, level.
        Set(soundManager, "musics", new List<AudioClip> { new AudioClip("music_farm"), new AudioClip("music_map"), new AudioClip("music_level") });
        // Each name becomes the field "sound_" + name, e.g. "collectCoin" fills sound_collectCoin.
        // A name added here therefore needs a field of exactly that name.
        foreach (string sound in new[] { "button", "otherIconDrop", "otherIconAdd", "collectCoin", "collectStar", "collectCarrot", "levelFinish", "lever", "pickLevel", "starsFillUp" })
        {
            Set(soundManager, "sound_" + sound, new AudioClip(sound));
        }

        // Three standard prices, stored in this order.
        managers.AddComponent<IAPController>().standardPrices = new List<float> { 0.99f, 1.99f, 2.99f };
        managers.AddComponent<ADSController>();

        // Only boot sets openOnStart.
        Go("loader").AddComponent<LoadingScreenControlller>().openOnStart = true;
    }

    /// <summary>
    /// Builds level n. Every level gets the same layout; only the crown index, the castle on levels
    /// 1 and 3, and the boss on levels 9 and 41 depend on n.
    /// </summary>
    static void BuildLevel(int n)
    {
        // A zero-sized canvas without an Image. Every UI element of the level is parented under
        // it.
        GameObject canvas = Ui("Canvas", null, 0, 0, 0, 0, false);
        GameObject camera = Common();
        // The level manager sits on the camera and gets the level number, a revive time of 3 and
        // 10 fireballs to spawn.
        var levelManager = camera.AddComponent<Level_Manager>();
        levelManager.levelNumber = n;
        levelManager.reviveTime = 3;
        levelManager.numberOfFireballsToSpawn = 10;
        // The fireball prefab gets speed 40 and a 3 by 3 trigger before it is handed to the level
        // manager.
        GameObject fireball = Engine.Prefab("fireball");
        var fireballScript = fireball.AddComponent<Level_Fireball>();
        fireballScript.speed = 40;
        Box(fireball, 3, 3);
        levelManager.prefab_fireball = fireball;
        // ProCamera2D must be added here, before the player is built, because the GetComponent
        // call below reads it back to add the player as a camera target.
        camera.AddComponent<ProCamera2D>();
        camera.AddComponent<ProCamera2DShake>();

        // Both the spawn point and the player start at the origin. The run's pickups start at x
        // 25.
        GameObject spawn = Go("spawn_point", null, 0, 0);
        Go("game_manager").AddComponent<GameManager>().LevelSpawnPoint = spawn;

        GameObject player = Go("player", null, 0, 0);
        player.tag = "Player";
        // PlayerLayer is assigned here and turned into a mask for the breakable block further
        // down.
        player.layer = PlayerLayer;
        player.AddComponent<Player>();
        Box(player, 4, 6, false);
        // Without the ProCamera2D added above, GetComponent would return null here and this line
        // would fail.
        camera.GetComponent<ProCamera2D>().CameraTargets.Add(player.transform);

        // The UI: HUD, tap-to-start and the windows, each button wired to its handler.
        var levelUI = canvas.AddComponent<Level_UI>();
        canvas.AddComponent<CanvasScaler>();

        // The HUD is a visible window 800 wide at y 400. Its children use the same absolute y.
        GameObject hud = Window("hud", canvas, 0, 400, 800, 40);
        var levelHUD = hud.AddComponent<Level_HUD>();
        Set(levelHUD, "panel_stars", WithAnimator(Ui("hud_stars", hud, -300, 400, 100, 30, false)));
        Set(levelHUD, "panel_texts", WithAnimator(Ui("hud_texts", hud, 0, 400, 200, 30, false)));
        // The three HUD stars sit 30 apart, at x -330, -300 and -270.
        Set(levelHUD, "star_l", WithAnimator(Ui("hud_star_l", hud, -330, 400, 10, 10, false)));
        Set(levelHUD, "star_m", WithAnimator(Ui("hud_star_m", hud, -300, 400, 10, 10, false)));
        Set(levelHUD, "star_r", WithAnimator(Ui("hud_star_r", hud, -270, 400, 10, 10, false)));
        Set(levelHUD, "text_carrots", Text("text_hud_carrots", hud, -50, 400));
        Set(levelHUD, "text_coins", Text("text_hud_coins", hud, 0, 400));
        Set(levelHUD, "text_chicks", Text("text_hud_chicks", hud, 50, 400));
        // The pause button is wired to Level_UI on the canvas, not to Level_HUD.
        Btn("button_pause", hud, 380, 400, levelUI.PauseButton);
        levelUI.panel_hud = hud;

        // Tap-to-start keeps its Image and carries an Animator. Its label is a separate child
        // whose text is set here.
        levelUI.panel_tapToStart = WithAnimator(Ui("tap_to_start", canvas, 0, -350, 200, 40));
        Text("text_tap_to_start", levelUI.panel_tapToStart, 0, -350).text = "TAP TO START";

        // The pause, revive, game-over and victory windows all start hidden and are stored in
        // Level_UI's panel fields.
        GameObject pause = Hidden(Window("window_pause", canvas));
        Btn("button_resume", pause, -100, -100, levelUI.ResumeButton);
        Btn("button_pause_home", pause, 100, -100, levelUI.HomeButton);
        levelUI.panel_pause = pause;

        GameObject revive = Hidden(Window("window_revive", canvas));
        var reviveWindow = revive.AddComponent<Level_UI_Window_Revive>();
        Set(reviveWindow, "text_continuePrice", Text("text_revive_price", revive, 0, 100));
        Set(reviveWindow, "text_carrots", Text("text_revive_carrots", revive, 0, 60));
        Set(reviveWindow, "slider_time", Ui("slider_revive_time", revive, 0, 20, 200, 10, false).AddComponent<Slider>());
        // The revive window stores the Button components themselves, whereas the game-over window
        // stores gameObjects.
        Set(reviveWindow, "button_reviveCarrots", Btn("button_revive_carrots", revive, -100, -100, reviveWindow.ReviveByCarrots));
        Set(reviveWindow, "button_reviveADS", Btn("button_revive_ad", revive, 100, -100, reviveWindow.ButtonReviveAD));
        levelUI.panel_revive = revive;

        GameObject gameOver = Hidden(Window("window_gameover", canvas));
        var gameOverWindow = gameOver.AddComponent<Level_UI_Window_GameOver>();
        // Three purchase buttons in a row at x -150, 0 and 150. The two price labels below sit
        // under the last two.
        Set(gameOverWindow, "noAdsButton", Btn("button_noads", gameOver, -150, 50, gameOverWindow.NoADS).gameObject);
        Set(gameOverWindow, "carrotsDoublerButton", Btn("button_doubler", gameOver, 0, 50, gameOverWindow.CarrotsDoubler).gameObject);
        Set(gameOverWindow, "otheriAPButton", Btn("button_other_iap", gameOver, 150, 50, gameOverWindow.OtherIAP).gameObject);
        Set(gameOverWindow, "text_carrotsDoublerPrice", Text("text_doubler_price", gameOver, 0, 20));
        Set(gameOverWindow, "text_otheriAPPrice", Text("text_other_iap_price", gameOver, 150, 20));
        Btn("button_gameover_restart", gameOver, -150, -100, gameOverWindow.Restart);
        Btn("button_gameover_home", gameOver, 0, -100, gameOverWindow.Home);
        Btn("button_gameover_idle", gameOver, 150, -100, gameOverWindow.Idle);
        levelUI.panel_gameOver = gameOver;

        GameObject victory = Hidden(Window("window_victory", canvas));
        var victoryWindow = victory.AddComponent<Level_UI_Window_Victory>();
        Set(victoryWindow, "star_l", WithAnimator(Ui("victory_star_l", victory, -60, 100, 20, 20, false)));
        Set(victoryWindow, "star_m", WithAnimator(Ui("victory_star_m", victory, 0, 110, 20, 20, false)));
        Set(victoryWindow, "star_r", WithAnimator(Ui("victory_star_r", victory, 60, 100, 20, 20, false)));
        Set(victoryWindow, "text_carrots", Text("text_victory_carrots", victory, -100, 40));
        Set(victoryWindow, "text_chicks", Text("text_victory_chicks", victory, 0, 40));
        Set(victoryWindow, "text_coins", Text("text_victory_coins", victory, 100, 40));
        Set(victoryWindow, "x2ADButton", Btn("button_x2_carrots", victory, 0, -40, victoryWindow.X2CarrotsbyAD));
        Btn("button_victory_restart", victory, -150, -100, victoryWindow.Restart);
        Btn("button_victory_home", victory, 0, -100, victoryWindow.Home);
        Btn("button_victory_next", victory, 150, -100, victoryWindow.NextLevel);
        levelUI.panel_victory = victory;

        // Along the player's run (y 0): the pickups, a lever with its doors, a checkpoint, the
        // castle on levels 1 and 3, and the finish flag.
        Pickup<Level_Collectibles_Star>("star_0", null, 25);
        // Pickups are 10 apart along y 0, from x 25 to 85. Each is an animated 3 by 3 trigger
        // built by Pickup.
        Pickup<Level_Collectibles_Star>("star_1", null, 35);
        Pickup<Level_Collectibles_Star>("star_2", null, 45);
        Pickup<Level_Collectibles_Carrot>("carrot", null, 55);
        Pickup<Level_Collectibles_Coin>("coin", null, 65);
        // The crown's idx is the level number, so each level's crown carries a different index.
        var crown = Pickup<Level_Collectibles_Crown>("crown", null, 75);
        crown.idx = n;
        crown.sunRay = Go("sun_ray", crown.gameObject, 75, 0);
        // The moving coin is a child of the path object. Its movement points run from (85, 0) up
        // to (85, 4), and the coin itself is flagged as moving.
        GameObject movingPath = Go("moving_coins", null, 85, 0);
        movingPath.AddComponent<CollectibleMovement>().points = new List<Vector2> { new Vector2(85, 0), new Vector2(85, 4) };
        Pickup<Level_Collectibles_Coin>("moving_coin", movingPath, 85).moving = true;

        // The lever starts with leverState true. It owns the doors object at (95, 40), whose
        // single solid 4 by 20 door starts with the closed sprite.
        GameObject lever = WithAnimator(Go("lever", null, 95, 0));
        Box(lever, 2, 6);
        var leverController = lever.AddComponent<LeverController>();
        leverController.leverState = true;
        leverController.sprite_door_open = Blank("door_open");
        leverController.sprite_door_closed = Blank("door_closed");
        leverController.doors = Go("doors", null, 95, 40);
        GameObject door = Go("door", leverController.doors, 95, 40);
        door.AddComponent<SpriteRenderer>().sprite = leverController.sprite_door_closed;
        Box(door, 4, 20, false);

        // The checkpoint at x 105 is a 2 by 10 trigger with spawn direction 1.
        GameObject checkpoint = Go("checkpoint", null, 105, 0);
        checkpoint.AddComponent<Checkpoint>().spawnDirection = 1;
        Box(checkpoint, 2, 10);

        // Only levels 1 and 3 have a castle, and BuildCastle picks its scripts by these same two
        // numbers.
        if (n == 1 || n == 3)
        {
            BuildCastle(n, canvas);
        }

        // The finish flag at x 200 owns three fireworks at x 200, 210 and 220, 30 units up. Each
        // starts inactive and has an activation time of 5.
        GameObject flag = WithAnimator(Go("finish_flag", null, 200, 0));
        Box(flag, 4, 20);
        var finishFlag = flag.AddComponent<Level_FinishFlag>();
        for (int i = 0; i < 3; i++)
        {
            // Each firework is stored in finishFlag's field firework_0, firework_1 or firework_2
            // by name.
            GameObject firework = Inactive(WithAnimator(Go("firework_" + i, flag, 200 + 10 * i, 30)));
            firework.AddComponent<ParticleController>().setactiveTime = 5;
            Set(finishFlag, "firework_" + i, firework);
        }

        // Beside the run (y 100), where the player is put: the kill zone, a cannon shooting left
        // toward a wall that takes its fireballs back, a fire wheel and a breakable block.
        GameObject killZone = Go("kill_zone", null, 0, 100);
        // The kill zone is a 10 by 4 trigger at the origin's x, 100 units above the run.
        killZone.AddComponent<Level_KillPlayer>();
        Box(killZone, 10, 4);

        // The cannon at x 160 fires in direction -1 with a 1-second cooldown.
        GameObject cannon = WithAnimator(Go("cannon", null, 160, 100));
        var canon = cannon.AddComponent<Level_Canon>();
        Set(canon, "direction", -1);
        Set(canon, "coolDown", 1f);
        // The wall is a solid 2 by 10 box tagged Floor, spanning y 106 to 116 at x 40.
        GameObject wall = Go("wall", null, 40, 111);
        wall.tag = "Floor";
        Box(wall, 2, 10, false);

        // The wheel rotates in direction 1 at a speed of 90.
        GameObject wheel = Go("fire_wheel", null, 200, 100);
        var fireWheel = wheel.AddComponent<Level_FireWheel>();
        Set(fireWheel, "rotationDir", 1);
        Set(fireWheel, "rotationSpeed", 90f);
        fireWheel.fireballs = new List<GameObject>();
        // Two fireballs on the rim and one on the hub.
        foreach (float x in new[] { 210f, 190f, 200f })
        {
            // Each name uses the list's count before the Add, so the balls are numbered 0, 1 and 2
            // in creation order. The balls at 210 and 190 are 10 from the hub at 200.
            GameObject ball = Go("wheel_fireball_" + fireWheel.fireballs.Count, wheel, x, 100);
            ball.AddComponent<Level_KillPlayer>();
            Box(ball, 3, 3);
            fireWheel.fireballs.Add(ball);
        }

        GameObject block = Go("breakable_block", null, 300, 100);
        Box(block, 10, 10);
        // A mask with only bit 8 set, i.e. 256, matching the player's layer.
        block.AddComponent<Level_DestructionBlock>().player_layer = 1 << PlayerLayer;

        // The boss exists only on levels 9 and 41, placed at x -50, behind the spawn.
        if (n == 9 || n == 41)
        {
            GameObject boss = Go("boss_1", null, -50, 0);
            boss.AddComponent<Boss_1>();
            boss.AddComponent<Health>().health = 100;
            // The slider's maximum of 100 matches the boss's starting health of 100, so the slider
            // starts full-scale.
            Slider slider = Ui("slider_boss_health", canvas, 0, 370, 200, 10, false).AddComponent<Slider>();
            slider.maxValue = 100;
            boss.AddComponent<HealthSliderController>().sliderHealth = slider;
        }
        // Called last, so the shared windows are created after everything else on this canvas.
        Overlays(canvas);
    }

    /// <summary>
    /// Puts an animated 3 by 3 trigger at (x, 0) and returns the added script, so callers can set
    /// its fields, as with the crown and the moving coin.
    /// </summary>
    static T Pickup<T>(string name, GameObject parent, float x) where T : MonoBehaviour
    {
        GameObject go = WithAnimator(Go(name, parent, x, 0));
        Box(go, 3, 3);
        return go.AddComponent<T>();
    }

    // The castle cut-scene: its trigger, the black bars with the dialogue, and the hidden boss.
    static void BuildCastle(int n, GameObject canvas)
    {
        // The castle trigger is 2 by 20 at x 115, between the checkpoint and the finish flag. The
        // boss starts inactive further on, at x 250.
        GameObject castle = Go("castle", null, 115, 0);
        Box(castle, 2, 20);
        GameObject boss = Inactive(Go("castle_boss", null, 250, 0));
        // The black bars cover the full 800 by 600 and own both the speaker image and the dialogue
        // text.
        GameObject bars = WithAnimator(Ui("black_bars", canvas, 0, 0, 800, 600, false));
        GameObject speaker = Ui("image_speaker", bars, -300, -250, 60, 60, false);
        speaker.AddComponent<Image>();
        TextMeshProUGUI text = Text("text_dialogue", bars, 0, -250);
        // Called only for levels 1 and 3, so the else branch serves level 3.
        if (n == 1)
        {
            Castle<DialogueControllerBoss1, CutScene_lvl_1_castle>(castle, boss, bars, speaker, text);
        }
        else
        {
            Castle<DialogueControllerBoss3, CutScene_lvl_3_castle>(castle, boss, bars, speaker, text);
        }
    }

    /// <summary>
    /// Attaches the dialogue script to the bars and the cut-scene script to the castle, then fills
    /// both by field name. The two scripts get the same fields whichever pair of types is passed.
    /// </summary>
    static void Castle<TDialogue, TCutScene>(GameObject castle, GameObject boss, GameObject bars, GameObject speaker, TextMeshProUGUI text)
        where TDialogue : MonoBehaviour where TCutScene : MonoBehaviour
    {
        // The speaker sprites are in the order boss, then bunny.
        var dialogue = bars.AddComponent<TDialogue>();
        Set(dialogue, "go_image_speaker", speaker);
        Set(dialogue, "text_dialogue", text);
        Set(dialogue, "sprites_speaker", Blanks("speaker_boss", "speaker_bunny"));
        var cutScene = castle.AddComponent<TCutScene>();
        Set(cutScene, "blackBars", bars);
        Set(cutScene, "boss", boss);
    }

    static void BuildMap()
    {
        // The map's canvas, like the level's, is zero-sized and has no Image.
        GameObject canvas = Ui("Canvas", null, 0, 0, 0, 0, false);
        Common();

        // The flags, children of the storage in level order: world 0 holds levels 0 to 2, world 1
        // levels 3 to 9, world 2 level 10 on; the last level of a world is a boss flag.
        var storage = Go("waypoints").AddComponent<Menu_WaypointStorage>();
        storage.waypoints = new List<GameObject>();
        // Twelve flags, 25 apart from x -100 to 175. They are added as children in level order,
        // and each carries its level number.
        for (int i = 0; i <= 11; i++)
        {
            GameObject flag = WithAnimator(Go("flag_" + i, storage.gameObject, -100 + 25 * i, 0));
            flag.tag = "menu_waypoint";
            Box(flag, 8, 8);
            var waypoint = flag.AddComponent<Menu_WaypointController>();
            waypoint.lvlNumber = i;
            // Maps the flag index to its world, e.g. i 5 gives world 1 and i 10 gives world 2.
            waypoint.worldNumber = i <= 2 ? 0 : i <= 9 ? 1 : 2;
            // flagType 1 marks flags 2 and 9; every other flag, including 10 and 11, gets 0.
            Set(waypoint, "flagType", i == 2 || i == 9 ? 1 : 0);
            Set(waypoint, "text_lvlNumber", Text("text_flag_" + i, flag, -100 + 25 * i, 8));
            Set(waypoint, "star_empty", Blank("star_empty"));
            Set(waypoint, "starfull", Blank("star_full"));
            // Each flag's three stars sit at x offsets -3, 0 and +3, at heights 6, 7 and 6.
            waypoint.star_l = Go("flag_" + i + "_star_l", flag, -103 + 25 * i, 6);
            waypoint.star_m = Go("flag_" + i + "_star_m", flag, -100 + 25 * i, 7);
            waypoint.star_r = Go("flag_" + i + "_star_r", flag, -97 + 25 * i, 6);
            foreach (GameObject star in new[] { waypoint.star_l, waypoint.star_m, waypoint.star_r })
            {
                // Each star gets its own empty-star placeholder.
                star.AddComponent<SpriteRenderer>().sprite = Blank("star_empty");
            }
        }

        // The bunny is a 2 by 2 trigger tagged menu_bunny. It rests 3 units above a waypoint and
        // owns a dust particle object.
        GameObject bunny = Go("bunny");
        bunny.tag = "menu_bunny";
        Box(bunny, 2, 2);
        var bunnyController = bunny.AddComponent<Menu_BunnyController>();
        bunnyController.bunnyYPosOnWaypoint = 3;
        GameObject dust = Go("bunny_dust", bunny);
        dust.AddComponent<ParticleSystem>();
        Set(bunnyController, "particle_object", dust);

        // Level selection gets the bunny's controller, the play and no-ads buttons, and the hand.
        var lvlSelection = Go("lvl_selection").AddComponent<Menu_LvlSelection>();
        Set(lvlSelection, "bunny", bunnyController);
        lvlSelection.button_play = Btn("button_play", canvas, 0, -250, lvlSelection.Button_Play).gameObject;
        lvlSelection.button_noads = Btn("button_map_noads", canvas, 380, 300, lvlSelection.Button_NoADS).gameObject;
        lvlSelection.hand = Ui("hand", canvas, 0, -300, 20, 20, false);
        var handMovement = lvlSelection.hand.AddComponent<MenuObjectMovement>();
        // The hand moves between y -300 and -220. Its two idle positions sit 5 above and 5 below
        // the end point.
        Set(handMovement, "origPos", new Vector2(0, -300));
        Set(handMovement, "endPos", new Vector2(0, -220));
        Set(handMovement, "idlePos1", new Vector2(0, -215));
        Set(handMovement, "idlePos2", new Vector2(0, -225));

        // The unlock window starts hidden. Its ad image and dots image occupy the same spot,
        // (-100, -70).
        GameObject unlock = Hidden(Window("window_unlock", canvas));
        var unlockWindow = unlock.AddComponent<Menu_WindowUnlockLvl>();
        Set(unlockWindow, "text_level", Text("text_unlock_level", unlock, 0, 100));
        unlockWindow.adButton = Btn("button_unlock_ad", unlock, -100, -100, unlockWindow.WatchAD);
        unlockWindow.img_ad = Ui("img_ad", unlock, -100, -70, 20, 20, false);
        unlockWindow.img_dots = Ui("img_dots", unlock, -100, -70, 20, 20, false);
        Btn("button_unlock_previous", unlock, 100, -100, unlockWindow.PlayPreviousLevel);
        Btn("button_unlock_exit", unlock, 180, 130, unlockWindow.Exit);

        GameObject settings = Window("window_settings", canvas);
        // The language panel is a hidden child window of settings.
        GameObject languagePanel = Hidden(Window("panel_language", settings, 0, 0, 200, 200));
        var settingsWindow = settings.AddComponent<Menu_Window_Settings>();
        settingsWindow.languagePanel = languagePanel;
        settingsWindow.sprite_toggle_on = Blank("toggle_on");
        settingsWindow.sprite_toggle_off = Blank("toggle_off");
        settingsWindow.text_version = Text("text_version", settings, 0, 130);
        settingsWindow.text_language = Text("text_language", settings, 0, 100);
        Set(settingsWindow, "img_button_music", Btn("button_music", settings, -150, 50, settingsWindow.SetMusicVolume).GetComponent<Image>());
        Set(settingsWindow, "img_button_sfx", Btn("button_sfx", settings, -150, 0, settingsWindow.SetSFXVolume).GetComponent<Image>());
        Btn("button_restore", settings, 150, 50, settingsWindow.RestorePurchases);
        Btn("button_mail", settings, 150, 0, settingsWindow.Mail);
        Btn("button_twitter", settings, 150, -50, settingsWindow.Twitter);
        Btn("button_website", settings, 150, -100, () => settingsWindow.OpenURL("https://example.com"));
        Btn("button_language", settings, -150, -50, settingsWindow.LanguageWindowOpen);
        // The language close button is a child of the language panel. The open button belongs to
        // the settings window itself.
        Btn("button_language_close", languagePanel, 80, 80, settingsWindow.LanguageWindowClose);
        Btn("button_settings_exit", settings, 180, 130, settingsWindow.ExitWindow);
        // The button that opens settings sits on the canvas, outside the settings window.
        Btn("button_settings", canvas, -380, 300, settingsWindow.ShowWindow);

        // The debug panel is a plain rectangle without an Image. Its six lock labels step down 10
        // at a time from y -150.
        GameObject debug = Ui("panel_debug", canvas, -300, -200, 150, 150, false);
        var debugFunctions = debug.AddComponent<DebugFunctions>();
        debugFunctions.text_completed_lvls = Text("text_debug_completed", debug, -300, -140);
        debugFunctions.text_unlocked_lock_0 = Text("text_debug_lock_0", debug, -300, -150);
        debugFunctions.text_unlocked_lock_1 = Text("text_debug_lock_1", debug, -300, -160);
        debugFunctions.text_unlocked_lock_2 = Text("text_debug_lock_2", debug, -300, -170);
        debugFunctions.text_unlocked_lock_3 = Text("text_debug_lock_3", debug, -300, -180);
        debugFunctions.text_unlocked_lock_4 = Text("text_debug_lock_4", debug, -300, -190);
        debugFunctions.text_unlocked_lock_5 = Text("text_debug_lock_5", debug, -300, -200);
        Btn("button_debug_complete", debug, -340, -240, debugFunctions.CompleteLvl);
        Btn("button_debug_unlock_1", debug, -300, -240, () => debugFunctions.UnlockLock(1));
        Btn("button_debug_admob", debug, -260, -240, debugFunctions.SetAdmobActive);
        Btn("button_debug_unityads", debug, -260, -270, debugFunctions.SetUnityADSActive);
        // Called last on the map canvas, as in the other scenes.
        Overlays(canvas);
    }

    static void BuildFarm()
    {
        // The farm is built in an order that matters. The chick prefab and houses are created
        // before Idle_UI, Idle_UI before the food panel, and the camera comes from Common only
        // after the food panel.
        GameObject canvas = Ui("Canvas", null, 0, 0, 0, 0, false);
        // The floor's top (y -116.5) is where a chick stands at y -114.5, as Idle_ChickController
        // places one.
        GameObject floor = Go("floor", null, 200, -166.5f);
        floor.tag = "Floor";
        // The floor is 1000 wide, centred on x 200, so it spans x -300 to 700 and lies under all
        // three houses at x 0, 200 and 400.
        Box(floor, 1000, 100, false);

        // The chick prefab gets a sprite, a fully frozen body, an animator, a solid 4 by 4 box and
        // its controller.
        GameObject chick = Engine.Prefab("chick");
        chick.AddComponent<SpriteRenderer>();
        chick.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        chick.AddComponent<Animator>();
        Box(chick, 4, 4, false);
        var chickController = chick.AddComponent<Idle_ChickController>();
        // The heart starts inactive and is a child of the chick.
        Set(chickController, "heart", Inactive(WithAnimator(Go("heart", chick))));
        Set(chickController, "move_speed", 10f);
        Set(chickController, "fly_height", 50f);
        // The ground check sits 2 below the chick's centre, at the bottom edge of its 4-tall box,
        // as a 2 by 2 trigger.
        GameObject groundCheck = Go("ground_check", chick, 0, -2);
        groundCheck.AddComponent<Idle_ChickGroundCheck>();
        Box(groundCheck, 2, 2);

        // The chick and building lists start empty, and the three houses are appended in index
        // order.
        var idleController = Go("idle_controller").AddComponent<Idle_Controller>();
        idleController.buildings = new List<Idle_HouseController>();
        idleController.chicks = new List<Idle_ChickController>();
        Set(idleController, "prefab_chick", chick);
        Set(idleController, "prefab_heart", WithAnimator(Engine.Prefab("heart_fx")));

        for (int i = 0; i < 3; i++)
        {
            idleController.buildings.Add(BuildHouse(i));
        }

        // Idle_UI loads the saved state at its Start: after the chicks' and houses' Starts, before
        // the food panel's.
        var idleUI = Go("idle_ui").AddComponent<Idle_UI>();

        // The food panel: 16 slots, and the refill panel beside them.
        GameObject foodPanel = WithAnimator(Ui("food_panel", canvas, 0, 150, 130, 130, false));
        // The refill time starts at 30.
        var food = foodPanel.AddComponent<Idle_UIFoodPanel>();
        food.refillTimeStart = 30;
        food.foodSlots = new List<GameObject>();
        for (int i = 0; i < 16; i++)
        {
            // Lays the 16 slots in a 4 by 4 grid, 30 apart. Columns come from i % 4 and rows from
            // i / 4; e.g. slot 5 is at x -45 + 30 = -15, y 195 - 30 = 165.
            GameObject slot = WithAnimator(Ui("food_slot_" + i, foodPanel, -45 + 30 * (i % 4), 195 - 30 * (i / 4), 25, 25));
            slot.tag = "food_slot";
            slot.AddComponent<Idle_UI_FoodCollectSlot>();
            food.foodSlots.Add(slot);
        }
        // The refill panel starts inactive and owns the refill slider, the time label and the ad
        // button.
        food.refillPanel = Inactive(Ui("refill_panel", foodPanel, 150, 150, 100, 100, false));
        food.slider_refillTime = Ui("slider_refill_time", food.refillPanel, 150, 180, 80, 10, false).AddComponent<Slider>();
        food.text_refillTime = Text("text_refill_time", food.refillPanel, 150, 160);
        food.button_refill_ad = Btn("button_refill_ad", food.refillPanel, 150, 120, food.RefillByAD);

        // The camera gets three stops at x 0, 200 and 400, the same x positions BuildHouse gives
        // houses 0 to 2.
        GameObject camera = Common();
        Set(camera.AddComponent<CameraMovementMenu>(), "stops", new List<float> { 0, 200, 400 });

        // The new-building window gets its price label, chick and carrot labels, and buy and exit
        // buttons.
        GameObject newBuilding = Window("window_new_building", canvas);
        var panelNewBuilding = newBuilding.AddComponent<Idle_PanelNewBuilding>();
        Set(panelNewBuilding, "text_button_buy", Text("text_new_building_price", newBuilding, 0, -70));
        Set(panelNewBuilding, "text_upgrade_chicks", Text("text_new_building_chicks", newBuilding, -50, 50));
        Set(panelNewBuilding, "text_upgrade_diamonds", Text("text_new_building_carrots", newBuilding, 50, 50));
        Btn("button_buy_building", newBuilding, 0, -100, panelNewBuilding.Button_BuyBuilding);
        Btn("button_new_building_exit", newBuilding, 180, 130, panelNewBuilding.Exit);

        // The small message keeps its Image. It gets its script and an exit button wired to it.
        GameObject smallMessage = Ui("small_message", canvas, 300, -250, 150, 60);
        Btn("button_small_message_exit", smallMessage, 360, -230, smallMessage.AddComponent<MessageSystemSmall>().Exit);

        // The intro receives the floor, which the cut-scene chick's ground check is given.
        BuildIntro(canvas, floor);

        GameObject top = Ui("panel_top", canvas, 0, 300, 800, 40, false);
        Set(idleUI, "text_coins", Text("text_coins", top, -100, 300));
        Set(idleUI, "text_chicks", Text("text_chicks", top, 0, 300));
        Set(idleUI, "text_carrots", Text("text_carrots", top, 100, 300));
        idleUI.panel_uiTop = top;
        idleUI.panel_newBuilding = newBuilding;
        idleUI.panel_Idle = Ui("panel_idle", canvas, 0, 0, 800, 600, false);
        idleUI.panel_Idle.AddComponent<CanvasGroup>();
        // The two popup targets are small rectangles in the top bar, at x -200 and x 100.
        idleUI.popupTarget_buyFood = Ui("popup_target_food", top, -200, 300, 10, 10, false);
        idleUI.popupTarget_claimDiamonds = Ui("popup_target_carrots", top, 100, 300, 10, 10, false);
        idleUI.panel_smallMessage_idleTutorial = smallMessage;
        idleUI.hand_buyBuilding = Inactive(Ui("hand_buy_building", canvas, 0, -40, 20, 20, false));
        // The food popup's third time step is 1/60, about 0.0167.
        idleUI.prefab_food_popup = Engine.Prefab("food_popup");
        var foodPopup = idleUI.prefab_food_popup.AddComponent<FoodPopup>();
        foodPopup.radiusMin = 10;
        foodPopup.radiusMax = 20;
        foodPopup.smoothTime_1 = 0.1f;
        foodPopup.maxSpeed_1 = 1000;
        foodPopup.deltaTime_1 = 1 / 60f;
        foodPopup.phase2_startSpeed = 1;
        foodPopup.phase2_speed_step = 1;
        idleUI.prefab_coin_popup = Engine.Prefab("coin_popup");
        idleUI.prefab_coin_popup.AddComponent<CoinPopup>();
        idleUI.prefab_carrot_popup = Engine.Prefab("carrot_popup");
        idleUI.prefab_carrot_popup.AddComponent<CarrotPopup>();
        // Built with no handler, so clicking it does nothing; Idle_UI gets the Button by field
        // name.
        Set(idleUI, "button_buyfoodAD", Btn("button_buy_food_ad", canvas, -300, 250, null));
        Btn("button_arrow_left", canvas, -380, 0, idleUI.ArrowLeft);
        Btn("button_arrow_right", canvas, 380, 0, idleUI.ArrowRight);
        Btn("button_farm_play", canvas, 300, -300, idleUI.Button_Play);
        Btn("button_farm_second", canvas, 200, -300, idleUI.Button_Ikea);
        // Called last on the farm canvas.
        Overlays(canvas);
    }

    /// <summary>
    /// House i is placed at x = 200i and y -110. Its cameraPosIDX of i selects the camera stop at
    /// the same x.
    /// </summary>
    static Idle_HouseController BuildHouse(int i)
    {
        float x = 200 * i, y = -110;
        GameObject house = Go("house_" + i, null, x, y);
        var controller = house.AddComponent<Idle_HouseController>();
        controller.idx = i;
        controller.cameraPosIDX = i;
        // Unlock stages 0, 2 and 4 and upgrade prices 10, 20 and 30 for houses 0 to 2.
        controller.stagesToUnlock = 2 * i;
        controller.upgrade_price = 10 * (i + 1);
        controller.building_name = "house " + i;

        // The building sprite starts inactive and owns a SpriteRenderer and a SpriteFlasher. The
        // controller gets five house sprites in order.
        GameObject sprite = Inactive(Go("house_" + i + "_sprite", house, x, y));
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<SpriteFlasher>();
        Set(controller, "building_sprite", sprite);
        Set(controller, "sprites_house", Blanks("house_1", "house_2", "house_3", "house_4", "house_5"));

        // The info panel starts inactive, 60 above the house. Its labels and two sliders step down
        // from y + 70 to y + 50.
        GameObject info = Inactive(Ui("house_" + i + "_info", house, x, y + 60, 60, 20, false));
        Set(controller, "panel_info", info);
        Set(controller, "text_lvl", Text("text_house_" + i + "_lvl", info, x, y + 70));
        Set(controller, "text_chicks_amount", Text("text_house_" + i + "_chicks", info, x, y + 65));
        Set(controller, "text_carrots_per_cycle", Text("text_house_" + i + "_carrots", info, x, y + 60));
        Set(controller, "slider_lvl", Ui("slider_house_" + i + "_lvl", info, x, y + 55, 40, 4, false).AddComponent<Slider>());
        Set(controller, "slider_carrots", Ui("slider_house_" + i + "_carrots", info, x, y + 50, 40, 4, false).AddComponent<Slider>());
        Btn("button_house_" + i + "_more", info, x + 40, y + 60, controller.Button_ExtendPanel);

        // The extended panel starts inactive, 90 above the house, with its upgrade price and gain
        // labels and the upgrade button.
        GameObject more = Inactive(Ui("house_" + i + "_more", house, x, y + 90, 60, 20, false));
        WithAnimator(Go("house_" + i + "_more_anim", more, x, y + 90));
        Set(controller, "panel_info_more", more);
        Set(controller, "text_button_upgrade", Text("text_house_" + i + "_upgrade_price", more, x, y + 95));
        Set(controller, "text_upgrade_chicks", Text("text_house_" + i + "_upgrade_chicks", more, x - 20, y + 85));
        Set(controller, "text_upgrade_carrots", Text("text_house_" + i + "_upgrade_carrots", more, x + 20, y + 85));
        Btn("button_house_" + i + "_upgrade", more, x, y + 110, controller.Button_Upgrade);

        // The slot object sits on the house's own position.
        Set(controller, "slot", Go("house_" + i + "_slot", house, x, y));
        GameObject claim = Inactive(Go("house_" + i + "_claim_carrot", house, x + 30, y + 30));
        GameObject diamond = WithAnimator(Go("house_" + i + "_diamond", claim, x + 30, y + 30));
        Box(diamond, 10, 10);
        // The diamond's controller field receives the house's GameObject. The diamond is a child
        // of the inactive claim object, 30 right of and 30 above the house.
        Set(diamond.AddComponent<Idle_DiamondController>(), "controller", house);
        Set(controller, "claim_carrot", claim);

        // The plus button's gameObject is stored. The sign image and sign text are its children.
        controller.button_plus = Btn("button_house_" + i + "_plus", house, x, y + 40, controller.ButtonNewBuilding).gameObject;
        Set(controller, "image_icon_sign", Ui("house_" + i + "_sign", controller.button_plus, x, y + 20, 20, 10, false).AddComponent<Image>());
        Set(controller, "text_sign", Text("text_house_" + i + "_sign", controller.button_plus, x, y + 15));
        Set(controller, "sprite_icon_lock", Blank("icon_lock"));
        Set(controller, "sprite_icon_add", Blank("icon_add"));
        return controller;
    }

    // The intro: nine scenes, the speakers and their texts, the scene-8 bunny and chick mom; and a
    // cut-scene chick hopping by the floor.
    static void BuildIntro(GameObject canvas, GameObject floor)
    {
        // The intro canvas starts inactive and owns the black bars, both speakers and both
        // dialogue texts.
        GameObject introCanvas = Inactive(Ui("intro_canvas", canvas, 0, 0, 800, 600, false));
        var intro = Go("intro").AddComponent<Cutscene_intro>();
        Set(intro, "canvas", introCanvas);
        Set(intro, "blackBars", WithAnimator(Ui("intro_black_bars", introCanvas, 0, 0, 800, 600, false)));
        GameObject left = Ui("intro_speaker_left", introCanvas, -300, -250, 60, 60, false);
        left.AddComponent<Image>();
        GameObject right = Ui("intro_speaker_right", introCanvas, 300, -250, 60, 60, false);
        right.AddComponent<Image>();
        Set(intro, "go_image_speaker_left", left);
        Set(intro, "go_image_speaker_right", right);
        Set(intro, "text_dialogue_left", Text("text_intro_left", introCanvas, -150, -250));
        Set(intro, "text_dialogue_right", Text("text_intro_right", introCanvas, 150, -250));
        Set(intro, "sprites_speaker_left", Blanks("speaker_bunny", "speaker_bunny_sad", "speaker_bunny_angry"));
        Set(intro, "sprites_speaker_right", Blanks("speaker_chick_mom", "speaker_chick_mom_sad"));
        intro.scenes = new List<GameObject>();
        // Nine scenes at y 1000, all inactive. All nine must exist before the lines below index
        // scenes 7 and 8.
        for (int i = 0; i < 9; i++)
        {
            intro.scenes.Add(Inactive(Go("intro_scene_" + i, null, 0, 1000)));
        }
        // The background, bunny, dust and chick mom are children of those scenes, so they stay
        // hidden until their scene is activated.
        GameObject background = Go("intro_scene_7_background", intro.scenes[7], 0, 1000);
        background.AddComponent<SpriteRenderer>();
        Set(intro, "scene_7_background", background);
        Set(intro, "scene_8_bunny", WithAnimator(Go("intro_bunny", intro.scenes[8], -50, 1000)));
        GameObject dust = Go("intro_bunny_dust", intro.scenes[8], -50, 1000);
        dust.AddComponent<ParticleSystem>();
        Set(intro, "scene_8_bunnyParticle", dust);
        Set(intro, "scene_8_chick_mom", WithAnimator(Go("intro_chick_mom", intro.scenes[8], 50, 1000)));
        // The start button is on the main canvas, since the intro canvas is inactive at first. The
        // skip button lives inside the intro canvas.
        Btn("button_intro", canvas, -200, -300, intro.StartIntro);
        Btn("button_intro_skip", introCanvas, 350, 250, intro.SkipCutScene);

        // The cut-scene chick's body has no constraints set, unlike the frozen farm chick. Its
        // 4-tall box spans y -107 to -103, which is 9.5 above the floor's top at -116.5.
        GameObject chick = Go("cutscene_chick", null, -50, -105);
        chick.AddComponent<SpriteRenderer>();
        chick.AddComponent<Rigidbody2D>();
        chick.AddComponent<Animator>();
        Box(chick, 4, 4, false);
        var chickController = chick.AddComponent<CutsceneChickController>();
        Set(chickController, "move_speed", 10f);
        Set(chickController, "fly_height", 50f);
        // The ground check sits at the chick's lower edge, y -107, and is handed the floor object
        // directly.
        GameObject groundCheck = Go("cutscene_chick_ground_check", chick, -50, -107);
        groundCheck.AddComponent<CutsceneChickGroundCheck>().floor = floor;
        Box(groundCheck, 2, 2);
    }
}
