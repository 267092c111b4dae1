/*
 * Checks tasks, story quests, wildlife quests with pets, and events by driving a seeded farm game
 * through text commands. Each test builds a session with Farm, sometimes editing the seed farm's
 * JSON first, then sends taps, clicks, typing and waits through Run. It reads the screen back as
 * text from the "show" command. Results are checked on both sides: that screen text, and the
 * server's received requests, request log and stored farm. Timed rules such as cooldowns, feeding
 * windows and event ends are crossed with waits set just past their seconds.
 */
using System;
using System.Linq;
using FarmObject = System.Text.Json.Nodes.JsonObject;
using Xunit;
using static GameSession;

/// <summary>
/// Jobs F1-F4: tasks, story quests, wildlife quests and pets, events.
/// </summary>
public class QuestTests
{
    [Fact]
    public void TasksAreFinishedTheirCooldownSkippedCancelledAndTheBarKeepsTheRightTasks()
    {
        // Farm() with no edit starts from the unchanged seed farm; the using block disposes the
        // session when the test ends.
        using (GameSession game = Farm())
        {
            game.Run("tap Character_2");
            // Jumping to the character's building opens the ring menu first, so it is closed
            // before the character is tapped again to reach its task menu.
            game.Run("click GUIJumpToBuilding.OnClick");
            Assert.Contains("window GUIRingMenu", game.Run("show"));
            game.Run("click GUIRingMenu.OnClickClose");
            game.Run("tap Character_2");
            // The task window reads key, text, a money reward of 30 and progress 1 / 1, so the
            // task is ready to finish.
            Assert.Contains("window GUITaskMenu | task_Produce | Make 1x bread. | 30 | 1 / 1", game.Run("show"));
            game.Run("click GUITaskMenu.OnClickFinish");
            // the finished task leaves once though its list is handled twice; the next one waits
            Assert.Contains("window GUIActionBar | 2 / 5 | 0 / 0 | 00:04:59", game.Run("show"));
            // Money has risen by the 30 reward shown in the task window.
            Assert.Contains("money 530", game.Run("show"));

            // The second bar element now holds the replacement task, still in its cooldown, so
            // opening it offers the skip instead of the task.
            game.Run("click GUITaskElement#2.OnClickOpen");
            // The skip costs 1; only the start of the countdown is matched because its seconds
            // keep running.
            Assert.Contains("window GUISkipTaskCooldown | 1 | 00:04:5", game.Run("show"));
            game.Run("click GUISkipTaskCooldown.OnClickFinish");
            Assert.Contains("window GUITaskMenu | task_Customer | Serve 2 customers. | 2 | 0 / 2", game.Run("show"));
            game.Run("click GUITaskMenu.OnClickCancel");

            // no task waits any more: the bar shows the one task left
            Assert.Contains("no active GUITaskElement #2 (1 active)", game.Run("click GUITaskElement#2.OnClickOpen"));
            Assert.Contains("coins 19", game.Run("show"));
            // Only task requests that carry a taskID are kept, in send order: task 2 was finished,
            // then task 3 had its cooldown priced, skipped and finally cancelled.
            Assert.Equal(new[] { "task__finishTask 2", "task__getTaskTimerCost 3", "task__skipTaskTimer 3", "task__skipTask 3" },
                game.Server.Log.Where(r => ((string)r["request"]).StartsWith("task__") && r["data"]["taskID"] != null).Select(r => r["request"] + " " + r["data"]["taskID"]).ToArray());
            // After the cancel the server stores a single task, matching the one active bar
            // element.
            Assert.Single(game.Server.Farm["tasks"].AsArray());

            // harvested wheat counts toward the harvest task, which is finished at its goal
            game.Run("click BuildingField#1.Action");
            // With the first field's action open, tapping 5 and dropping the first recipe plants
            // it; the 60-second wait comes before the harvest is collected and counted toward the
            // harvest task.
            game.Run("tap 5");
            game.Run("click GUIRingMenuRecipe#1.OnDragDropRelease spriteDropArea");
            game.Run("wait 60");
            game.Run("click GUIRingMenuProduction#1.OnClickCollect");
            game.Run("click GUIRingMenu.OnClickClose");
            // The bar is read after a short wait and shows the harvest task at its goal of 5 / 5,
            // so the task menu's finish button is accepted.
            game.Run("wait 3");
            Assert.Contains("window GUIActionBar | 5 / 5", game.Run("show"));
            game.Run("tap Character_1");
            game.Run("click GUITaskMenu.OnClickFinish");
            Assert.Contains("XP 82", game.Run("show"));
        }
    }

