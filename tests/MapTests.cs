/*
 * Checks the level map: how flags show saved progress, what tapping a flag does, the bunny's walk
 * after a victory, the unlock window, the settings, the debug panel and a moving menu object. Each
 * test seeds Save before opening the map, so the flags and windows are built from those values
 * when the scene loads. With completedLvls 1, flag 1 is the next playable level, flag 2 needs
 * unlocking and flag 3 lies in a locked world, and several tests rely on that layout.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// Finds the map's bunny controller each time it is read.
    /// </summary>
    static Menu_BunnyController Bunny => Object.FindObjectOfType<Menu_BunnyController>();

    [Fact]
    public void M1_flags_show_their_number_saved_stars_and_lock_state()
    {
        Boot();
        Save.completedLvls = 1;
        Save.starsCollected[0] = 2;
        Open(Scenes.Map);

        Assert.Equal("0", Text("text_flag_0"));
        // Two saved stars fill up to the middle star, so the right star stays empty.
        Assert.Equal("star_full", Get<SpriteRenderer>("flag_0_star_m").sprite.name);
        Assert.Equal("star_empty", Get<SpriteRenderer>("flag_0_star_r").sprite.name);
        Assert.Null(State("flag_1"));
        Assert.Equal("menu_flag_boss_unlock", State("flag_2"));
        Assert.Equal("menu_flag_disabled", State("flag_3"));
    }

    [Fact]
    public void M1_tapping_a_flag_selects_it_opens_the_unlock_window_or_refuses_a_locked_world()
    {
        Boot();
        Save.completedLvls = 1;
        Open(Scenes.Map);

        // Tapping an open flag only selects it by setting targetLvl.
        Click("flag_1");
        Assert.Equal(1, Save.targetLvl);

        // A flag in a locked world shows a message rather than being selected.
        Click("flag_3");
        Assert.True(Shown("message"));
        Assert.Equal("Locked world", Text("text_message_header"));
        Click("button_message_exit");
        Engine.Run(1);

        // Flag 2 opens the unlock window and sets unlockLvlWindowShowed.
        Click("flag_2");
        Assert.True(Shown("window_unlock"));
        Assert.True(Menu_LvlSelection.Instance.unlockLvlWindowShowed);

        // The window lies over flag 0: the tap goes to the UI, not to the flag.
        Click("flag_0");
        Assert.Equal(1, Save.targetLvl);
    }

    [Fact]
    public void M2_after_a_victory_the_bunny_walks_to_the_next_level_and_play_loads_it()
    {
        Boot();
        Save.completedLvls = 2;
        Save.targetLvl = 1;
        Save.activeLvl = 1;
        Save.openMapAfterVictory = true;
        Open(Scenes.Map);
        // On load the map moves targetLvl on to 2 and clears the victory flag; the play button is
        // hidden while the bunny walks.
        Assert.Equal(2, Save.targetLvl);
        Assert.False(Save.openMapAfterVictory);
        Assert.Null(Engine.Find("button_play"));

        // After 2 s the bunny has arrived, activeLvl is 2 and flag 2 shows its boss hide state.
        Engine.Run(2);
        Assert.Equal(2, Save.activeLvl);
        Assert.False(Bunny.moving);
        Assert.Equal("menu_flag_boss_hide", State("flag_2"));

        // Play loads scene 5 after 0.7 s, with actualPlayingLvl set to 2.
        Click("button_play");
        Engine.Run(0.7f);
        Assert.Equal(5, Scene);
        Assert.Equal(2, Save.actualPlayingLvl);
    }

    [Fact]
    public void M2_the_bunny_does_not_walk_into_a_locked_world()
    {
        Boot();
        Save.completedLvls = 3;
        Save.targetLvl = 2;
        Save.activeLvl = 2;
        Save.openMapAfterVictory = true;
        Open(Scenes.Map);
        // Level 3 lies in the locked world, so targetLvl stays 2 and the play button shows at
        // once.
        Engine.Run(1);

        Assert.Equal(2, Save.targetLvl);
        Assert.NotNull(Engine.Find("button_play"));
    }

    [Fact]
    public void M3_the_unlock_window_unlocks_the_flag_by_ad()
    {
        Boot();
        Save.completedLvls = 1;
        Open(Scenes.Map);
        Click("flag_2");
        // The ad unlock takes one frame: completedLvls rises from 1 to 2 and the flag plays its
        // exit state; a second later the window is gone and flag 2 is selected like an open flag.
        Click("button_unlock_ad");
        Engine.Frame();

        Assert.Equal(2, Save.completedLvls);
        Assert.Equal("menu_flag_boss_unlock_exit", State("flag_2"));
        Engine.Run(1);
        Assert.False(Shown("window_unlock"));
        Click("flag_2");
        Assert.Equal(2, Save.targetLvl);
    }

    [Fact]
    public void M3_play_previous_level_loads_that_flags_level_minus_one()
    {
        Boot();
        Save.completedLvls = 1;
        Open(Scenes.Map);
        Click("flag_2");
        // The previous-level button loads scene 4 with activeLvl -1.
        Click("button_unlock_previous");
        Engine.Run(0.7f);

        Assert.Equal(4, Scene);
        Assert.Equal(-1, Save.activeLvl);
    }

    [Fact]
    public void M4_settings_mute_music_and_sound_keep_it_and_show_version_and_language()
    {
        Boot();
        Open(Scenes.Map);
        Click("button_settings");
        Assert.True(Shown("window_settings"));
        Assert.Equal("- v1.0 -", Text("text_version"));
        Assert.Equal("English", Text("text_language"));

        // Muting both saves 1 for each, mutes their audio sources and swaps the music button's
        // sprite; a second music click unmutes only the music.
        Click("button_music");
        Click("button_sfx");
        Assert.Equal(1, Save.musicMuted);
        Assert.Equal(1, Save.sfxMuted);
        Assert.True(Get<AudioSource>("music").mute);
        Assert.True(Get<AudioSource>("sfx").mute);
        Assert.Equal("toggle_off", Get<Image>("button_music").sprite.name);
        Click("button_music");
        Assert.Equal(0, Save.musicMuted);
        Assert.False(Get<AudioSource>("music").mute);

        Click("button_language");
        Assert.True(Shown("panel_language"));
        // The language panel needs a second to hide, and the settings window stays shown under it.
        Click("button_language_close");
        Engine.Run(1);
        Assert.False(Shown("panel_language"));
        Assert.True(Shown("window_settings"));
    }

    [Fact]
    public void M4_restore_asks_the_store_and_the_links_open_their_urls()
    {
        Boot();
        Open(Scenes.Map);
        Click("button_settings");
        // On this platform, restore only logs a failure naming LinuxPlayer.
        Click("button_restore");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", Engine.Log);

        // The three link buttons open their addresses in click order.
        Click("button_mail");
        Click("button_twitter");
        Click("button_website");
        Assert.Equal(new[] { "mailto:contact@studio.example", "http://twitter.com/example_dev", "https://example.com" }, Application.openedURLs);
    }

    [Fact]
    public void M5_the_debug_panel_shows_and_changes_progress_and_switches_the_ad_provider()
    {
        Boot();
        Save.completedLvls = 3;
        Open(Scenes.Map);
        Assert.Equal("COMPLETED LVLS: 3", Text("text_debug_completed"));
        Assert.Equal("LOCK 0: True", Text("text_debug_lock_0"));
        Assert.Equal("LOCK 1: False", Text("text_debug_lock_1"));

        // Each debug button acts at once and refreshes its text: complete adds one level, and
        // unlock 1 sets unlockedLocks[1].
        Click("button_debug_complete");
        Click("button_debug_unlock_1");
        Assert.Equal(4, Save.completedLvls);
        Assert.Equal("COMPLETED LVLS: 4", Text("text_debug_completed"));
        Assert.Equal(1, Save.unlockedLocks[1]);
        Assert.Equal("LOCK 1: True", Text("text_debug_lock_1"));

        // After switching to UnityAds, the next interstitial counts there and not on AdMob.
        Click("button_debug_unityads");
        ADSController.Instance.ShowInterStitial();
        Assert.Equal(1, Ads.AdNetwork.UnityAds.interstitialsShown);
        Assert.Equal(0, Ads.AdNetwork.AdMob.interstitialsShown);
    }

    [Fact]
    public void L11_the_menu_object_slides_to_its_end_then_bobs_between_its_idle_points()
    {
        Boot();
        Save.completedLvls = 1;
        Save.targetLvl = 1;
        Save.activeLvl = 1;
        Open(Scenes.Map);
        Transform hand = Find("hand").transform;
        Engine.Run(0.3f);
        Assert.Equal(-300, hand.localPosition.y);

        // Within 4.3 s the hand has reached its end and switched to idle.
        Engine.Run(4);
        Assert.True(Get<MenuObjectMovement>("hand").idle);
        // low starts at 0 and high at -1000, so the first frame's y, which lies between them,
        // replaces both; 60 frames then give the bob's range, -225 to -215 to one decimal place.
        float low = 0, high = -1000;
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame();
            low = System.Math.Min(low, hand.localPosition.y);
            high = System.Math.Max(high, hand.localPosition.y);
        }
        Assert.Equal(-225, low, 1);
        Assert.Equal(-215, high, 1);
    }
}
