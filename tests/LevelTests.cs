/*
 * Plays the level scenes through the player, HUD and windows: each test opens a level, starts the
 * run with a tap or places the player with Put, lets engine time pass, then checks the player's
 * flags, the saved totals and which windows show. Put at (0, 100) is the quick way to die, since
 * that point is the kill zone, and the death opens the revive window, whose countdown ends in game
 * over after about 4 s. GameOver and Finish build on these steps to reach the end windows. Many
 * checks depend on exact waits, so changing level layouts or timings moves the numbers here.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    static Player Runner => Player.Instance;

    [Fact]
    public void L1_a_tap_on_tap_to_start_starts_the_run_and_hides_the_panel()
    {
        OpenLevel(0);
        Engine.Run(0.5f);
        // Before the tap the runner stays at x 0, even after half a second.
        Assert.Equal(0, Runner.transform.position.x);

        Tap();
        // The tap sets the run direction at once, before any frame passes.
        Assert.Equal(1, Runner.moveX);
        Engine.Run(1);
        Assert.True(Runner.playerStart);
        Assert.Null(Engine.Find("tap_to_start"));
        Assert.True(Runner.transform.position.x > 30);
    }

    [Fact]
    public void L1_after_a_respawn_the_tap_runs_the_checkpoints_way()
    {
        OpenLevel(0);
        // The checkpoint's spawn direction is set to -1 before the run, so the respawn after dying
        // faces left.
        Get<Checkpoint>("checkpoint").spawnDirection = -1;
        Tap();
        Engine.Run(3);
        // Dying in the kill zone after 3 s of running and reviving by ad puts the player at (105,
        // 0) rather than at the start.
        Put("player", 0, 100);
        Click("button_revive_ad");
        Engine.Frame();
        Assert.Equal(new Vector3(105, 0), Runner.transform.position);

        // The tap after the respawn uses the checkpoint's direction instead of 1.
        Tap();
        Assert.Equal(-1, Runner.moveX);
    }

    [Fact]
    public void L2_pickups_count_once_into_the_HUD_and_the_saved_totals()
    {
        OpenLevel(0);
        Save.coins = 0;
        Tap();
        Engine.Run(2.5f);
        // Placed at x 85 after 2.5 s of running, the player has one carrot and two coins, each
        // counted once in the HUD texts and in the saved totals.
        Put("player", 85, 0);

        Assert.Equal("1<sprite=2>", Text("text_hud_carrots"));
        Assert.Equal("2<sprite=0>", Text("text_hud_coins"));
        Assert.Equal(1, Save.carrots);
        Assert.Equal(2, Save.coins);
        Assert.Equal(1, Save.crownsUnlocked[0]);
        Assert.Equal(3, Level_HUD.Instance.stars);
        Assert.False(Get<CollectibleMovement>("moving_coins").moving);
        // The star sprites show their filled states one second later.
        Engine.Run(1);
        Assert.Equal("ui_star_small_fill", State("hud_star_l"));
        Assert.Equal("ui_star_small_fill", State("hud_star_r"));
        Assert.Equal("ui_star_big_fill", State("hud_star_m"));
    }

    [Fact]
    public void L2_the_carrot_doubler_counts_each_carrot_twice()
    {
        OpenLevel(0);
        // With the doubler flag set, the single carrot counts as 2 in both Save and the HUD.
        Save.carrotDoubler_iap = 1;
        Tap();
        Engine.Run(2.5f);

        Assert.Equal(2, Save.carrots);
        Assert.Equal(2, Level_HUD.Instance.carrots);
    }

    [Theory]
    [InlineData(0, 100, 0)]       // the kill zone
    [InlineData(94, 111, 3)]      // a fireball from the cannon, out of Level_Manager's pool
    [InlineData(200, 110, 1.5f)]  // the fire wheel, turning a fireball onto the player
    public void L3_hazards_kill_the_player_and_open_the_revive_window(float x, float y, float seconds)
    {
        OpenLevel(0);
        // Each row places the player by a hazard and waits its time; the kill zone needs none.
        Put("player", x, y);
        Engine.Run(seconds);

        Assert.True(Runner.playerDead);
        Assert.True(Shown("window_revive"));
    }

    [Theory]
    [InlineData(94, 111, 3)]      // the cannon's fireballs
    [InlineData(200, 110, 1.5f)]  // the fire wheel
    public void L3_a_dead_player_is_not_killed_twice(float x, float y, float seconds)
    {
        OpenLevel(0);
        Put("player", x, y);
        Engine.Run(seconds);
        Assert.True(Runner.playerDead);

        // The countdown ends in game over while more fireballs hit the dead player.
        Engine.Run(6);
        Assert.True(Shown("window_gameover"));
        // The revive window has gone to its hide state once, and the later hits do not reopen it.
        Assert.Equal("Level_Window_Revive_Hide", State("window_revive"));
    }

    [Fact]
    public void L4_the_revive_window_shows_the_price_and_its_countdown_ends_in_game_over()
    {
        OpenLevel(0);
        Save.carrots = 4;
        Put("player", 0, 100);

        // The price is 5 and the player holds 4, so the carrots button is not interactable.
        Assert.Equal("5<sprite=2>", Text("text_revive_price"));
        Assert.Equal("4<sprite=2>", Text("text_revive_carrots"));
        Assert.False(Get<Button>("button_revive_carrots").interactable);
        // Game over is not shown at 3.5 s but is at 4 s, so the countdown ends between the two.
        Engine.Run(3.5f);
        Assert.False(Shown("window_gameover"));
        Engine.Run(0.5f);
        Assert.True(Shown("window_gameover"));
    }

    [Fact]
    public void L4_revive_by_carrots_pays_raises_the_price_and_respawns_with_tap_to_start()
    {
        OpenLevel(0);
        Save.carrots = 20;
        Tap();
        Engine.Run(1);
        Put("player", 0, 100);
        // Paying 5 of 20 carrots leaves 15, revives the player at the origin and brings back tap
        // to start.
        Click("button_revive_carrots");

        Assert.Equal(15, Save.carrots);
        Assert.False(Runner.playerDead);
        Assert.Equal(Vector3.zero, Runner.transform.position);
        Assert.NotNull(Engine.Find("tap_to_start"));

        // The next revive costs three times the price; exactly the price is enough.
        Engine.Run(1.5f);
        Put("player", 0, 100);
        Assert.Equal("15<sprite=2>", Text("text_revive_price"));
        Assert.True(Get<Button>("button_revive_carrots").interactable);
    }

    [Fact]
    public void L4_revive_by_ad_is_free_and_a_skipped_ad_gives_nothing()
    {
        OpenLevel(0);
        Save.carrots = 20;
        Tap();
        Engine.Run(1);
        Put("player", 0, 100);

        // A skipped rewarded ad leaves the player dead; a watched one revives at the origin and
        // takes no carrots.
        Ads.AdNetwork.SkipRewarded = true;
        Click("button_revive_ad");
        Engine.Frame();
        Assert.True(Runner.playerDead);

        Ads.AdNetwork.SkipRewarded = false;
        Click("button_revive_ad");
        Engine.Frame();
        Assert.False(Runner.playerDead);
        Assert.Equal(Vector3.zero, Runner.transform.position);
        Assert.Equal(20, Save.carrots);

        // Revived before its countdown began, the window does not start it afterwards.
        Engine.Run(4);
        Assert.False(Shown("window_gameover"));
    }

    static void GameOver(int level)
    {
        // Dying in the kill zone and then waiting 4.5 s passes the revive countdown, so the game
        // over window shows.
        OpenLevel(level);
        Put("player", 0, 100);
        Engine.Run(4.5f);
        Assert.True(Shown("window_gameover"));
    }

    [Fact]
    public void L5_game_over_shows_the_stores_price_and_restart_reloads_the_level_after_saving()
    {
        GameOver(2);
        // Level 2's game over shows the doubler's price text, and the other purchase button is
        // absent.
        Assert.Equal("2x<sprite=2> \n$4.99", Text("text_doubler_price"));
        Assert.Null(Engine.Find("button_other_iap"));
        // Restarting level 2 loads scene 5, the same scene the map's play button loads for level
        // 2.
        ClickSavesAndLoads("button_gameover_restart", 5);
    }

    [Theory]
    [InlineData("button_gameover_home", 2)]
    [InlineData("button_gameover_idle", 1)]
    public void L5_home_and_idle_save_and_load_their_scene(string button, int scene)
    {
        GameOver(0);
        ClickSavesAndLoads(button, scene);
    }

    [Fact]
    public void L5_no_ads_and_the_doubler_go_to_the_store_which_declines()
    {
        GameOver(0);
        // Both buttons reach the store with their product ids, and the declined purchases leave
        // both flags at 0.
        Declined("button_noads", "remove_ads");
        Declined("button_doubler", "carrots_doubler");
        Assert.Equal(0, Save.removedADS);
        Assert.Equal(0, Save.carrotDoubler_iap);
    }

    [Fact]
    public void L6_escape_pauses_only_while_no_other_window_shows_and_resume_asks_for_a_tap()
    {
        OpenLevel(0);
        // Escape before the first tap does not pause.
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal(1, Time.timeScale);

        Tap();
        Engine.Run(1);
        // Once the run is going, Escape stops time and the pause window shows; the player's x
        // stays the same over a second of engine time.
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("window_pause"));
        float x = Runner.transform.position.x;
        Engine.Run(1);
        Assert.Equal(x, Runner.transform.position.x);

        // Resume restores time but leaves moveX at 0 until the next tap.
        Click("button_resume");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Runner.moveX);
        Assert.NotNull(Engine.Find("tap_to_start"));
        Tap();
        Assert.Equal(1, Runner.moveX);
    }

    [Fact]
    public void L6_home_from_pause_saves_logs_a_fail_and_opens_the_map()
    {
        OpenLevel(0);
        Tap();
        Engine.Run(1);
        Click("button_pause");
        Assert.Equal(0, Time.timeScale);
        ClickSavesAndLoads("button_pause_home", 2);
        // Leaving through the pause window's home button loads the map and logs a progression fail
        // for level 0.
        Assert.Contains("Progression Fail LEVEL_0", GameAnalytics.events);
    }

    static void Finish(int level)
    {
        // Seven seconds of running from the tap take levels 0 and 2 to the flag and the victory
        // window.
        OpenLevel(level);
        Tap();
        Engine.Run(7);
        Assert.True(Shown("window_victory"));
    }

    [Fact]
    public void L7_at_the_flag_the_camera_targets_it_fireworks_go_off_and_victory_shows_the_counts()
    {
        Finish(0);
        Assert.True(Runner.playerVictory);
        // After the finish the camera follows only the flag's transform.
        Assert.Equal(new[] { Find("finish_flag").transform }, ProCamera2D.Instance.CameraTargets);
        Assert.Equal("+1<sprite=2>", Text("text_victory_carrots"));
        Assert.Equal("+2<sprite=0>", Text("text_victory_coins"));
        // Level 0 yields 1 carrot and 2 coins, as in the pickup test, and no chicks.
        Assert.Equal("+0<sprite=1>", Text("text_victory_chicks"));
        Engine.Run(5);
        Assert.Equal("ui_star_int_big_fill", State("victory_star_m"));

        // Each firework played and switched itself off after setactiveTime.
        Transform flag = Find("finish_flag").transform;
        for (int i = 0; i < 3; i++)
        {
            GameObject firework = flag.GetChild(i).gameObject;
            Assert.False(firework.activeSelf);
            // Each of the flag's first three children is inactive, and its animator got Start and
            // then Stop, in that order.
            Assert.Equal(new[] { "Start", "Stop" }, firework.GetComponent<Animator>().triggers);
        }
    }

    [Fact]
    public void L7_home_records_the_best_stars_and_completed_levels_and_opens_the_map()
    {
        Finish(0);
        // A lower best of 1 is set first, so the 3 stars of this run must replace it.
        Save.starsCollected[0] = 1;
        // Escape during victory opens no pause window.
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.False(Shown("window_pause"));
        Click("button_victory_home");

        Assert.Equal(3, Save.starsCollected[0]);
        Assert.Equal(1, Save.completedLvls);
        // The map consumes this flag on load to move on to the next level, as the map tests show.
        Assert.True(Save.openMapAfterVictory);
        Engine.Run(0.7f);
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void L7_the_levels_chicks_join_the_farms_queue()
    {
        OpenLevel(0);
        Save.chicksInQueue = 0;
        // A chick added in the level before the run ends up in Save.chicksInQueue, from which the
        // farm takes queued chicks, and it is also stored as the string "1".
        Level_HUD.Instance.AddChick();
        Tap();
        Engine.Run(7);
        Click("button_victory_next");

        Assert.Equal(1, Save.chicksInQueue);
        Assert.Equal("1", SaveSystem.GetString("chicksInQueue"));
    }

    [Theory]
    [InlineData(0, 4)]  // the next level
    [InlineData(2, 2)]  // the map: world 1 is locked
    public void L7_next_opens_the_next_level_or_the_map_when_the_next_world_is_locked(int level, int scene)
    {
        Finish(level);
        Click("button_victory_next");
        Engine.Run(0.7f);

        Assert.Equal(scene, Scene);
        // Either way completedLvls becomes level + 1, e.g. 2 to 3 when world 1 stays locked.
        Assert.Equal(level + 1, Save.completedLvls);
    }

    [Fact]
    public void L7_x2_carrots_by_ad_adds_the_levels_carrots_once_more_and_only_once()
    {
        Finish(0);
        // Clicking twice adds the level's 1 carrot only once, 1 + 1 = 2, and the text turns
        // colored with +2.
        Click("button_x2_carrots");
        Engine.Frame();
        Click("button_x2_carrots");
        Engine.Frame();

        Assert.Equal(2, Save.carrots);
        Assert.Equal("<color=#FFCE3B>+2</color><sprite=2>", Text("text_victory_carrots"));
    }

    [Fact]
    public void L8_the_block_breaks_under_the_player_but_not_beside_it()
    {
        OpenLevel(0);
        // At (306.5, 100), beside the block, a frame passes and the block stays.
        Put("player", 306.5f, 100);
        Engine.Frame();
        Assert.NotNull(Engine.Find("breakable_block"));

        // The player is sent back to the origin before landing at (300, 92.5) over the block,
        // which then breaks within a frame.
        Put("player", 0, 0);
        Put("player", 300, 92.5f);
        Engine.Frame();
        Assert.Null(Engine.Find("breakable_block"));
    }

    [Fact]
    public void L9_the_lever_flips_against_its_side_and_each_flip_toggles_the_doors()
    {
        OpenLevel(0);
        SpriteRenderer door = Get<SpriteRenderer>("door");
        Collider2D doorCollider = Get<Collider2D>("door");

        Tap();
        // Running rightward for 2.5 s flips the lever: the door shows its open sprite and its
        // collider is off.
        Engine.Run(2.5f);
        Assert.Equal("door_open", door.sprite.name);
        Assert.False(doorCollider.enabled);

        // Over it again to the right: nothing.
        Put("player", 90, 0);
        Engine.Run(0.3f);
        Assert.Equal("door_open", door.sprite.name);

        // Running left over the lever flips it back, closing the door, enabling its collider and
        // putting the lever in its left state.
        Runner.StartPlayerRun(-1);
        Engine.Run(0.5f);
        Assert.Equal("door_closed", door.sprite.name);
        Assert.True(doorCollider.enabled);
        Assert.Equal("Lever_left", State("lever"));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    public void L10_the_castle_stops_the_player_types_the_lines_and_brings_the_boss(int level)
    {
        OpenLevel(level);
        Tap();
        // At 2.9 s the castle has cleared playerStart and shown the black bars while the player
        // still moves.
        Engine.Run(2.9f);
        Assert.False(Runner.playerStart);
        Assert.Equal("BlackBars_show", State("black_bars"));
        Assert.NotEqual(0, Runner.moveX);

        // By 4.5 s the player has stopped and stays put for a second while the first line, key
        // cutscene_boss_<level>_0, shows.
        Engine.Run(1.6f);
        Assert.Equal(0, Runner.moveX);
        float x = Runner.transform.position.x;
        Engine.Run(1);
        Assert.Equal(x, Runner.transform.position.x);
        Assert.Equal(I2.Loc.LocalizationManager.GetTranslation("cutscene_boss_" + level + "_0"), Text("text_dialogue"));

        // At 8 s the boss is in and the camera shake is logged; at 10 s the run resumes rightward,
        // the bars hide and the line ending in _3 shows.
        Engine.Run(3.5f);
        Assert.NotNull(Engine.Find("castle_boss"));
        Assert.Contains("Camera: shake 2.4 s, strength (8.00, 8.00)", Engine.Log);

        Engine.Run(2);
        Assert.Equal(1, Runner.moveX);
        Assert.True(Runner.playerStart);
        Assert.Equal("BlackBars_hide", State("black_bars"));
        Assert.Equal(I2.Loc.LocalizationManager.GetTranslation("cutscene_boss_" + level + "_3"), Text("text_dialogue"));
    }

    [Fact]
    public void L11_the_health_slider_shows_the_bosss_health_and_the_tap_releases_the_boss()
    {
        OpenLevel(9);
        GameObject boss = Find("boss_1");
        // Health is set to 40, and UpdateSlider copies it to the slider at once.
        boss.GetComponent<Health>().health = 40;
        boss.GetComponent<HealthSliderController>().UpdateSlider();
        Assert.Equal(40, Get<Slider>("slider_boss_health").value);

        // A tap lets the boss move, and half a second later it is past x -50.
        Tap();
        Engine.Run(0.5f);
        Assert.True(Boss_1.Instance.canMove);
        Assert.True(boss.transform.position.x > -50);
    }
}