    [Fact]
    public void ACooldownTheCoinsDoNotPayForIsNotSkipped()
    {
        // Zero coins, and a fresh copy of the first new task in the second slot, give a task in
        // cooldown whose skip cannot be paid for.
        using (GameSession game = Farm(farm =>
        {
            farm["player"]["coins"] = 0;
            farm["tasks"][1] = farm["newTasks"][0].DeepClone();
        }))
        {
            game.Run("click GUITaskElement#2.OnClickOpen");
            game.Run("click GUISkipTaskCooldown.OnClickFinish");

            Assert.Contains("window GUINotEnoughCurrency", game.Run("show"));
            // The refusal comes before any skip request is sent to the server.
            Assert.Empty(game.Server.Received("task__skipTaskTimer"));
        }
    }

    [Fact]
    public void ATaskWhoseCooldownRanOutShowsItsBarWithoutTheCountdown()
    {
        // The second slot holds a fresh copy of a new task, so its cooldown runs from the start of
        // the session.
        using (GameSession game = Farm(farm => farm["tasks"][1] = farm["newTasks"][0].DeepClone()))
        {
            // Cooldowns shown elsewhere start just under five minutes (00:04:59), so 301 seconds
            // pass the end of this one.
            game.Run("wait 301");
            // With the cooldown over, the bar lists the task's progress and counts with no time
            // field.
            Assert.Contains("window GUIActionBar | 2 / 5 | 0 / 2 | 1 | 1", game.Run("show"));
        }
    }

    [Fact]
    public void ARenovateTaskOpensWhileABuildingOfItsTargetTypeStands()
    {
        using (GameSession game = Farm(farm =>
        {
            // The second task becomes a renovate task aimed at type 32, and a 3x3 barn of type 32
            // is added to the structures, so a building of the target type stands when the
            // character is tapped.
            farm["tasks"][1]["textType"] = "renovate";
            farm["tasks"][1]["specific"] = 32;
            farm["structures"].AsArray().Add(new FarmObject { ["uniqueID"] = 40, ["x"] = 8, ["y"] = 4, ["sizeX"] = 3, ["sizeY"] = 3,
                ["rotation"] = 0, ["name"] = "barn", ["level"] = 1, ["type_id"] = 32, ["productions"] = new System.Text.Json.Nodes.JsonArray() });
        }))
        {
            game.Run("tap Character_2");
            Assert.Contains("window GUITaskMenu | task_Renovate", game.Run("show"));
        }
    }

