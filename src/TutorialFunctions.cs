/*
 * Works out which tutorial step the player is on from the live game state, and gives the tutorial
 * its per-step hooks. SetTutorialSpecialties switches off interaction across the map, and
 * UnsetTutorialSpecialties switches it back on. Each Trigger method then enables one target,
 * centres the camera on it and adds it to TutorialManager.ActualTutorialStep.ActionObjects. The
 * Disable helpers add shop buttons to that step's DisabledObjects instead. Every instance method
 * here assumes ActualTutorialStep is set and its target exists.
 */
using UnityEngine;

public class TutorialFunctions : MonoBehaviour
{

    /// <summary>
    /// Checks run from the latest step down and return on the first match, so later progress wins
    /// over earlier. For example, a player at level 1 with 5 experience, four productions of item 1
    /// and a customer who still wants one item 1 for 1 money gets 2. The same player without that
    /// customer gets 3. Any level other than 1 or 2 gives -1.
    /// </summary>
    public static int GetActualTutorialStep()
    {
        if (GameManager.Player.Level == 2)
        {
            if (BuildingManager.Buildings.Exists(obj => obj.Data.Type == 24))
            {
                if (BuildingManager.Buildings.Find(obj => obj.Data.Type == 24).Data.Level == 2)
                    return 10;
            }
        }

        if (GameManager.Player.Level == 2)
        {
            // Step 9 is reached once no task with target 44 is left.
            if (!TaskManager.Tasks.Exists(obj => obj.TargetID == 44))
                return 9;
        }

        if (GameManager.Player.Level == 2)
        {
            if (BuildingManager.Buildings.Exists(obj => obj.Data.Type == 44))
                return 8;
        }

        if (GameManager.Player.Level == 2)
        {
            if (ProductionManager.Productions.Exists(obj => obj.ItemID == 25))
                return 7;
        }

        if (GameManager.Player.Level == 2)
        {
            if (BuildingManager.Buildings.Exists(obj => obj.Data.Type == 24))
                return 6;
        }

        if (GameManager.Player.Level == 2)
            return 5;

        // Unlike steps 1 to 3, this check needs no experience, so placing any decoration at level
        // 1 jumps straight to 4.
        if (GameManager.Player.Level == 1 && DecorationManager.Decorations != null && DecorationManager.Decorations.Count > 0)
        {
            return 4;
        }
        
        if (GameManager.Player.Level == 1 && GameManager.Player.Experience >= 4)
        {
            // Step 3 is reached once the one-item starter order (item 1, amount 1, money 1) is
            // gone from TradingManager.Customers.
            if (!TradingManager.Customers.Exists(obj => obj.Money == 1 && obj.Items.Count == 1 && obj.Items[0].ID == 1 && obj.Items[0].Amount == 1))
                return 3;
        }

        if (GameManager.Player.Level == 1  && GameManager.Player.Experience >= 4)
        {
            if (ProductionManager.Productions.Exists(obj => obj.ItemID == 1))
            {
				// Fewer than four productions of item 1 fall through to step 1.
				if (ProductionManager.Productions.FindAll(obj => obj.ItemID == 1).Count >= 4)
					return 2;
            }
        }
        
        if (GameManager.Player.Level == 1 && GameManager.Player.Experience >= 4)
            return 1;

        if (GameManager.Player.Level == 1)
            return 0;

        return -1;
    }

    /// <summary>
    /// Turns off buildings, their colliders, the trading post, the wholesale customer, extensions,
    /// characters and every info-display button, so that only objects a trigger enables again can
    /// be used.
    /// </summary>
    public static void SetTutorialSpecialties()
    {
        BuildingManager.Buildings.ForEach(obj => obj.IsEnabled = false);
        BuildingManager.Buildings.ForEach(obj => obj.collider.enabled = false);
        BuildingTradingPost.Instance.IsEnabled = false;
        BuildingWholesaleCustomer.Instance.IsEnabled = false;
        ExtensionManager.Extensions.ForEach(obj => obj.IsEnabled = false);
        TaskManager.Characters.ForEach(obj => obj.IsEnabled = false);
        TaskManager.Characters.ForEach(obj => obj.collider.enabled = false);
        ObjectInfoDisplayManager.ObjectInfoDisplays.ForEach(obj => obj.SetButtonEnabled(false));
    }

    public static void UnsetTutorialSpecialties()
    {
        BuildingManager.Buildings.ForEach(obj => obj.IsEnabled = true);
        BuildingManager.Buildings.ForEach(obj => obj.collider.enabled = true);
        BuildingTradingPost.Instance.IsEnabled = true;
        BuildingWholesaleCustomer.Instance.IsEnabled = true;
        // Extensions get SetAppearance here rather than IsEnabled = true, so their state comes
        // from that method.
        ExtensionManager.Extensions.ForEach(obj => obj.SetAppearance());
        TaskManager.Characters.ForEach(obj => obj.IsEnabled = true);
        TaskManager.Characters.ForEach(obj => obj.collider.enabled = true);
        ObjectInfoDisplayManager.ObjectInfoDisplays.ForEach(obj => obj.SetButtonEnabled(true));
    }

