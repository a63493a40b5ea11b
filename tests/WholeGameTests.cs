/*
 * Runs the game across scenes and runs: boot, saving and loading, store purchases, ads, messages,
 * the intro and button sounds. The tests flip switches on the store and ad network
 * (ApprovePurchases, SkipRewarded, RewardedLoaded) and on Application.platform, then check what
 * the game saves and shows. NewRun starts a fresh run that keeps what was saved, so G2 can load
 * its data back with LoadAllData after a new Boot.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class WholeGameTests : GameTest
{
    [Fact]
    public void G1_the_boot_scene_wakes_the_managers_and_opens_the_farm_after_0_6_s()
    {
        Boot();
        Assert.NotNull(SoundManager.Instance);
        Assert.NotNull(IAPController.Instance);
        Assert.NotNull(ADSController.Instance);
        // Boot alone wakes the sound, purchase and ad managers and sends Initialize as the first
        // analytics event.
        Assert.Equal("Initialize", GameAnalytics.events.First());
        SavingScript savingScript = Save;

        // The farm, scene 1, loads between 0.5 s and 0.7 s after boot, and both the same
        // SavingScript and the managers object carry over.
        Engine.Run(0.5f);
        Assert.Equal(0, Scene);
        Engine.Run(0.2f);
        Assert.Equal(1, Scene);
        Assert.Same(savingScript, Save);
        Assert.NotNull(Engine.Find("managers"));
    }

    [Fact]
    public void G2_saved_state_comes_back_in_a_new_run()
    {
        Boot();
        Save.coins = 11;
        Save.carrots = 12;
        Save.food = 13;
        Save.chicks = 2;
        Save.chicksInQueue = 3;
        Save.completedLvls = 4;
        Save.targetLvl = 3;
        Save.activeLvl = 2;
        Save.actualPlayingLvl = 3;
        Save.housesLvl = 5;
        Save.idlePanelOpenedCount = 1;
        Save.removedADS = 1;
        Save.carrotDoubler_iap = 1;
        Save.musicMuted = 1;
        Save.sfxMuted = 1;
        Save.openMapFromIdle = true;
        Save.unlockedLocks[1] = 1;
        Save.crownsUnlocked[3] = 1;
        Save.starsCollected[2] = 3;
        // SaveAllData writes every field set above, and then a new run boots and loads them back.
        Save.SaveAllData();

        NewRun();
        Boot();
        Save.LoadAllData();
        // Values compare in the order of the second array, from coins to sfxMuted.
        Assert.Equal(new[] { 11, 12, 13, 2, 3, 4, 3, 2, 3, 5, 1, 1, 1, 1, 1 }, new[] { Save.coins, Save.carrots, Save.food, Save.chicks, Save.chicksInQueue, Save.completedLvls, Save.targetLvl, Save.activeLvl, Save.actualPlayingLvl, Save.housesLvl, Save.idlePanelOpenedCount, Save.removedADS, Save.carrotDoubler_iap, Save.musicMuted, Save.sfxMuted });
        Assert.True(Save.openMapFromIdle);
        Assert.Equal(1, Save.unlockedLocks[1]);
        Assert.Equal(1, Save.crownsUnlocked[3]);
        Assert.Equal(3, Save.starsCollected[2]);
        Assert.InRange(Save.secondsDifference, 0, 5);
        // The saved music mute already applies to the music source after boot.
        Assert.True(Get<AudioSource>("music").mute);
    }

    [Fact]
    public void G3_a_store_pack_is_declined_and_once_approved_gives_its_reward_with_the_reward_window()
    {
        Boot();
        Save.coins = 0;
        Save.completedLvls = 2;
        Open(Scenes.Farm);
        // Two completed levels and 0 coins make house 1's buy button open the store, as in the
        // farm tests.
        Click("button_house_1_plus");
        Click("button_buy_building");
        Declined("button_store_pack_0", "coin_pack_1");
        Assert.Equal(0, Save.coins);

        // Once purchases are approved, pack 0 gives 100 coins and opens the reward window with its
        // title and icon.
        UnityPurchasing.ApprovePurchases = true;
        Click("button_store_pack_0");
        Engine.Run(1);
        Assert.Equal(100, Save.coins);
        Assert.True(Shown("reward_window"));
        Assert.Equal("Coin pack", Text("text_reward_title"));
        Assert.Equal("iap_coin_pack_1", Get<Image>("image_reward_icon").sprite.name);

        Click("button_reward_exit");
        Engine.Run(1);
        // Pack 2 and non-consumable product 1 together take coins from 100 to 600 and carrots to
        // 50, and they set the doubler flag.
        Click("button_store_pack_2");
        Engine.Run(1);
        IAPController.Instance.BuySomeNonConsumableProduct(1);
        Engine.Run(1);
        Assert.Equal(600, Save.coins);
        Assert.Equal(50, Save.carrots);
        Assert.Equal(1, Save.carrotDoubler_iap);
    }

    [Fact]
    public void G3_the_maps_no_ads_button_buys_remove_ads_which_hides_it_and_restore_on_apple_gives_it_back()
    {
        Boot();
        Open(Scenes.Map);
        Declined("button_map_noads", "remove_ads");
        Assert.Equal(0, Save.removedADS);

        UnityPurchasing.ApprovePurchases = true;
        // An approved purchase sets removedADS, shows the reward window and removes the map's
        // no-ads button.
        Click("button_map_noads");
        Engine.Run(1);
        Assert.Equal(1, Save.removedADS);
        Assert.True(Shown("reward_window"));
        Assert.Null(Engine.Find("button_map_noads"));

        Click("button_reward_exit");
        Engine.Run(1);
        // With the flag cleared and the platform set to IPhonePlayer, restore gives removedADS
        // back, unlike the LinuxPlayer failure in the map tests.
        Save.removedADS = 0;
        Application.platform = RuntimePlatform.IPhonePlayer;
        Click("button_settings");
        Click("button_restore");
        Engine.Run(1);
        Assert.Equal(1, Save.removedADS);
    }

    [Fact]
    public void G4_interstitials_show_unless_ads_were_removed()
    {
        OpenLevel(0);
        Put("player", 0, 100);
        Engine.Run(4.5f);
        // The first restart shows one interstitial; with removedADS set, the second restart does
        // not add one.
        Click("button_gameover_restart");
        Assert.Equal(1, Ads.AdNetwork.AdMob.interstitialsShown);

        Save.removedADS = 1;
        Click("button_gameover_restart");
        Assert.Equal(1, Ads.AdNetwork.AdMob.interstitialsShown);
    }

    [Fact]
    public void G4_without_a_loaded_rewarded_ad_the_ad_buttons_stay_disabled()
    {
        // This is set before boot, so the ad buttons are built while no rewarded ad is loaded; the
        // unlock button turns interactable a second after loading is set back on.
        Ads.AdNetwork.RewardedLoaded = false;
        Boot();
        Save.completedLvls = 1;
        Open(Scenes.Farm);
        Engine.Run(1);
        Assert.False(Get<Button>("button_buy_food_ad").interactable);

        Open(Scenes.Map);
        Click("flag_2");
        Assert.False(Get<Button>("button_unlock_ad").interactable);
        // img_dots is present while the unlock ad button is disabled.
        Assert.NotNull(Engine.Find("img_dots"));

        Ads.AdNetwork.RewardedLoaded = true;
        Engine.Run(1);
        Assert.True(Get<Button>("button_unlock_ad").interactable);
    }

    [Fact]
    public void G5_messages_show_as_asked_and_exit_or_escape_hides_them_after_the_animation()
    {
        Boot();
        Open(Scenes.Farm);
        // With false as the third argument the message has no exit button; with true it has one.
        MessageSystem.Instance.ShowMessage("Header", "Text", false);
        Assert.True(Shown("message"));
        Assert.Equal("Header", Text("text_message_header"));
        Assert.Equal("Text", Text("text_message"));
        Assert.Null(Engine.Find("button_message_exit"));

        // Escape starts the hide: the message is still shown 0.7 s later and is gone by 0.9 s.
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Engine.Run(0.7f);
        Assert.True(Shown("message"));
        Engine.Run(0.2f);
        Assert.False(Shown("message"));

        MessageSystem.Instance.ShowMessage("Again", "Text", true);
        Click("button_message_exit");
        Engine.Run(1);
        Assert.False(Shown("message"));

        // The small message's exit removes it from the scene at once.
        Click("button_small_message_exit");
        Assert.Null(Engine.Find("small_message"));
    }

    [Fact]
    public void G6_the_intro_plays_its_scenes_and_lines_in_order_and_ends_on_the_map()
    {
        Boot();
        Open(Scenes.Farm);
        Click("button_intro");
        // Scene 0 shows at 0.2 s and scene 1 has replaced it by 6.5 s; by then the left line is
        // fully shown, with maxVisibleCharacters equal to its character count.
        Engine.Run(0.2f);
        Assert.NotNull(Engine.Find("intro_scene_0"));

        Engine.Run(6.3f);
        Assert.Null(Engine.Find("intro_scene_0"));
        Assert.NotNull(Engine.Find("intro_scene_1"));
        var left = Get<TMPro.TextMeshProUGUI>("text_intro_left");
        Assert.Equal("What a lovely morning on the farm!", left.text);
        Assert.Equal(left.textInfo.characterCount, left.maxVisibleCharacters);

        // Scene 6 shakes the camera for two seconds.
        Engine.Run(13);
        Assert.NotNull(Engine.Find("intro_scene_6"));
        // At 19.5 s scene 6 has moved the camera off the origin, and by 21.5 s the camera is back
        // at zero.
        Assert.NotEqual(Vector3.zero, Camera.main.transform.position);
        Engine.Run(2);
        Assert.Equal(Vector3.zero, Camera.main.transform.position);

        // At 47.5 s the last scene's line shows while the game is still in scene 1; two seconds
        // later the map, scene 2, has loaded.
        Engine.Run(26);
        Assert.NotNull(Engine.Find("intro_scene_8"));
        Assert.Equal("Hurry up!", Text("text_intro_right"));
        Assert.Equal(1, Scene);
        Engine.Run(2);
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void G6_skip_loads_the_map_at_once()
    {
        Boot();
        Open(Scenes.Farm);
        Click("button_intro");
        Engine.Run(1);
        // Skip loads the map 0.7 s later, long before the intro would end.
        Click("button_intro_skip");
        Engine.Run(0.7f);
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void G7_every_button_plays_the_button_sound_and_muted_effects_stay_silent()
    {
        Boot();
        Open(Scenes.Map);
        Click("button_settings");
        // A click's button sound is the last log line.
        Assert.Equal("Sound: button", Engine.Log.Last());

        Click("button_sfx");
        // With effects muted first, the log count taken here marks where the later clicks must add
        // no button sound.
        int sounds = Engine.Log.Count;
        Click("button_music");
        Click("button_language");
        Assert.DoesNotContain("Sound: button", Engine.Log.Skip(sounds));
    }
}