    [Fact]
    public void AFinishedStoryQuestIsClaimedByItsIDAndShownDone()
    {
        // With storyReward set, the seed holds a story quest already finished, so its completion
        // window is up as soon as the session starts.
        using (GameSession game = Farm(storyReward: true))
        {
            Assert.Contains("window GUIStoryQuestCompleted | 1 | 50 | 1 | 10 | Quest done: First fields!", game.Run("show"));
            game.Run("click GUIStoryQuestCompleted.Close");
            game.Run("click GUIStoryQuestButton.OnClickOpen");
            // Quest 2 is still open with 2 of 3 chickens kept; 80 and 20 are the rewards it lists.
            Assert.Contains("window GUIStoryQuest | storyQuest_questNumber 1 First fields | storyQuest_questNumber 2 A full coop | [643232]Keep: chicken (2 / 3)[-] | 80 | 20 | A full coop", game.Run("show"));
            game.Run("click GUIStoryQuestElement#1.OnClickOpen");

            Assert.Contains("[b][67B839]Harvest: wheat (5 / 5)[-][/b] | 1 | 50 | 1 | 10 | First fields", game.Run("show"));
            // the claim names the story task (11), the answer its quest (1)
            Assert.Equal(11, (int)game.Server.Received("task__storyClaimReward").Single()["id"]);
            // The server marks the first story task as rewarded.
            Assert.Equal(1, (int)game.Server.Farm["storytasks"][0]["rewarded"]);
            Assert.Contains("money 550, coins 21", game.Run("show"));

            // a third chicken bought finishes quest 2, claimed at once
            game.Run("click GUIStoryQuest.OnClickClose");
            // Buying one chicken from the animal shop brings the count to 3 / 3, which finishes
            // quest 2 and claims it without any further click.
            game.Run("click GUIActionBar.OnClickShop");
            game.Run("click GUIShop.OnClickAnimals");
            game.Run("click GUIShopElement#1.OnClickBuy");
            game.Run("click GUIShopInfo.OnClickBuy");
            Assert.Contains("window GUIStoryQuestCompleted | 80 | 20 | Quest done: A full coop!", game.Run("show"));
            // The second claim names story task 12.
            Assert.Equal(12, (int)game.Server.Received("task__storyClaimReward").Last()["id"]);
            Assert.Contains("money 600, coins 21", game.Run("show"));
        }
    }

    /// <summary>The deer comes a second after the cat's quest ends, is hungry again after 5 seconds and leaves 30 seconds after.</summary>
    private static void QuickDeer(FarmObject farm)
    {
        // The second wildlife quest entry is the deer; only its timing is shortened, for the waits
        // in the deer tests.
        FarmObject deer = (FarmObject)farm["wildlifeQuests"][1];
        // With delay 1 a 2-second wait brings the deer in, with interval 5 a 6-second wait makes
        // it hungry again, and with window 30 a 31-second wait outlasts its feeding time.
        deer["delay"] = 1;
        deer["quest"]["interval"] = 5;
        deer["quest"]["window"] = 30;
    }

    [Fact]
    public void TheCatsRewardIsTakenAndTheDeerIsFedUntilItLeavesWithItsReward()
    {
        // Farm(QuickDeer) applies the shortened deer timing to the seed before the session starts.
        using (GameSession game = Farm(QuickDeer))
        {
            game.Run("click GUIWildlifeQuestButton.OnClickOpenQuest");
            Assert.Contains("window GUIWildlifeQuestInfo | wildlifeQuestInfo_head_cat", game.Run("show"));
            game.Run("click GUIWildlifeQuestInfo.Close");
            game.Run("tap Cat");
            Assert.Contains("window GUIWildlifeQuestPetFinish | wildlifeQuestPetFinish_head_cat | wildlifeQuestPetFinish_desc_cat | 50 | 5", game.Run("show"));
            // Taking the reward instead of keeping the cat ends the cat's quest, which lets the
            // deer's one-second delay start.
            game.Run("click GUIWildlifeQuestPetFinish.OnClickReward");
            // Two seconds are more than the one-second delay, so the deer is in the world to tap.
            game.Run("wait 2");
            game.Run("tap WildlifeDeer");
            game.Run("click GUIWildlifeQuestStart.OnClickStart");
            game.Run("tap WildlifeDeer");
            game.Run("click GUIWildlifeQuestFeed.OnClickFeed");
            // Just after a feed the deer is not hungry, so the tap opens that window instead of
            // the feed window.
            game.Run("tap WildlifeDeer");
            Assert.Contains("window GUIWildlifeQuestNotHungry", game.Run("show"));
            game.Run("click GUIWildlifeQuestNotHungry.Close");
            // Six seconds pass the five-second interval, so the second feed is accepted and
            // completes the quest with its reward.
            game.Run("wait 6");
            game.Run("tap WildlifeDeer");
            game.Run("click GUIWildlifeQuestFeed.OnClickFeed");

            string shown = game.Run("show");
            Assert.Contains("window GUIWildlifeQuestReward | 30", shown);
            Assert.Contains("XP 100, money 550", shown);
            // The cat's quest was finished with the reward choice, not by keeping it.
            Assert.Equal("reward", (string)game.Server.Received("wildlife__finishCatQuest").Single()["choice"]);
            // Two feeds were sent and one finish request followed them.
            Assert.Equal(2, game.Server.Received("wildlife__feedDeer").Count);
            Assert.Single(game.Server.Received("wildlife__finishDeerQuest"));
            Assert.Equal(8, (int)game.Server.Farm["items"]["1"]);
            // Once its quest is done the deer is gone from the world.
            Assert.Contains("no world object WildlifeDeer", game.Run("tap WildlifeDeer"));
        }
    }

