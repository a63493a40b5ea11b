/*
 * Drives the farm scene through the game's own objects: each test boots, seeds the save data,
 * opens the farm, then clicks, touches or lets engine time run before asserting on saved values,
 * scene objects and HUD texts. The helpers share the Save object, so values written before Open
 * are what the farm loads, while values written afterwards act on a running scene. Timing matters
 * throughout: Engine.Run advances a number of seconds and Engine.Frame one frame, and the waits
 * between steps let pop-ups, animations and countdowns finish before the next check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FarmTests : GameTest
{
    /// <summary>
    /// Looks up the house controller by its object name, e.g. i = 1 gives "house_1".
    /// </summary>
    static Idle_HouseController House(int i) => Get<Idle_HouseController>("house_" + i);

    /// <summary>Saved state of a built house 0 and of chicks living in it.</summary>
    static void SavedHouseWithChicks(int chicks)
    {
        // Writes the chick total first, then 1 under "B10" and 0 under "C2" plus the index, so
        // chicks = 2 writes "C20" and "C21"; with chicks = 0 only the total and "B10" are written.
        Save.chicks = chicks;
        Save.SaveInt(1, "B10");
        for (int i = 0; i < chicks; i++)
        {
            Save.SaveInt(0, "C2" + i);
        }
    }

    static void TouchSlot(int i)
    {
        // Touches the slot's world position and lets one frame pass, so the touch is handled
        // before the caller checks food or panels.
        Input.Touch(Find("food_slot_" + i).transform.position);
        Engine.Frame();
    }

    [Fact]
    public void F1_saved_houses_and_chicks_come_back_and_queued_chicks_drop_into_houses_with_room()
    {
        Boot();
        SavedHouseWithChicks(1);
        // One chick is saved in house 0, which loads at level 1 with room for two, while two more
        // wait in the queue, so the HUD starts at 001/002, chicks over chicksMax.
        Save.chicksInQueue = 2;
        Open(Scenes.Farm);
        Assert.Equal("-Level: 1-", Text("text_house_0_lvl"));
        Assert.NotNull(Engine.Find("house_0_sprite"));
        Assert.Equal(1, House(0).chicks);
        Assert.Equal("001/002 <sprite=1>", Text("text_chicks"));

        // The queue drains in steps: by 1.3 s one queued chick shows in the count, and by 1.7 s
        // both are added to Save.chicks (1 + 2 = 3) and the queue is 0.
        Engine.Run(1.3f);
        Assert.Equal("002/002 <sprite=1>", Text("text_chicks"));
        Engine.Run(0.4f);
        Assert.Equal(3, Save.chicks);
        Assert.Equal(0, Save.chicksInQueue);

        // The house holds two, so only the first queued chick, index 1, is assigned to building 0,
        // and the second stays unassigned.
        Engine.Run(1.1f);
        var chicks = Idle_Controller.Instance.chicks;
        Assert.Equal(2, House(0).chicks);
        Assert.True(chicks[1].assigned);
        Assert.Equal(0, chicks[1].buildingIdx);
        Assert.True(chicks[1].transform.GetChild(0).gameObject.activeSelf);
        Assert.False(chicks[2].assigned);

        // Dropped from the sky, the queued chicks land on the floor and walk.
        Engine.Run(2);
        // x is read one frame apart, so any walking step in that frame changes it.
        float x = chicks[1].transform.position.x;
        Engine.Frame();
        Assert.True(chicks[1].firstGroundTouch && chicks[2].firstGroundTouch);
        Assert.NotEqual(x, chicks[1].transform.position.x);
    }

    [Fact]
    public void F2_house_0_is_bought_short_and_an_upgrade_pays_lvl_times_4()
    {
        Boot();
        // With exactly the price in coins the purchase goes through and leaves 0.
        Save.coins = 5;
        Open(Scenes.Farm);
        Click("button_house_0_plus");
        Assert.True(Shown("window_new_building"));
        Assert.Equal("5 <sprite=0>", Text("text_new_building_price"));
        Assert.Equal("+2 <sprite=1>", Text("text_new_building_chicks"));

        Click("button_buy_building");
        Assert.Equal(0, Save.coins);
        Assert.Equal(1, House(0).lvl);
        Assert.Equal(2, House(0).chicks_capacity);
        Assert.Equal(2, Save.chicksMax);
        // Once house 0 is built, its plus button is removed from the scene.
        Assert.Null(Engine.Find("button_house_0_plus"));

        Engine.Run(1);
        // The upgrade from level 1 costs lvl × 4 = 4, so 6 coins leave 2, and chicksMax rises from
        // 2 to 4.
        Save.coins = 6;
        Click("button_house_0_more");
        Click("button_house_0_upgrade");
        Assert.Equal(2, House(0).lvl);
        Assert.Equal(2, Save.coins);
        Assert.Equal(4, Save.chicksMax);
        Assert.Equal("-Level: 2-", Text("text_house_0_lvl"));
    }

    [Fact]
    public void F2_a_locked_house_shows_a_message_a_short_buy_opens_the_store_and_escape_closes_it()
    {
        Boot();
        Open(Scenes.Farm);
        // With no completed levels house 1 is locked, and a message shows instead of the purchase
        // window.
        Click("button_house_1_plus");
        Assert.Equal("House locked", Text("text_message_header"));
        Assert.EndsWith(" 2!", Text("text_message"));
        Assert.False(Shown("window_new_building"));
        Click("button_message_exit");
        Engine.Run(1);

        // Two completed levels unlock house 1, but with 0 coins the buy button opens the store and
        // the house stays at level 0.
        Save.completedLvls = 2;
        Save.coins = 0;
        Click("button_house_1_plus");
        Click("button_buy_building");
        Assert.Equal(0, House(1).lvl);
        Assert.True(Shown("store"));
        Assert.True(Idle_UI.Instance.storeWindowShowed);

        // Escape clears storeWindowShowed in the same frame, while the store object stays shown
        // until a further second has run.
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.False(Idle_UI.Instance.storeWindowShowed);
        Engine.Run(1);
        Assert.False(Shown("store"));
    }

    [Fact]
    public void F3_a_house_with_chicks_fills_its_meter_and_its_diamond_gives_carrots()
    {
        Boot();
        SavedHouseWithChicks(1);
        Open(Scenes.Farm);
        // The carrot claim is absent after 25 s and present after 31 s, so with one chick the
        // meter fills somewhere in between.
        Engine.Run(25);
        Assert.Null(Engine.Find("house_0_claim_carrot"));
        Engine.Run(6);
        Assert.NotNull(Engine.Find("house_0_claim_carrot"));

        // Clicking the diamond hands the carrot over through a pop-up: after 2 s
        // carrotsAmountToAdd is back to 0, the saved total and the HUD read 1, and the claim
        // object is gone.
        Click("house_0_diamond");
        Engine.Run(2);
        Assert.Equal(1, Save.carrots);
        Assert.Equal(0, Save.carrotsAmountToAdd);
        Assert.Equal("001 <sprite=2>", Text("text_carrots"));
        Assert.Null(Engine.Find("house_0_claim_carrot"));
    }

    [Fact]
    public void F3_offline_seconds_count_the_meter_down_on_load()
    {
        Boot();
        SavedHouseWithChicks(1);
        // Saves 50 under "B40" and a last-save time 40 seconds back, stored as the string form of
        // DateTime.ToBinary, so the farm has 40 offline seconds to apply on load.
        Save.SaveInt(50, "B40");
        SaveSystem.SetString("DateString", DateTime.Now.AddSeconds(-40).ToBinary().ToString());
        Open(Scenes.Farm);

        // The slider is read right after opening, before any engine time runs.
        Assert.Equal(50, Get<Slider>("slider_house_0_carrots").value);
    }

    [Fact]
    public void F4_each_slot_gives_food_once_and_an_empty_panel_pays_per_house_counts_down_and_refills()
    {
        Boot();
        Save.SaveInt(1, "B10");
        Open(Scenes.Farm);
        // The second touch of slot 0 gives nothing, because each slot pays 2 only once.
        TouchSlot(0);
        TouchSlot(0);
        Assert.Equal(2, Save.food);

        for (int i = 1; i < 16; i++)
        {
            TouchSlot(i);
        }
        // Emptying all sixteen slots pays 2 more with one house saved, so 2 + 15 × 2 + 2 = 34, and
        // a 30 s refill countdown starts.
        Assert.Equal(34, Save.food);
        Assert.NotNull(Engine.Find("refill_panel"));
        Assert.Equal("00:30", Text("text_refill_time"));

        // After 31 s the panel is gone and slot 0 pays again: 34 + 2 = 36.
        Engine.Run(31);
        Assert.Null(Engine.Find("refill_panel"));
        TouchSlot(0);
        Assert.Equal(36, Save.food);

        // Refill by ad.
        for (int i = 1; i < 16; i++)
        {
            TouchSlot(i);
        }
        // The ad refill takes one frame; the 15 slots (30) and the empty-panel 2 have already made
        // food 68, and slot 5 then brings it to 70.
        Click("button_refill_ad");
        Engine.Frame();
        Assert.Null(Engine.Find("refill_panel"));
        TouchSlot(5);
        Assert.Equal(70, Save.food);
    }

    [Fact]
    public void F4_a_countdown_that_ended_while_the_game_was_closed_refills_on_load()
    {
        Boot();
        // With 0 saved under activeFoods, 10 under refillTime and the idle save time 20 s back,
        // the 10 s countdown has run out, so after loading the last slot pays 2.
        Save.SaveInt(0, "activeFoods");
        Save.SaveInt(10, "refillTime");
        SaveSystem.SetString("DateString_Idle", DateTime.Now.AddSeconds(-20).ToBinary().ToString());
        Open(Scenes.Farm);
        Engine.Run(1);
        TouchSlot(15);
        Assert.Equal(2, Save.food);
    }

    [Fact]
    public void F5_counts_are_padded_to_three_digits_and_pop_ups_hand_their_amounts_over()
    {
        Boot();
        Save.coins = 7;
        Save.carrots = 42;
        Open(Scenes.Farm);
        // Counts pad to three digits: 7 shows as 007, 42 as 042, and no chicks as 000/000.
        Assert.Equal("007 <sprite=0>", Text("text_coins"));
        Assert.Equal("042 <sprite=2>", Text("text_carrots"));
        Assert.Equal("000/000 <sprite=1>", Text("text_chicks"));

        // The coins pop-up call raises coins from 7 to 22 once its pop-ups have landed within 4 s.
        Idle_UI.Instance.InstantiateCoinsPopup(Find("popup_target_carrots"), 3, 5);
        // foodAmountToAdd is set before the food pop-ups start, and it is back at 0 once they have
        // delivered the 2 food.
        Save.foodAmountToAdd = 2;
        Idle_UI.Instance.InstantiateFoodPopup(Find("popup_target_food"), 2, null, 1, false);
        Engine.Run(4);
        Assert.Equal(22, Save.coins);
        Assert.Equal("022 <sprite=0>", Text("text_coins"));
        Assert.Equal(2, Save.food);
        Assert.Equal(0, Save.foodAmountToAdd);

        // More than the 20 pop-ups in the pool: the ones that can't fly are credited at once.
        Save.foodAmountToAdd = 22;
        // All 22 reach the total, 2 + 22 = 24, whether they fly or are credited at once.
        Idle_UI.Instance.InstantiateFoodPopup(Find("popup_target_food"), 22, null, 1, false);
        Engine.Run(5);
        Assert.Equal(24, Save.food);
    }

    [Theory]
    [InlineData("button_farm_play", 2)]
    [InlineData("button_farm_second", 55)]
    public void F5_arrows_move_the_camera_and_the_two_buttons_save_and_load_their_scene(string button, int scene)
    {
        Boot();
        Open(Scenes.Farm);
        // Each arrow gets 2 s to move the camera: right goes to x 200 and left goes back to 0.
        Click("button_arrow_right");
        Engine.Run(2);
        Assert.Equal(200, Camera.main.transform.position.x);
        Click("button_arrow_left");
        Engine.Run(2);
        Assert.Equal(0, Camera.main.transform.position.x);

        ClickSavesAndLoads(button, scene);
    }

    [Fact]
    public void F6_chicks_hop_land_on_the_floor_walk_around_their_house_and_face_their_way()
    {
        Boot();
        SavedHouseWithChicks(1);
        Open(Scenes.Farm);
        // After 3 s both the farm chick and the cutscene chick have touched the ground.
        Engine.Run(3);
        Idle_ChickController chick = Idle_Controller.Instance.chicks[0];
        CutsceneChickController cutsceneChick = Get<CutsceneChickController>("cutscene_chick");
        Assert.True(chick.firstGroundTouch);
        Assert.True(cutsceneChick.firstGroundTouch);

        var both = new MonoBehaviour[] { chick, cutsceneChick };
        foreach (MonoBehaviour c in both)
        {
            // For both chicks rotation is frozen, one frame of walking moves x, and flipX is true
            // exactly when the step went left.
            Assert.Equal(RigidbodyConstraints2D.FreezeRotation, c.GetComponent<Rigidbody2D>().constraints);
            float before = c.transform.position.x;
            Engine.Frame();
            float after = c.transform.position.x;
            Assert.NotEqual(before, after);
            Assert.Equal(after < before, c.GetComponent<SpriteRenderer>().flipX);
        }

        // Each hop lifts a chick off the floor, where it stands at y -114.5, and it lands there again.
        var hops = new int[2];
        var aloft = new bool[2];
        // Over 600 frames a chick counts as aloft once it is above -113.5, one unit over the
        // floor, and a hop counts when it comes back within 0.01 of -114.5; each chick needs at
        // least two.
        for (int frame = 0; frame < 600; frame++)
        {
            Engine.Frame();
            for (int i = 0; i < 2; i++)
            {
                float y = both[i].transform.position.y;
                if (y > -113.5f) aloft[i] = true;
                else if (aloft[i] && Math.Abs(y + 114.5f) < 0.01f)
                {
                    hops[i]++;
                    aloft[i] = false;
                }
            }
        }
        Assert.All(hops, h => Assert.True(h >= 2));
        // The chick stays within 40.5 either side of x 0 while walking around its house.
        Assert.InRange(chick.transform.position.x, -40.5f, 40.5f);
    }
}
