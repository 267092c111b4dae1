/*
 * Detail window for one task. Initialize stores the task and sets the header, character, reward
 * icon and amount, and progress bar. It also chooses which of the finish button, cancel button and
 * help label is shown. Then the task type decides the icon atlas and sprite, the jump target and
 * the description. Finish and cancel send their request through TaskManager and then close the
 * window, and Close notifies TaskManager.CloseTaskWindow before the base close.
 */
using System;
using UnityEngine;

public class GUITaskMenu : GUIBase
{
    #region members

    [SerializeField]
    private UISprite spriteCharacter;

    [SerializeField]
    private UISprite spriteIcon;

    [SerializeField]
    private UILabel labelHead;

    [SerializeField]
    private UILabel labelDescription;

    [SerializeField]
    private UISprite spriteRewardIcon;

    [SerializeField]
    private UILabel labelReward;

    [SerializeField]
    private UIButton buttonFinishTask;

    [SerializeField]
    private UIButton buttonCancelTask;

    [SerializeField]
    private UILabel labelHelp;

    [SerializeField]
    private UISimpleBar barTaskProgress;

    [SerializeField]
    private GUIJumpToBuilding jumpToBuildingScript;

    [SerializeField]
    private UIAtlas atlasIcons;

    [SerializeField]
    private UIAtlas atlasOther;

    /// <summary>
    /// Set by Initialize and read by the finish and cancel callbacks, so Initialize must run first.
    /// </summary>
    private TaskManager.Task data;

    #endregion


    public void Initialize(TaskManager.Task task)
    {
        data = task;
        labelHead.text = TranslationManager.GetTranslation("task_" + task.Type);
        spriteCharacter.spriteName = "Character_" + data.CharacterID;

        // Negative reward IDs choose the diamond, coin or exp sprite. Any other ID is an item, so
        // 12 gives "Icon_12".
        switch (data.RewardID)
        {
            case -3:
                spriteRewardIcon.spriteName = "Diamant";
                break;
            case -2:
                spriteRewardIcon.spriteName = "upcoin";
                break;
            case -1:
                spriteRewardIcon.spriteName = "Level";
                break;
            default:
                spriteRewardIcon.spriteName = "Icon_" + data.RewardID;
                break;
        }
        labelReward.text = data.RewardAmount.ToString();

        // Uses the same "at least the goal" rule as the story tasks; the bar is capped at the
        // goal.
        bool finished = task.CurrentAmount >= task.GoalAmount;
        barTaskProgress.MaxValue = task.GoalAmount;
        barTaskProgress.CurrentValue = finished ? task.GoalAmount : task.CurrentAmount;

        //buttons
        buttonFinishTask.gameObject.SetActive(finished);
        // With the line above, exactly one of the three shows: the finish button when finished,
        // the help label when unfinished and a tutorial, and the cancel button otherwise.
        buttonCancelTask.gameObject.SetActive(!finished && !task.IsTutorial);
        labelHelp.gameObject.SetActive(!finished && task.IsTutorial);


        //structures
        jumpToBuildingScript.Reset();
        // The Reset above clears the last task's jump target, because the obstacle and extension
        // cases may not set a new one. Each description comes from "task_<Type>_desc", with
        // %%VARIABLE%% replaced where a case supplies a value.
        switch (data.Type)
        {
            // All build types use the building icon. The shop entry is matched by BuildingID only,
            // in any tab, and the description stays empty if no entry is found.
            case TaskManager.TaskType.Build:
            case TaskManager.TaskType.BuildBuilding:
            case TaskManager.TaskType.BuildTree:
            case TaskManager.TaskType.BuildField:
            case TaskManager.TaskType.BuildStable:
                //set image
                spriteIcon.atlas = atlasIcons;
                spriteIcon.spriteName = "Icon_b_" + data.TargetID;

                //jump to building
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.ShopBuilding, task.TargetID);

                //translation
                ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find((obj) => { return obj.BuildingID == data.TargetID; });
                labelDescription.text = shopEntry != null ? TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", TranslationManager.GetTranslation(shopEntry.Name)) : String.Empty;
                break;
            // The value put in is "<goal>x <name>"; a goal of 5 gives "5x " followed by the item
            // name.
            case TaskManager.TaskType.Produce:
            case TaskManager.TaskType.Harvest:
                //set image
                spriteIcon.atlas = atlasIcons;
                spriteIcon.spriteName = "Icon_" + data.TargetID;

                //jump to item
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.Item, task.TargetID);