    [Fact]
    public void TheDeerDiesWhenItsFeedingTimeRunsOut()
    {
        using (GameSession game = Farm(QuickDeer))
        {
            game.Run("tap Cat");
            game.Run("click GUIWildlifeQuestPetFinish.OnClickReward");
            game.Run("wait 2");
            game.Run("tap WildlifeDeer");
            game.Run("click GUIWildlifeQuestStart.OnClickStart");
            // No feed comes, and 31 seconds outlast the 30-second feeding window after the start.
            game.Run("wait 31");

            Assert.Contains("popup | popup_wildlifeDeerDeath | Okay", game.Run("show"));
            Assert.Single(game.Server.Received("wildlife__abortDeerQuest"));
            // The deer's removal on abort must not raise any engine exception.
            Assert.Empty(UnityEngine.Engine.Exceptions);
            Assert.Contains("no world object WildlifeDeer", game.Run("tap WildlifeDeer"));
        }
    }

    [Fact]
    public void ADeerAbandonedBeforeItsStartLeaves()
    {
        using (GameSession game = Farm(QuickDeer))
        {
            game.Run("tap Cat");
            game.Run("click GUIWildlifeQuestPetFinish.OnClickReward");
            game.Run("wait 2");
            game.Run("tap WildlifeDeer");
            // Abandoning the deer before its quest starts also aborts the quest on the server.
            game.Run("click GUIWildlifeQuestStart.OnClickAbandon");

            Assert.Single(game.Server.Received("wildlife__abortDeerQuest"));
            // Skip(1) being empty means no farm reload followed: at most the single initializeFarm
            // request of the start was sent.
            Assert.Empty(game.Server.Received("user__initializeFarm").Skip(1));
            Assert.Contains("no world object WildlifeDeer", game.Run("tap WildlifeDeer"));
        }
    }

    [Fact]
    public void TheCatIsKeptAndNamedAndTheDogWokenAndRenamed()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap Cat");
            // Keeping the cat asks for a name, which is typed and accepted; the server stores that
            // same name for the cat.
            game.Run("click GUIWildlifeQuestPetFinish.OnClickKeepAnimal");
            game.Run("type GUIWildlifeQuestPetName.inputName Mimi");
            game.Run("click GUIWildlifeQuestPetName.OnClickAccept");
            // The first tap wakes the dog, which the server sees as one wakeUpDog request for dog
            // 1, and the second tap opens its info window.
            game.Run("tap Dog");
            game.Run("tap Dog");
            Assert.Contains("window GUIWildlifeQuestPetInfo | dog Rex", game.Run("show"));
            game.Run("click GUIWildlifeQuestPetInfo.OnClickRename");
            game.Run("type GUIWildlifeQuestPetName.inputName Bello");
            // The new name is submitted and then accepted; the info window reopened by the next
            // tap shows it.
            game.Run("click GUIWildlifeQuestPetName.OnSubmit");
            game.Run("click GUIWildlifeQuestPetName.OnClickAccept");
            game.Run("tap Dog");