    /// <summary>
    /// Enables only the first field found and its finished-display button. It centres on the world
    /// x/z, which become the x and y of the point passed in. The button is added as the action
    /// object the step waits on.
    /// </summary>
    public void TriggerFieldPin()
    {
        Building field = BuildingManager.Buildings.Find(obj => obj is BuildingField);
        field.IsEnabled = true;
        field.finishedDisplay.SetButtonEnabled(true);
        CameraController.CenterOnPoint(new Vector3(field.transform.position.x, field.transform.position.z), 1f, 8f);
        TutorialManager.ActualTutorialStep.ActionObjects.Add(field.finishedDisplay.InfoDisplayButton);
    }

    public void TriggerFlowerpotPin()
    {
        Building flowerpot = BuildingManager.Buildings.Find(obj => obj is BuildingDecoration);
        flowerpot.IsEnabled = true;
        flowerpot.finishedDisplay.SetButtonEnabled(true);
        CameraController.CenterOnPoint(new Vector3(flowerpot.transform.position.x, flowerpot.transform.position.z), 1f, 8f);
        TutorialManager.ActualTutorialStep.ActionObjects.Add(flowerpot.finishedDisplay.InfoDisplayButton);
    }

    public void TriggerQuestCharacterPin()
    {
        // Takes the first character in TaskManager.Characters, so the list must not be empty.
        BuildingCharacter character = TaskManager.Characters[0];
        character.IsEnabled = true;
        character.finishedDisplay.SetButtonEnabled(true);
        CameraController.CenterOnPoint(new Vector3(character.transform.position.x, character.transform.position.z), 1f, 8f);
        TutorialManager.ActualTutorialStep.ActionObjects.Add(character.finishedDisplay.InfoDisplayButton);
    }

    /// <summary>
    /// Adds the building itself, not a button, and turns every info-display button off again so the
    /// field is the only target.
    /// </summary>
    public void TriggerPlacedField()
    {
        Building field = BuildingManager.Buildings.Find(obj => obj is BuildingField);
        CameraController.CenterOnPoint(new Vector3(field.transform.position.x, field.transform.position.z), 1f, 8f);
        TutorialManager.ActualTutorialStep.ActionObjects.Add(field);
        ObjectInfoDisplayManager.ObjectInfoDisplays.ForEach(obj => obj.SetButtonEnabled(false));
    }
    
	public void TriggerPlacedBakery()
	{
		Building bakery = BuildingManager.Buildings.Find(obj => obj is BuildingProduction);
		CameraController.CenterOnPoint(new Vector3(bakery.transform.position.x, bakery.transform.position.z), 1f, 8f);
		TutorialManager.ActualTutorialStep.ActionObjects.Add(bakery);
	}

    public void CheckForCompletedWheatProduction()
    {
		// Uses the same four-production threshold as step 2 in GetActualTutorialStep.
		TutorialManager.ActualTutorialStep.PreventExecution = ProductionManager.Productions.FindAll(obj => obj.ItemID == 1).Count >= 4;
    }

    public void TriggerFlowerpotInShop()
    {
        TriggerBuildingInShop("flowerpot001");
    }

	public void TriggerBakeryInShop()
	{
		TriggerBuildingInShop("bakery");
	}

    public void TriggerBenchInShop()
    {
        TriggerBuildingInShop("bench");
        // Also blocks the flowerpot, so the bench is the only decoration the player can buy here.
        DisableFlowerpotInShop();
    }

    public void DisableFlowerpotInShop()
    {
        // Names are only looked up while the decoration tab is the active shop tab.
        if (ShopManager.ActualShopTab == ShopManager.ShopTab.Decoration)
        {
            DisableBuildingInShop("flowerpot001");
        }
    }

    public void DisableBenchAndFlowerpotInShop()
    {
        if (ShopManager.ActualShopTab == ShopManager.ShopTab.Decoration)
        {
            DisableBuildingInShop("flowerpot001");
            DisableBuildingInShop("bench");
        }
    }
    
    /// <summary>
    /// Does nothing when no current shop element has that name. Otherwise the buy button is
    /// recorded as disabled for this step and gets a UIChangeTutorialButtonDisable component.
    /// </summary>
    private void DisableBuildingInShop(string buildingName)
    {
		GUIShopElement shopElement = ShopManager.ActualShopElements.Find(obj => obj.Data.Name == buildingName);
		if (shopElement != null)
		{
			UIButton shopButton = shopElement.ButtonBuy;
			TutorialManager.ActualTutorialStep.DisabledObjects.Add(shopButton);
			shopButton.gameObject.AddComponent<UIChangeTutorialButtonDisable>();
		}
    }

    private void TriggerBuildingInShop(string buildingName)
    {
		GUIShopElement shopElement = ShopManager.ActualShopElements.Find(obj => obj.Data.Name == buildingName);
		if (shopElement != null)
		{
			UIButton shopButton = shopElement.ButtonBuy;
			TutorialManager.ActualTutorialStep.ActionObjects.Add(shopButton);
		}
    }

    public void MoveToActionObject()
    {
        // Uses the first action object, so a trigger must have added one before this runs.
        CameraController.CenterOnPoint(new Vector3(TutorialManager.ActualTutorialStep.ActionObjects[0].transform.position.x, TutorialManager.ActualTutorialStep.ActionObjects[0].transform.position.z), 1f, 8f);
    }
}