                // translation
                string itemName = TranslationManager.GetTranslation(ProductionManager.GetItemName(data.TargetID));
                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", task.GoalAmount.ToString() + "x " + itemName);
                break;
            // Points the jump at the trading post instance.
            case TaskManager.TaskType.Customer:
                //set image
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "Icon_order";

                //jump to tradingpost
                jumpToBuildingScript.Initialize((Building)BuildingTradingPost.Instance);

                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", task.GoalAmount.ToString());
                break;
            case TaskManager.TaskType.Friends:
                //set image
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "visit_friend";

                //jump to building
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.FriendList, null);

                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", task.GoalAmount.ToString());
                break;
            // Jumps to the first obstacle in the building list; with none, no jump target is set.
            case TaskManager.TaskType.Obstacles:
                //set image
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "remove_obstacles";

                //jump to obstacle
                BuildingObstacle obstacle = (BuildingObstacle)BuildingManager.Buildings.Find((Building obj) => { return obj is BuildingObstacle; });
                if (obstacle != null)
                {
                    jumpToBuildingScript.Initialize(obstacle);
                }

                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", task.GoalAmount.ToString());
                break;
            // Decoration tasks jump to shop category 2.
            case TaskManager.TaskType.DecorationBuild:
                // set image
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "build_deko";

                //jump to building
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.ShopCategory, 2);

                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", task.GoalAmount.ToString());
                break;
            // Targets the first unowned extension that borders an owned one. This description has
            // no value to fill in.
            case TaskManager.TaskType.Extensions:
                //set image
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "expand_farm";

                //jump to extension
                Extension extension = ExtensionManager.Extensions.Find((obj) => { return !obj.Data.Owned && obj.Data.HasOwnedNeighbour; });
                if (extension != null)
                {
                    jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.Extension, extension.Data.ID);
                }

                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc");
                break;
            // Looks for a ruin whose type equals the target ID. The description is empty if no
            // shop entry matches.
            case TaskManager.TaskType.Renovate:
                //set image
                spriteIcon.atlas = atlasIcons;
                spriteIcon.spriteName = "Icon_b_" + data.TargetID;

                //jump to building
                BuildingRuin ruin = (BuildingRuin)BuildingManager.Buildings.Find((Building obj) => { return obj is BuildingRuin && obj.Data.Type == data.TargetID; });
                if (ruin != null)
                {
                    jumpToBuildingScript.Initialize(ruin);
                }

                //translation
                ShopManager.ShopEntry shopEntryToRenovate = ShopManager.ShopEntries.Find((obj) => { return obj.BuildingID == data.TargetID; });
                labelDescription.text = shopEntryToRenovate != null ? TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", TranslationManager.GetTranslation(shopEntryToRenovate.Name)) : String.Empty;
                break;
            // Any other type falls back to the friend-visit icon and jumps to the main building.
            default:
                //set image
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "visit_friend";

                //jump to main building
                jumpToBuildingScript.Initialize((Building)BuildingMain.Instance);

                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc");
                break;
        }
    }

    #region callbacks

    public void OnClickFinish()
    {
        // The request is sent first, then the window closes the same way as with the close button.
        TaskManager.FinishTaskRequest(data);
        OnClickClose();
    }

    public void OnClickCancel()
    {
        TaskManager.CancelTaskRequest(data);
        OnClickClose();
    }

    public void OnClickClose()
    {
        GameManager.CloseOpenWindow();
    }

    #endregion

    public override void Close()
    {
        // TaskManager is told before the base close runs, for every way the window is closed.
        TaskManager.CloseTaskWindow();
        base.Close();
    }
}