            Assert.Contains("window GUIWildlifeQuestPetInfo | dog Bello", game.Run("show"));
            Assert.Contains("coins 10", game.Run("show"));
            Assert.Equal("Mimi", (string)game.Server.Received("wildlife__finishCatQuest").Single()["name"]);
            Assert.Equal("Mimi", (string)game.Server.Farm["cats"][0]["name"]);
            Assert.Equal(1, (int)game.Server.Received("wildlife__wakeUpDog").Single()["id"]);
            Assert.Equal("Bello", (string)game.Server.Farm["dogs"][0]["name"]);
        }
    }

    [Fact]
    public void AnAwakeDogFallsAsleepWhenItsTimeRunsOut()
    {
        // The dog's sleep value is set to 20, so the 30-second wait passes it before the dog is
        // tapped.
        using (GameSession game = Farm(farm => farm["dogs"][0]["sleep"] = 20))
        {
            game.Run("wait 30");
            game.Run("tap Dog");

            Assert.Empty(UnityEngine.Engine.Exceptions);
            // The tap after the time ran out raises no engine exception and sends a single wake
            // request.
            Assert.Equal(1, (int)game.Server.Received("wildlife__wakeUpDog").Single()["id"]);
        }
    }

    [Fact]
    public void EventItemsAreSpentForPointsAndTheGiftEventShowsItsInfo()
    {
        using (GameSession game = Farm())
        {
            game.Run("wait 3");
            game.Run("click GUISpecialOfferButton#2.OnClick");
            Assert.Contains("window GUIEventHalloweenOverview | 0 / 100 | 10 | 30 | 0 | event_halloween_overview_head | event_halloween_overview", game.Run("show"));
            game.Run("click GUIEventHalloweenOverview.OnClickSpend");
            // Two increases raise the amount from 1 to 3, the amount of the single increasePoints
            // request.
            game.Run("click GUIEventHalloweenSpend.IncreaseValue");
            game.Run("click GUIEventHalloweenSpend.IncreaseValue");
            game.Run("click GUIEventHalloweenSpend.OnClickSpend");
            // The overview now reads 15 / 100 after 3 items are spent, so each item gives 5
            // points.
            Assert.Contains("window GUIEventHalloweenOverview | 15 / 100 | 10 | 30 | 3 |", game.Run("show"));
            game.Run("click GUISpecialOfferButton#3.OnClick");

            Assert.Contains("window GUIEventGiftInfo | Give your friends presents! 06d:23h:59m left.", game.Run("show"));
            Assert.Equal(3, (int)game.Server.Received("event__increasePoints").Single()["amount"]);
            // The server's store of item 45 is left at 2 after the spend.
            Assert.Equal(2, (int)game.Server.Farm["items"]["45"]);
        }
    }

    [Fact]
    public void AnEndedEventsRewardsComeAsGiftsAndItsButtonGoes()
    {
        using (GameSession game = Farm(farm =>
        {
            // The waits of 3 and 400 seconds together pass the event's end value of 400, so its
            // overview changes from the spend button to the finished state.
            farm["events"][0]["end"] = 400;
            farm["events"][0]["user"]["amount"] = 30;
        }))
        {
            game.Run("wait 3");
            game.Run("click GUISpecialOfferButton#2.OnClick");
            Assert.Contains("event_halloween_overview_btn", game.Run("show"));
            game.Run("click GUIEventHalloweenOverview.Close");
            game.Run("wait 400");
            game.Run("click GUISpecialOfferButton#2.OnClick");
            Assert.Contains("event_halloween_finished", game.Run("show"));
            // After the end, the spend button claims the rewards; the 6-second wait lets them
            // arrive as gifts.
            game.Run("click GUIEventHalloweenOverview.OnClickSpend");
            game.Run("wait 6");

            Assert.Equal(1, (int)game.Server.Received("event__receiveRewards").Single()["eventID"]);
            // The two seeded gift boxes and two reward gifts make 4.
            Assert.Equal(4, SpecialOfferManager.ActualGifts.Count);
            // The ended event is dropped, leaving one event and only two special-offer buttons.
            Assert.Single(EventManager.Events);
            Assert.Contains("no active GUISpecialOfferButton #3 (2 active)", game.Run("click GUISpecialOfferButton#3.OnClick"));
        }
    }
}
