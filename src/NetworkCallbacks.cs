/*
 * Turns JSON replies from the game server into calls on the game's manager classes. Each public
 * callback converts the IJsonResult with ToObject, reads the keys it needs, builds manager data
 * objects and hands them over; many then call UpdateRepeatingData, which applies fields that many
 * replies share: achievements, money, coins, points and unlocks, tasks and story quests. Combined
 * callbacks such as InitializeGameCallback, InitializeFarmCallback and RefreshGameStateCallback
 * pass one reply to several single-purpose callbacks, and each of those re-reads it with its own
 * ToObject call. Some orders matter: recipe parsing looks up the item list that GetConfigCallback
 * fills, and friend-farm productions are attached only after the buildings are created. Private
 * helpers at the end turn JSON arrays into items, productions, tasks, pets, trucks and marketplace
 * slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/*
	Callbacks.cs: This script holds all of the callback functions and handles the JSON response.
*/

public static class NetworkCallbacks
{
	#region Callback functions
	/* The following functions are used for responses from the server. */

    /// <summary>
    /// Response from sending a batch of request collected within a certain time.
    /// </summary>
    /// <param name="response">JSON containing output of the request.</param>
    public static void SendBatchedRequestsCallback(IJsonResult response)
    {
        // The batched reply can hold three independent sections: new crops, new productions and
        // warnings. Any of them may be missing, and each one is handled only when its key is
        // present.
        var data = response.ToObject();

        // Each "newCrops" entry pairs a building uniqueID with a "crops" array. That array is read
        // by the field parser, which uses plantID, start and end, before
        // ProductionManager.ChangeFakeToRealProductions receives it.
        if (data.ContainsKey(("newCrops")))
        {
            var cropEntry = data.GetArray(("newCrops"));

            // The foreach casts every array element to JsonObject, so an element of another JSON
            // type throws InvalidCastException.
            foreach (JsonObject crop in cropEntry)
            {
                int buildingID = crop.GetInt(("uniqueID")).Value;
                ProductionManager.ChangeFakeToRealProductions(GetFieldProductions(buildingID, crop.GetArray(("crops"))));
            }
        }
        // "newProductions" entries use the item-production parser instead, which reads the
        // productionID, started and time keys, so crop and recipe entries cannot share one parser.
        if (data.ContainsKey(("newProductions")))
        {
            var productionEntry = data.GetArray(("newProductions"));

            foreach (JsonObject recipe in productionEntry)
            {
                int buildingID = recipe.GetInt(("uniqueID")).Value;
                ProductionManager.ChangeFakeToRealProductions(GetItemProductions(buildingID, recipe.GetArray(("productions"))));
            }
        }

        // Shared fields are applied only after both production sections, so any task or
        // achievement change in the same reply lands after the productions are updated.
        UpdateRepeatingData(data);

        // Only the presence of "warnings" is checked, not its content. Any warning makes the
        // client ask the server again for the farm overview and the item amounts, rather than
        // trusting its local state.
        if (data.ContainsKey(("warnings")))
        {
            NetworkRequests.GetFarmOverview();
            NetworkRequests.GetItems();
        }
    }

	/// <summary>
	/// Callback of <see cref="NetworkRequests.LoginRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing session id and farm status.</param>
	public static void LoginCallback(IJsonResult response)
	{
		// groupRequest is true only when "groupRequests" exists and equals 1. The nullable
		// comparison also gives false when the value is missing. The false second argument marks
		// this as the normal login path, unlike LoginDifferentDeviceCallback.
		var data = response.ToObject();
        bool groupRequest = (data.ContainsKey("groupRequests") && data.GetInt("groupRequests") == 1);
		GameManager.LoginCallback(data.GetString(("ssid")), false, groupRequest);
	}
	/// <summary>
	/// Callback of <see cref="NetworkRequests.LoginDifferentDeviceRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing session id and game status.</param>
	public static void LoginDifferentDeviceCallback(IJsonResult response)
	{
		// This callback passes true as the second argument of GameManager.LoginCallback, in both
		// branches.
		var data = response.ToObject();
		// Any "warning" key wins over a session id in the same reply. GameManager then gets
		// String.Empty as the session id and false for the group flag.
		if (data.ContainsKey("warning"))
			GameManager.LoginCallback(String.Empty, true, false);
		else
		{
			string ssid = data.GetString("ssid");
            // The group flag follows the same rule as in LoginCallback: the key must be present
            // and its value must be exactly 1.
            bool groupRequest = (data.ContainsKey("groupRequests") && data.GetInt("groupRequests") == 1);
			GameManager.LoginCallback(ssid, true, groupRequest);
		}
	}
	/// <summary>
	/// Callback of <see cref="NetworkRequests.ChangePasswordRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new password.</param>
	public static void ChangePasswordCallback(IJsonResult response)
	{
		// The result flag is true only when "result" exists and holds true. The "password" string
		// is passed on even when the result is false.
		var data = response.ToObject();
        // GetBool returns a nullable bool, so a "result" key without a boolean value makes .Value
        // throw InvalidOperationException.
        GameManager.ChangePasswordCallback((data.ContainsKey("result") && data.GetBool("result").Value == true), data.GetString("password"));
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetTranslationRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing language entries.</param>
	public static void GetTranslationCallback(IJsonResult response)
	{
		// Without a "translations" object the reply is ignored, and TranslationManager keeps
		// whatever state it had before.
		var data = response.ToObject();
		if (data.ContainsKey("translations"))
		{
			TranslationManager.Initialize(data.GetObject("translations"));
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.InitializeGameRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing item informations.</param>
	public static void InitializeGameCallback(IJsonResult response)
	{
		// All five sub-callbacks read the same reply. GetConfigCallback must run before
		// GetProductionRecipesCallback, because recipe parsing searches ProductionManager.Items
		// for each output item. If the order were swapped, List.Find would return null and
		// ReturnCopy would throw NullReferenceException.
		GetConfigCallback(response);
		GetProductionRecipesCallback(response);
		GetDecorationConfigCallback(response);
		GetTruckRentPricesCallback(response);
        GetObstaclePriceCallback(response);

        // After the sub-callbacks, the remaining top-level scalar settings are read from a fresh
        // JsonObject of the same reply.
        var data = response.ToObject();
        // Exactly two pet configs are built, one for cats and one for dogs. Each takes its own
        // interval and amount keys, but both use the single shared "renameAnimalCost" value.
        List<WildlifeQuestManager.PetTypeConfig> petConfigs = new List<WildlifeQuestManager.PetTypeConfig>();
        petConfigs.Add(new WildlifeQuestManager.PetTypeConfig()
        {
            PetType = WildlifeQuestManager.WildlifeQuestType.Cat,
            MoneyInterval = data.GetInt("catMoneyInterval").Value,
            MoneyAmount = data.GetInt("catMoneyAmount").Value,
            RenameCost = data.GetInt("renameAnimalCost").Value
        });
        petConfigs.Add(new WildlifeQuestManager.PetTypeConfig()
        {
            PetType = WildlifeQuestManager.WildlifeQuestType.Dog,
            MoneyInterval = data.GetInt("dogMoneyInterval").Value,
            MoneyAmount = data.GetInt("dogMoneyAmount").Value,
            RenameCost = data.GetInt("renameAnimalCost").Value
        });
        // WildlifeQuestManager receives both pet configs in one call, after the list is complete.
        WildlifeQuestManager.InitializePetTypeConfig(petConfigs);
		// These scalar settings are read with .Value, so the reply must carry values for
		// "clickAllPinsCost", "moneyPerCoin" and "marketFee". Otherwise the nullable getter
		// throws.
		RelationsManager.FinishAllVisitsCost = data.GetInt("clickAllPinsCost").Value;
		CoinConvertManager.ExchangeRate = data.GetInt("moneyPerCoin").Value;
		// The market fee arrives as a double and is narrowed to float for MarketplaceManager.
		MarketplaceManager.InsertionCharge = (float)data.GetDouble("marketFee").Value;

        // "paymentConfig" is optional. When it is absent, PaymentManager.SetPaymentServerConfig is
        // not called at all.
        if (data.ContainsKey("paymentConfig"))
        {
            var paymentConfig = data.GetArray("paymentConfig");
            List<PaymentManager.PaymentItem> paymentItems = new List<PaymentManager.PaymentItem>();
            // Each entry must hold the base, bonus, tier and action keys, and it becomes one
            // PaymentItem in the order the server sent.
            foreach (JsonObject entry in paymentConfig)
            {
                PaymentManager.PaymentItem p = new PaymentManager.PaymentItem();
                p.Base = entry.GetInt("base").Value;
                p.Bonus = entry.GetInt("bonus").Value;
                p.Tier = entry.GetString("tier");
                // Only an action value of 1 marks the entry as a bonus offer. Any other number
                // gives false.
                p.IsBonusOffer = (entry.GetInt("action").Value == 1);
                paymentItems.Add(p);
            }

            // The full list is handed over once, after every entry has been parsed.
            PaymentManager.SetPaymentServerConfig(paymentItems);
        }
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.InitializeFarmRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing level, experience, buildings and extensions.</param>
	public static void InitializeFarmCallback(IJsonResult response)
	{
		// Farm setup is split into four readers of the same reply: profile, extension areas,
		// building instantiation with upgrade data, and pending gifts. Each reads only its own
		// keys.
		GetUserProfileCallback(response);
		GetExtensionConfigurationCallback(response);
		GetFarmBuildingsCallback(response);
		GetGiftsCallback(response);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.RefreshGameStateRequest"/>.
	/// </summary>
	/// <param name="response"></param>
	public static void RefreshGameStateCallback(IJsonResult response)
	{
		// The refresh reply bundles many sections. Some sub-callbacks check for their key first,
		// such as trucks, quests, specialCustomer, storytasks and wildlife. Others read their key
		// unconditionally: GetItemsCallback needs silo and shelter, and GetCurrentTaskCallback
		// needs tasks.
		GetFarmOverviewCallback(response);
		GetItemsCallback(response);
		GetCurrentTaskCallback(response);
		GetTrucksCallback(response);
		GetCustomersCallback(response);
		GetWholesaleCustomerCallback(response);
		GetSpecialOffersCallback(response);
		GetStoryQuestOverviewCallback(response);
        // The wildlife quest is read last and may in turn start the pet or deer sub-callback on
        // the same reply.
        GetWildlifeQuestCallback(response);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetUserProfileRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing user name, level and experience points.</param>
	public static void GetUserProfileCallback(IJsonResult response)
	{
		// Every profile field except "is_payment" is read with .Value, so the profile reply must
		// carry all of them.
		var data = response.ToObject();
		
		// HasFirstPayment is true only when "is_payment" exists and equals 1. A missing key or any
		// other number gives false.
		GameManager.PlayerData playerData = new GameManager.PlayerData()
		{
			ID=data.GetInt("user_id").Value,
			Money = data.GetInt("money").Value,
			Coins = data.GetInt("coins").Value,
			Level = data.GetInt("level").Value,
			Experience = data.GetInt("points").Value,
			ExperienceNextLevel = data.GetInt("nextLevel").Value, 
			ExperienceCurrentLevel = data.GetInt("currentLevel").Value,
			Name = data.GetString("name"),
			Avatar = data.GetInt("avatar").Value,
            HasFirstPayment = ((data.ContainsKey("is_payment")) && ( data.GetInt("is_payment") == 1))
		};
		
		// Player data is pushed first. The device account name is then set from the name just
		// parsed, not from GameManager state.
		GameManager.UpdatePlayerData(playerData);

		// SetDeviceAccountName receives the same name string that went into PlayerData.
		GameManager.SetDeviceAccountName(playerData.Name);
		
		// The block settings are stored as integers: 1 means blocked, and every other value means
		// not blocked.
		StatsManager.UpdateSettings(new StatsManager.Settings()
		{
			BlockFriendRequests = (data.GetInt("fl_block").Value == 1),
			BlockMessages = (data.GetInt("msg_block").Value == 1)
		});
		
		// The friend slot price is passed as 0 here. Only AddFriendSlotCallback supplies a real
		// price from "slotPrice".
		RelationsManager.SetSlots(data.GetInt("maxFriends").Value, 0);

		// Set current tutorial
		TutorialManager.SetTutorial(data.GetInt("tutorial").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetUserStatsRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing user name, level and statistic.</param>
	public static void GetUserStatsCallback(IJsonResult response)
	{
		// All eight statistic counts are read with .Value, so each one must be present in the
		// stats reply.
		var data = response.ToObject();
		
		StatsManager.InitializeCallback(new StatsManager.Stats()
		{
			StructureAmount = data.GetInt("structureAmount").Value,
			QuestAmount = data.GetInt("questAmount").Value,
			TaskAmount = data.GetInt("taskAmount").Value,
			AchievementAmount = data.GetInt("achievementAmount").Value,
			AnimalAmount = data.GetInt("animalAmount").Value,
			ExtensionAmount = data.GetInt("extensionAmount").Value,
			DecorationAmount = data.GetInt("decoAmount").Value,
			FriendAmount = data.GetInt("friendAmount").Value
		});
	}

	/// <summary>
	/// Callback of <see cref="NetworkRequests.ChangeUserNameRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new name.</param>
	public static void ChangeUserNameCallback(IJsonResult response)
	{
		// The new name comes from "username". The warning text, or String.Empty when there is
		// none, goes to StatsManager in the same call.
		var data = response.ToObject();

		//Change username if success, otherwise show warning message.
	 	StatsManager.ChangeUserNameCallback(data.GetString("username"), (data.ContainsKey("warning")? data.GetString("warning") : String.Empty));
		// Shared fields are applied after the rename result, so a task or achievement tied to the
		// rename is updated last.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.ChangeUserAvatarRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new avatar id.</param>
	public static void ChangeUserAvatarCallback(IJsonResult response)
	{
		// Only the new avatar id is read from the reply.
		var data = response.ToObject();
	 	// StatsManager receives the avatar id as a plain int, so a reply without an "avatar" value
	 	// throws here.
	 	StatsManager.ChangeUserAvatarCallback(data.GetInt("avatar").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.DeleteAccountRequest"/>.
	/// </summary>
	/// <param name="response">Empty JSON.</param>
	public static void DeleteAccountCallback(IJsonResult response)
	{
		// We can't delete the device account, so we have to close the game
		Application.Quit();
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetFarmOverviewRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing buildings, production, harvest slots and animals.</param>
	public static void GetFarmOverviewCallback(IJsonResult response)
	{
		// Rebuilds all production, decoration, obstacle and animal state from the "data" array. If
		// "data" is missing, nothing is cleared and nothing is set.
		var data = response.ToObject();

		// All the rebuilding below depends on this key, including the call that clears every
		// production.
		if (data.ContainsKey("data"))
		{
			// A list to contain the obstacle event to enable time display
			List<ObstacleManager.ObstacleEvent> obstacleList = new List<ObstacleManager.ObstacleEvent>();
			
			// Each entry of "data" describes one building by uniqueID, plus optional sections for
			// its productions, obstacles, decorations and animals.
			var buildings = data.GetArray("data");

			// Animals from all buildings go into this one list, which ProductionManager receives
			// in a single call after the loop.
			List<ProductionManager.Animal> animals = new List<ProductionManager.Animal>();
			// Clearing happens before the loop, so buildings absent from this reply lose their
			// productions. Moving it later would wipe the productions just set.
			ProductionManager.DeleteAllProductions();
			
			// Each building may carry several sections at once, such as plants and obstacles.
			// Every section is checked on its own.
			foreach (JsonObject building in buildings)
			{
				// The building id is read once here and reused by every section of this entry.
				int buildingID = building.GetInt("uniqueID").Value;

                // Plants go through the field parser, products through the item parser and barn
                // entries through the animal parser. All three are tagged as Initialization
                // productions.
                if (building.ContainsKey("plants"))
                {
                    ProductionManager.SetProduction(buildingID, GetFieldProductions(buildingID, building.GetArray("plants")), ProductionManager.ProductionType.Initialization);
                }

                if (building.ContainsKey("products"))
                {
                    // Products use the item parser with the productionID, started and time keys.
                    ProductionManager.SetProduction(buildingID, GetItemProductions(buildingID, building.GetArray("products")), ProductionManager.ProductionType.Initialization);
                }

                if (building.ContainsKey("barn"))
                {
                    // Barn entries use the animal parser, which reads the same keys as the item
                    // parser.
                    ProductionManager.SetProduction(buildingID, GetAnimalProductions(buildingID, building.GetArray("barn")), ProductionManager.ProductionType.Initialization);
                }

                // Only the first obstacle entry's "time" becomes the event duration. A null or
                // empty obstacles array adds no event.
                if (building.ContainsKey("obstacles"))
                {
                    // The obstacles array is fetched once and checked for null and for a count
                    // above zero before element 0 is read.
                    var obstacleData = building.GetArray("obstacles");
                    if ((obstacleData != null) && (obstacleData.Count > 0))
                    {
                        // The event is created with the building id, and its Duration is taken
                        // from the first entry's "time".
                        ObstacleManager.ObstacleEvent obstacleEvent = new ObstacleManager.ObstacleEvent(buildingID)
                        {
                            Duration = ((JsonObject)obstacleData[0]).GetInt("time").Value
                        };
                        // Obstacle events are collected into one list for all buildings, together
                        // with the ruin events added below.
                        obstacleList.Add(obstacleEvent);
                    }
                }
				// Only the first bush entry is read. Its time, start value and cycle count go to
				// the four-argument AddDecoration.
				if (building.ContainsKey("bushes"))
				{
					// Element 0 is cast straight to JsonObject, and a null element is caught by
					// the check below.
					JsonObject bush = (JsonObject) building.GetArray("bushes")[0];

					// A null first bush entry is skipped, and no decoration is added for this
					// building.
					if (bush != null)
					{
						// The time, start and cycle values of the first bush entry go to
						// DecorationManager together with the building id.
						DecorationManager.AddDecoration(buildingID, bush.GetDouble("time").Value, bush.GetDouble("started").Value, bush.GetInt("cycles").Value);
					}
				}
                // Decorations read the first "decoration" entry, and the "maxCycles" value is read
                // from the building itself, not from that entry.
                if (building.ContainsKey("decoration"))
                {
                    // Element 0 is cast to JsonObject, so a null first entry is skipped below.
                    JsonObject decoration = (JsonObject)building.GetArray("decoration")[0];

                    // A null first decoration entry adds nothing.
                    if (decoration != null)
                    {
                        // A positive maxCycles selects the cyclic overload, which gets the current
                        // cycle and the limit. Otherwise only the time is passed. For example,
                        // maxCycles 0 takes the time-only path.
                        if (building.ContainsKey("maxCycles") && (building.GetInt("maxCycles").Value > 0))
                        {
                            // The cyclic call passes the entry's time and current "cycle" together
                            // with the building's "maxCycles".
                            DecorationManager.AddDecoration(buildingID, decoration.GetDouble("time").Value, decoration.GetInt("cycle").Value, building.GetInt("maxCycles").Value);
                        }
                        else
                        {
                            // The time-only overload is used when "maxCycles" is missing or not
                            // positive.
                            DecorationManager.AddDecoration(buildingID, decoration.GetDouble("time").Value);
                        }
                    }
                }

				// Every animal entry becomes one Animal record. Its BuildingID is read again from
				// uniqueID, so it matches buildingID.
				if (building.ContainsKey("animals"))
				{
					// A building's "animals" array may hold several kinds, and each becomes its
					// own record.
					var animalData = building.GetArray("animals");
					
					// Each entry needs animal_id and animal_amount values.
					foreach (JsonObject animal in animalData)
					{
						// Own-farm animal entries use "animal_amount", unlike the friend-farm
						// reply, which uses "animal_count".
						ProductionManager.Animal farmAnimal = new ProductionManager.Animal()
						{
							ID = animal.GetInt("animal_id").Value,
							BuildingID = building.GetInt("uniqueID").Value,
							Amount = animal.GetInt("animal_amount").Value
						};
						// Animals are only collected here and are passed on once after the loop.
						animals.Add(farmAnimal);
					}
				}

                // Ruins use "finishtime" instead of "time", but they join the same obstacle event
                // list as the obstacles.
                if (building.ContainsKey("ruins"))
                {
                    // The ruins array is fetched once and checked like the obstacles array.
                    var ruinData = building.GetArray("ruins");
                    // Null and empty ruin arrays are skipped, and only element 0 is used.
                    if ((ruinData != null) && (ruinData.Count > 0))
                    {
                        // The ruin event is keyed by the same building id as an obstacle event
                        // would be.
                        ObstacleManager.ObstacleEvent obstacleEvent = new ObstacleManager.ObstacleEvent(buildingID)
                        {
                            Duration = ((JsonObject)ruinData[0]).GetInt("finishtime").Value
                        };
                        // Ruin events are added to the same list as obstacle events.
                        obstacleList.Add(obstacleEvent);
                    }
                }
			}
			// The collected events are set even when the list is empty, so ObstacleManager then
			// gets an empty list.
			ObstacleManager.SetEventValues(obstacleList);
			// All animals for the farm are set in one call, after the loop.
			ProductionManager.SetAnimals(animals);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetFarmBuildingsRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing farm structures information.</param>
	public static void GetFarmBuildingsCallback(IJsonResult response)
	{
		// "structures" is required. Every entry becomes a BuildingData through ReturnBuildingData,
		// and an entry with an "upgrade" object also yields an Upgrade record.
		var data = response.ToObject();
		var structures = data.GetArray("structures");
		
		// The building list and the upgrade list are filled in the same pass and passed on
		// separately at the end.
		List<BuildingManager.BuildingData> farmBuildings = new List<BuildingManager.BuildingData>();
		List<UpgradeManager.Upgrade> upgradeList = new List<UpgradeManager.Upgrade>();
		
		// Each structure entry must carry every key that ReturnBuildingData reads.
		foreach (JsonObject dat in structures)
		{
			// Each building is added whether or not it has an upgrade.
			farmBuildings.Add(ReturnBuildingData(dat));
			

			// Only buildings that can still be upgraded carry this object.
			if (dat.ContainsKey("upgrade"))
			{
				// The upgrade object must hold money, coins and an items array.
				var upgradeData = dat.GetObject("upgrade");
				// The upgrade is keyed by the building's uniqueID and takes its money, coins and
				// required items from the upgrade object.
				UpgradeManager.Upgrade upgrade = new UpgradeManager.Upgrade
				{
					BuildingID = dat.GetInt("uniqueID").Value,
					Money = upgradeData.GetInt("money").Value,
					Coins = upgradeData.GetInt("coins").Value,
					Items = ReturnItemList(upgradeData.GetArray("items"))
				};
				
				// NewCapacity is set only when the upgrade reports it. Otherwise the Upgrade keeps
				// its default.
				if (upgradeData.ContainsKey("newCapacity"))
				{
					upgrade.NewCapacity = upgradeData.GetInt("newCapacity").Value;
				}
				
				// The upgrade record joins the list that UpgradeManager receives after all
				// buildings are placed.
				upgradeList.Add(upgrade);
			}
		}
		
		// All buildings are instantiated first, and only then are the upgrade values set.
		BuildingManager.InstantiateBuildings(farmBuildings);
		// UpgradeManager receives every upgrade from this reply in one list.
		UpgradeManager.SetValues(upgradeList);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetUserStatusUpdateRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing number of open friend request and unread messages.</param>
	public static void GetUserStatusUpdateCallback(IJsonResult response)
	{
		// A periodic status reply. "mails" and "invites" are required, and every other section is
		// optional and handled independently.
		var data = response.ToObject();
		
		// The unread message count is set from the required "mails" value.
		MessageManager.SetUnreadMessages(data.GetInt("mails").Value);
		// The open invite count is set from the required "invites" value.
		RelationsManager.SetOpenFriendInvites(data.GetInt("invites").Value);
		// GetPetStatusCallback reads "dogs" and "cats" from the same reply and applies shared
		// fields itself.
		GetPetStatusCallback(response);
		// Shared fields from this reply are then applied here as well.
		UpdateRepeatingData(data);
        // Item changes are added without a building id, so they go through the overload with no
        // source building.
        if (data.ContainsKey("itemChanges"))
        {
            AddItems(data.GetArray("itemChanges"));
        }

        // Every news id is handed to NewsManager one at a time, in array order.
        if (data.ContainsKey("sysNewsIds"))
        {
            var messages = data.GetArray("sysNewsIds");
            // An index loop is used because the array holds plain integers, read with
            // messages.GetInt(index).
            for (int index = 0; index < messages.Count; index++)
            {
                NewsManager.CheckNewsForID(messages.GetInt(index).Value);
            }
        }

        // Only the presence of "eventsRunning" counts. Its value is ignored, and EventManager then
        // requests the event list itself.
        if (data.ContainsKey("eventsRunning"))
        {
            EventManager.GetEventsRequest();
        }

        // The login bonus flow starts only when the flag is present and true.
        if (data.ContainsKey("loginbonus"))
        {
            if (data.GetBool("loginbonus").Value)
            {
                DailyLoginBonusManager.InitializeRequest();
            }
        }

        // The friend-heart count is replaced with the value sent.
        if (data.ContainsKey("friendpoints"))
        {
            FriendRewardManager.SetFriendHearts(data.GetInt("friendpoints").Value);
        }

        // Each market entry contributes only its uniqueID. The ids of marketplaces holding money
        // are passed as one list.
        if (data.ContainsKey("markets"))
        {
            // Each entry of "markets" is a JsonObject with a uniqueID.
            var marketsWithMoney = data.GetArray("markets");
            List<int> marketsWithMoneyList = new List<int>();
            foreach (JsonObject market in marketsWithMoney)
            {
                marketsWithMoneyList.Add(market.GetInt("uniqueID").Value);
            }
            // The list is set even when the "markets" array is empty.
            MarketplaceManager.SetMoneyContainingMarketplaces(marketsWithMoneyList);
        }

        // The advertisement colour arrives as a hex string. In the link and the picture path, the
        // two-character sequence backslash-n is replaced with a real newline.
        if (data.ContainsKey("advertisement"))
        {
            // The advertisement object must hold color, link and picture strings.
            var adret = data.GetObject("advertisement");
            CrossPromotionManager.Initialize(new CrossPromotionManager.CrossPromotionData()
                {
                    BackgroundColor = ColorConverter.HexToColor(adret.GetString("color")),
                    PromoLink = adret.GetString("link").Replace("\\n", "\n"),
                    PicturePath = adret.GetString("picture").Replace("\\n", "\n"),
                });
        }
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.LogError"/>.
	/// </summary>
	/// <param name="response">Empty JSON.</param>
	public static void LogErrorCallback(IJsonResult response)
	{}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetShopInventoryRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing sales structures.</param>
	public static void GetShopInventoryCallback(IJsonResult response)
	{
		// Builds one ShopEntry per element of the required "data" array and hands the full list to
		// ShopManager.
		var data = response.ToObject();
		var shopData = data.GetArray("data");
		
		List<ShopManager.ShopEntry> buildingList = new List<ShopManager.ShopEntry>();
		
		// Each entry needs the category, shopID, typeID, name, level, required and cost keys.
		foreach (JsonObject entry in shopData)
		{
			// A new ShopEntry is filled field by field for each shop entry.
			ShopManager.ShopEntry building = new ShopManager.ShopEntry();
			
			// Find out in which category this entry has to be sorted.
            switch (entry.GetInt("category").Value)
			{
			// Codes 0, 1, 4 and 9 share the Fields tab, 3 and 7 share Decoration, and 2, 5 and 6
			// each have their own tab. Any other code leaves Category at its default value.
			case 0: // field
			case 1: // plants
            case 4: // deco
            case 9:
				building.Category=ShopManager.ShopTab.Fields;
				break;
			case 2: // building
				building.Category=ShopManager.ShopTab.Buildings;
				break;
			case 3: // decoration
            case 7:
				building.Category=ShopManager.ShopTab.Decoration;
				break;
			case 5: // animal
				building.Category=ShopManager.ShopTab.Animals;
				break;
			case 6: // tool
				building.Category=ShopManager.ShopTab.Tools;
				break;
			}
			
			// The shop id is kept as a string, while the building type is read as an integer.
			building.ID = entry.GetString("shopID");
			building.BuildingID = entry.GetInt("typeID").Value;
			
			// The display name comes straight from the entry.
			building.Name = entry.GetString("name");
			// The description key is derived from the name. For example, the name "barn" gives
			// "barn_desc".
			building.Description = building.Name + "_desc";
			
			// The required level and required building are read with .Value, so both must be
			// present.
			building.RequiredLevel = entry.GetInt("level").Value;
			building.RequiredBuilding = entry.GetInt("required").Value;
			// NextLevel, MaxCount and CurrentCount keep the nullable result of GetInt, so these
			// keys may be missing without throwing.
			building.NextLevel = entry.GetInt("next");
			
			// A missing "shop" key means the entry can be bought. When the key is present, only 1
			// means true.
			building.PurchaseableInShop = entry.ContainsKey("shop") ? (entry.GetInt("shop").Value == 1) : true;

			// MaxCount is set only when a "limit" key is present.
			if (entry.ContainsKey("limit"))
				building.MaxCount = entry.GetInt("limit");
			// CurrentCount is read without .Value, so a missing "current" value leaves it null.
			building.CurrentCount = entry.GetInt("current");

			// A discount is applied only when the key is present.
			if (entry.ContainsKey("discount"))
				building.Discount = entry.GetInt("discount").Value;
			
			// The cost object is required and must hold money and coins. Required tools are
			// optional.
			var cost = entry.GetObject("cost");
			building.CostMoney = cost.GetInt("money").Value;
			// Coin cost is read with .Value like the money cost.
			building.CostCoins = cost.GetInt("coins").Value;
			
			// Tool costs are read only when present. Otherwise CostItems keeps its default.
			if (cost.ContainsKey("tools"))
				building.CostItems = ReturnItemList(cost.GetArray("tools"));
			
			// The finished entry is added to the list passed to ShopManager after the loop.
			buildingList.Add(building);
		}
		
		// ShopManager receives the complete list in one call.
		ShopManager.SetShopEntries(buildingList);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetShopBuildingInfoRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing a list of animals or produced items.</param>
	public static void GetShopBuildingInfoCallback(IJsonResult response)
	{
		// Three outcomes are possible. With "tools", an item list is shown. Otherwise the first
		// key found among products, animals and items, in that order, is read as a list of ids.
		// With no "info" at all, null is passed.
		var data = response.ToObject();
		
		if (data.ContainsKey("info"))
		{
			// From here on, data refers to the inner info object.
			data = data.GetObject("info");
			// A tools list takes priority over every other info key.
			if (data.ContainsKey("tools"))
			{
				// Tools are read as item objects with ids and amounts.
				ShopManager.ShowInfoCallback(ReturnItemList(data.GetArray("tools")));
			}
			else
			{
				// When no known key is found, this list stays empty and is still passed on, which
				// differs from the null passed when "info" is missing.
				List<int> itemList = new List<int>();
				string entryName = String.Empty;
				bool isAnimal = false;

				// The order of these checks decides which list wins if the info holds several of
				// them.
				if (data.ContainsKey("products"))
				{
					entryName = "products";
				}
				else if (data.ContainsKey("animals"))
				{
					// Only the animals key sets isAnimal, which tells ShopManager how to show the
					// ids.
					entryName = "animals";
					isAnimal = true;
				}
				else if (data.ContainsKey("items"))
				{
					entryName = "items";
				}
				
				// Skips reading when none of the three keys was present.
				if (!String.IsNullOrEmpty(entryName))
				{
					JsonArray productEntry = data.GetArray(entryName);
					// Each element is cast to string, and int.Parse throws FormatException on a
					// non-numeric value.
					foreach (string product in productEntry)
					{
						// For example, the string "12" becomes the id 12.
						itemList.Add(int.Parse(product));
					}
				}
				
				// Passes the id list and the animal flag together.
				ShopManager.ShowInfoCallback(itemList, isAnimal);
			}	
		}
		else
		{
			// An empty list => display unlock window.
			ShopManager.ShowInfoCallback(null);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.BuyBuildingRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing instantiation information of building.</param>
	public static void BuyBuildingCallback(IJsonResult response)
	{
		// Dispatches on the "response" string. Unknown values do nothing in the switch, but the
		// upgrade check and the shared fields below still run.
		var data = response.ToObject();
		
		// The response name decides which kind of purchase is handled.
		switch (data.GetString("response"))
		{
		// An animal purchase adds exactly one animal to the given building.
		case "buyAnimal":
			// The Animal record takes its animalID and building uniqueID from the reply and has
			// Amount fixed at 1.
			ProductionManager.AddAnimal(new ProductionManager.Animal()
			{
				ID = data.GetInt("animalID").Value,
				BuildingID = data.GetInt("uniqueID").Value,
				Amount = 1
			});
			break;
		// Building purchases, bonus structures and structure gifts all place a new building at
		// level 1, using the type id and the sizeX and sizeY values.
		case "buyBuilding":
        case "payBonusStructure":
        case "structureGift":
			// The size is built as a Vector2 from the two integer dimensions.
			BuildingManager.PlaceBuildingFromShop(new BuildingManager.BuildingData()
			{
				ID = data.GetInt("uniqueID").Value,
				Type = data.GetInt("typeID").Value,
				Size = new Vector2(data.GetInt("sizeX").Value, data.GetInt("sizeY").Value),
				Level = 1
			});
			break;
		// A toolbox purchase only adds its item changes, which is why OpenGiftCallback skips
		// adding them a second time.
		case "buyToolbox":
			if (data.ContainsKey("itemChanges"))
			{
				AddItems(data.GetArray("itemChanges"));
			}
        	break;
        default: 
            break;	
		}
		
		// The upgrade is applied only when the reply contains no false value anywhere, as checked
		// by ContainsValue(false). This Upgrade record sets no Coins.
		if (data.ContainsKey("upgrade") && (!data.ContainsValue(false)))
		{
			// The upgrade object must contain money and an items array.
			var upgradeData = data.GetObject("upgrade");
			// The upgrade record is keyed by the top-level uniqueID of the reply.
			UpgradeManager.SetValues(new UpgradeManager.Upgrade()
			{
				BuildingID = data.GetInt("uniqueID").Value,
				Money = upgradeData.GetInt("money").Value,
				Items = ReturnItemList(upgradeData.GetArray("items"))
			});
		}
		
		// Shared fields are applied after the purchase handling for every response type.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.UpgradeBuildingRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing building id and new level.</param>
	public static void UpgradeBuildingCallback(IJsonResult response)
	{
		// Success replies carry "upgradeBuilding", and failure replies carry "upgradeFail" with
		// the missing resources. Any other response value does nothing.
		var data = response.ToObject();
		
		if (data.GetString("response") == "upgradeBuilding")
		{
			// The building id is read once and used by every step of the success branch.
			int buildingID = data.GetInt("uniqueID").Value;

			// A further "upgrade" object describes the next upgrade step. If it is absent, the
			// building has no next upgrade, and the stored upgrade is removed.
			if (data.ContainsKey("upgrade"))
			{
				// The next-step object must hold money, coins and items.
				var upgradeData = data.GetObject("upgrade");
				// The record describes the next upgrade of the same building.
				UpgradeManager.Upgrade upgrade = new UpgradeManager.Upgrade
				{
					BuildingID = buildingID,
					Money = upgradeData.GetInt("money").Value,
					Coins = upgradeData.GetInt("coins").Value,
					Items = ReturnItemList(upgradeData.GetArray("items"))
				};
				
				// The new capacity is set only when the server sends one.
				if (upgradeData.ContainsKey("newCapacity"))
				{
					upgrade.NewCapacity = upgradeData.GetInt("newCapacity").Value;
				}
				//We have to do this setvalues at the beginning, because other functions need the data
				UpgradeManager.SetValues(upgrade);
			}
			else
			{
				// RemoveUpgrade runs when the reply has no next upgrade step.
				UpgradeManager.RemoveUpgrade(buildingID);
			}
			// The capacity overload is used only when the reply carries "capacity". Both overloads
			// need "upgradeLevel".
			if (data.ContainsKey("capacity"))
			{
				UpgradeManager.UpgradeBuildingCallback(buildingID, data.GetInt("upgradeLevel").Value, data.GetInt("capacity").Value);
			}
			else
			{
				// Without a capacity value, only the building id and the new level are passed.
				UpgradeManager.UpgradeBuildingCallback(buildingID, data.GetInt("upgradeLevel").Value);
			}
			// Item changes are added without a building id.
			if (data.ContainsKey("itemChanges"))
			{
				AddItems(data.GetArray("itemChanges"));
			}
			
			// Shared fields are applied only on success. The failure branch skips them.
			UpdateRepeatingData(data);
		}
		else if (data.GetString("response") == "upgradeFail")
		{
			// The "missing" object must hold money. Its items list is optional and becomes null
			// when absent.
			var missingItems = data.GetObject("missing");
			// The premium dialog gets the missing items, the missing money, the building id, the
			// coin cost and the Upgrade type.
			ProductionManager.GetProduceWithPremiumCostCallback(
                        (missingItems.ContainsKey("items") ? ReturnItemList(missingItems.GetArray("items")) : null),
				missingItems.GetInt("money").Value,
				data.GetInt("uniqueID").Value,
				data.GetInt("coinsCost").Value,
				GUIProduceWithPremium.PremiumProductionType.Upgrade);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetSellAnimalInfoRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing sell price.</param>
	public static void GetSellAnimalInfoCallback(IJsonResult response)
	{
		// Only the refund amount for the animal is read.
		var data = response.ToObject();
		
		// ProductionManager receives the refund money value as a plain int.
		ProductionManager.InitializeSellAnimalCallback(data.GetInt("refundMoney").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.SellAnimalRequest"/>
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
	public static void SellAnimalCallback(IJsonResult response)
	{
		// The building id comes from the reply, not from local selection state.
		var data = response.ToObject();
		// The animal is removed by building id before the shared fields are applied.
		ProductionManager.RemoveAnimal(data.GetInt("uniqueID").Value);
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.MoveBuildingRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
	public static void MoveBuildingCallback(IJsonResult response)
	{
		// Moving needs no local change here beyond the shared fields.
		var data = response.ToObject();
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.DestroyBuildingRefundAmountRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing refund money and coins.</param>
	public static void GetDestroyBuildingRefundAmountCallback(IJsonResult response)
	{
		// The refund values sit inside a nested "refunds" object, not at the top level.
		var data = response.ToObject().GetObject("refunds");
		// Both refund amounts are read with .Value, so money and coins must both be present.
		BuildingManager.GetDeleteRefundAmountCallback(data.GetInt("money").Value, data.GetInt("coins").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.DestroyBuildingRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
	public static void DestroyBuildingCallback(IJsonResult response)
	{
		// Only shared fields are applied after a building is destroyed.
		var data = response.ToObject();
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.InformServerThatThereIsNoSpaceToPlace"/>.
	/// </summary>
	/// <param name="response"></param>
	public static void InformServerThatThereIsNoSpaceToPlaceCallback(IJsonResult response)
	{
		// Shared fields come first, and then any gifts in the same reply are loaded, because an
		// item that has no room to be placed may come back as a gift entry.
		var data = response.ToObject();
		UpdateRepeatingData(data);
        GetGiftsCallback(response);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetConfigRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing item informations.</param>
	public static void GetConfigCallback(IJsonResult response)
	{
		// Builds the full item catalogue from the required "items" array. Silo items also get a
		// self-recipe: one unit of the item as the ingredient, and "amount" units as the output.
		var data = response.ToObject();
		var itemEntry = data.GetArray("items");
		
		// Items and recipes are collected separately and passed on after the loop.
		List<ProductionManager.Item> itemList = new List<ProductionManager.Item>();
		List<ProductionManager.Recipe> recipeList = new List<ProductionManager.Recipe>();
		
		// Each item entry needs the id, name, category, thrashReward, harvest_xp and money keys.
		foreach (JsonObject entry in itemEntry)
		{
			// Every catalogue item starts with Amount 0. Stock levels are set later by
			// GetItemsCallback.
			ProductionManager.Item item = new ProductionManager.Item()
			{
				ID = entry.GetInt("id").Value,
				Name = entry.GetString("name"),
				Category = entry.GetString("category"),
				Amount = 0,
				TrashReward = (float)entry.GetDouble("thrashReward").Value,
				HarvestExp = entry.GetInt("harvest_xp").Value,
				ItemPrice = entry.GetInt("money").Value,
                EventID = entry.ContainsKey("event") ? entry.GetInt("event").Value : 0
			};
			
			// The item is added to the catalogue before any silo recipe is built from it.
			itemList.Add(item);
			
			// Only items whose IsSilo property is true get the extra recipe.
			if (item.IsSilo)
			{
				// The recipe ID equals the item ID. Separate ReturnCopy results are used for the
				// output and the ingredient.
				ProductionManager.Recipe tempRecipe = new ProductionManager.Recipe()
				{
                    ID = item.ID,
                    Item = item.ReturnCopy(),
                    Ingredients = new List<ProductionManager.Item>()
				};
				// For example, "amount" 3 gives a recipe where one unit becomes three.
				tempRecipe.Item.Amount = entry.GetInt("amount").Value;
                // The single ingredient is the item itself.
                tempRecipe.Ingredients.Add(item.ReturnCopy());
                // The ingredient amount is forced to 1.
                tempRecipe.Ingredients[0].Amount = 1;
				// The level, building and duration of the silo recipe come from the minLevel,
				// structure and duration keys.
				tempRecipe.Level = entry.GetInt("minLevel").Value;
				tempRecipe.BuildingID = entry.GetInt("structure").Value;
				tempRecipe.Duration = entry.GetInt("duration").Value;
                // The silo recipe joins the recipe list passed after the loop.
                recipeList.Add(tempRecipe);
			}
		}
		
		// The silo recipes are set with the flag true, while GetProductionRecipesCallback passes
		// false. The recipes are set before the item catalogue.
		ProductionManager.SetRecipes(recipeList, true);
		// The full item catalogue is handed over last.
		ProductionManager.SetItems(itemList);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetItemsRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing item amounts from barns and silo.</param>
	public static void GetItemsCallback(IJsonResult response)
	{
		// Both "silo" and "shelter" are required. Each entry replaces the stored amount with
		// SetItemAmount rather than adding to it.
		var data = response.ToObject();
		 // The silo object holds the item array and the silo maximum amount.
		 var silodata = data.GetObject("silo");
		
		var items = silodata.GetArray("items");
		
		// Each silo item needs itemID and amount values.
		foreach (JsonObject item in items)
		{
			int itemID = item.GetInt("itemID").Value;
            // The amount is set as an absolute value.
            ProductionManager.SetItemAmount(itemID, item.GetInt("amount").Value);
		}
		
		// The shelter object has the same layout as the silo.
		var shelterData = data.GetObject("shelter");
		var shelterItems = shelterData.GetArray("items");
		// Shelter amounts are set the same way as silo amounts.
		foreach (JsonObject shelterItem in shelterItems)
		{
            int itemID = shelterItem.GetInt("itemID").Value;
            ProductionManager.SetItemAmount(itemID, shelterItem.GetInt("amount").Value);
		}
		
		// The capacities are set after every amount, with the silo maximum first and the shelter
		// maximum second.
		ProductionManager.SetStock(silodata.GetInt("maxAmount").Value, shelterData.GetInt("maxAmount").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetDecorationConfigRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing decoration information.</param>
	public static void GetDecorationConfigCallback(IJsonResult response)
	{
		// Builds one DecorationType per entry of the required "decorations" array. Each entry
		// carries the drop list that DecorationManager receives.
		var data = response.ToObject();
		List<DecorationManager.DecorationType> decorations = new List<DecorationManager.DecorationType>();
		
		// Each decoration entry needs typeID, points, drop_amount and a drops array.
		var dataEnum = data.GetArray("decorations");
		foreach (JsonObject entry in dataEnum)
		{
			// RefillMoneyCost falls back to 0 when the "refill" key is missing.
			DecorationManager.DecorationType decoration = new DecorationManager.DecorationType()
			{
				ID = entry.GetInt("typeID").Value,
				Exp = entry.GetInt("points").Value,
				Amount = entry.GetInt("drop_amount").Value,
				RefillMoneyCost = entry.ContainsKey("refill") ? entry.GetInt("refill").Value : 0
			};
			
			// Each decoration starts with an empty drop list.
			decoration.DropChances = new List<DecorationManager.DropChance>();

			// The "drops" array is required on every decoration entry.
			var dropData = entry.GetArray("drops");
			foreach (JsonObject dropEntry in dropData)
			{
				// Drops with a chance of 0 or below are left out. For example, chances 0, 25 and
				// 75 keep only the last two.
				if (dropEntry.GetInt("chance").Value > 0)
				{
					// A kept drop records its item id and its chance value.
					DecorationManager.DropChance drop = new DecorationManager.DropChance()
					{
						ItemID = dropEntry.GetInt("itemID").Value,
						Chance = dropEntry.GetInt("chance").Value
					};
					decoration.DropChances.Add(drop);
				}
			}

			// The decoration is added after its drop list is complete.
			decorations.Add(decoration);
		}
		// DecorationManager receives every type in one call.
		DecorationManager.InitializeDecorationTypes(decorations);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetProductionRecipesRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing production recipes.</param>
	public static void GetProductionRecipesCallback(IJsonResult response)
	{
		// Builds production recipes from the required "recipes" array. The output item is looked
		// up in ProductionManager.Items, so GetConfigCallback must have filled that list first.
		var data = response.ToObject();
		var dataEnum = data.GetArray("recipes");

		// The recipe list is filled in order and passed on after the loop.
		List<ProductionManager.Recipe> recipes = new List<ProductionManager.Recipe>();

		// Each recipe entry needs recipeID, duration, structureID, animalID, level, itemID, amount
		// and ingredients.
		foreach (JsonObject entry in dataEnum)
		{
			// A new Recipe is filled field by field.
			ProductionManager.Recipe recipe = new ProductionManager.Recipe();
			
			recipe.ID = entry.GetInt("recipeID").Value;
			
			recipe.Duration = entry.GetInt("duration").Value;
			recipe.BuildingID = entry.GetInt("structureID").Value;
			recipe.AnimalID = entry.GetInt("animalID").Value;
			recipe.Level = entry.GetInt("level").Value;
			
			// List.Find returns null when no item has that id, and the ReturnCopy call below would
			// then throw NullReferenceException.
			var itemEntry = ProductionManager.Items.Find(delegate(ProductionManager.Item obj){return obj.ID == entry.GetInt("itemID").Value;});
			
			// The recipe output is a ReturnCopy of the catalogue item.
			recipe.Item = itemEntry.ReturnCopy();
			
			// The output amount then comes from the recipe entry.
			recipe.Item.Amount = entry.GetInt("amount").Value;
			
			// Ingredients are read as itemID and amount pairs through ReturnItemList.
			recipe.Ingredients = ReturnItemList(entry.GetArray("ingredients"));

			recipes.Add(recipe);
		}
		
		// The flag false separates these recipes from the silo recipes set with true.
		ProductionManager.SetRecipes(recipes, false);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.PlantFieldRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
	public static void PlantFieldCallback(IJsonResult response)
	{
		// A success reply ("plantSeed") adds item changes and replaces the field's productions
		// from "all". A failure reply ("plantSeedFail") opens the premium dialog. Shared fields
		// are applied in every case.
		var data = response.ToObject();

		// The success branch is picked by the exact "plantSeed" response string.
		if (data.GetString("response") == "plantSeed")
		{
            // Item changes are optional on success.
            if (data.ContainsKey("itemChanges"))
            {
                // They are added without a building id.
                AddItems(data.GetArray("itemChanges"));
            }
            // The field's production list is rebuilt from "all" with the Produce type. The "all"
            // key is required on success.
            ProductionManager.SetProduction(data.GetInt("uniqueID").Value, GetFieldProductions(data.GetInt("uniqueID").Value, data.GetArray("all")), ProductionManager.ProductionType.Produce);
		}
		else if (data.GetString("response") == "plantSeedFail")
		{
            // Missing resources go through SetProductionWithPremium, which needs "missing" and
            // "coinsCost".
            SetProductionWithPremium(data);
		}
		// Shared fields run whatever the response type.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.PlantFieldForPremiumRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
	public static void PlantFieldForPremiumCallback(IJsonResult response)
	{
		// The premium reply is treated as a success and must carry uniqueID and "all".
		var data = response.ToObject();
        // The field productions are replaced from "all" with the Produce type.
        ProductionManager.SetProduction(data.GetInt("uniqueID").Value, GetFieldProductions(data.GetInt("uniqueID").Value, data.GetArray("all")), ProductionManager.ProductionType.Produce);
		// Shared fields are applied after the field update.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.HarvestFieldRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
	public static void HarvestFieldCallback(IJsonResult response)
	{
		// A harvest reply adds the harvested items under the field's building id and then
		// refreshes the field's remaining productions with the Collect type.
		var data = response.ToObject();
		
		// Item changes are optional.
		if (data.ContainsKey("itemChanges"))
		{
			// Passing the building id selects the AddItemAmount overload that takes a building.
			AddItems(data.GetArray("itemChanges"), data.GetInt("uniqueID").Value);
		}

        // The production refresh runs only when "all" is present.
        if (data.ContainsKey("all"))
        {
            // The Collect type separates a harvest from planting and instant finish.
            ProductionManager.SetProduction(data.GetInt("uniqueID").Value, GetFieldProductions(data.GetInt("uniqueID").Value, data.GetArray("all")), ProductionManager.ProductionType.Collect);
        }
		// Shared fields are applied after the harvest.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.ProduceItemRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
	public static void ProduceItemCallback(IJsonResult response)
	{
		// Works like PlantFieldCallback but for production buildings: "produce" or
		// "productionFail", with productions parsed by the item parser.
		var data = response.ToObject();
		// The success branch is picked by the exact "produce" response string.
		if (data.GetString("response") == "produce")
		{
			// Item changes are optional on success.
			if (data.ContainsKey("itemChanges"))
			{
				// They are added without a building id.
				AddItems(data.GetArray("itemChanges"));
			}
			// On success, "all" is required and replaces the building's productions with the
			// Produce type.
			ProductionManager.SetProduction(data.GetInt("uniqueID").Value, GetItemProductions(data.GetInt("uniqueID").Value, data.GetArray("all")),ProductionManager.ProductionType.Produce);
		}
		else if (data.GetString("response") == "productionFail")
		{
            // "productionFail" opens the premium dialog through SetProductionWithPremium.
            SetProductionWithPremium(data);
		}
		// Shared fields run in both branches.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.ProduceItemForPremiumRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
    public static void ProduceItemForPremiumCallback(IJsonResult response)
    {
        // The premium reply is parsed by the normal production callback, which already applies the
        // shared fields once.
        ProduceItemCallback(response);
        // A fresh JsonObject of the same reply is used for the next call.
        var data = response.ToObject();
        // The shared fields of the same reply are then applied again here.
        UpdateRepeatingData(data);
    }
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.CollectItemRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
	public static void CollectItemCallback(IJsonResult response)
	{
		// A collect reply adds items under the building id and refreshes what is still producing,
		// with the Collect type.
		var data = response.ToObject();
		
		// Item changes are optional.
		if (data.ContainsKey("itemChanges"))
		{
			// The building id picks the per-building AddItemAmount overload.
			AddItems(data.GetArray("itemChanges"), data.GetInt("uniqueID").Value);
		}
		
		// The production refresh runs only when "all" is present.
		if (data.ContainsKey("all"))
		{
			// The remaining productions are read with the item parser.
			ProductionManager.SetProduction(data.GetInt("uniqueID").Value, GetItemProductions(data.GetInt("uniqueID").Value, data.GetArray("all")),ProductionManager.ProductionType.Collect);
		}

		// Shared fields are applied after the collect.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.FeedAnimalRequest"/>
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
	public static void FeedAnimalCallback(IJsonResult response)
	{
		// A feed reply either succeeds with "feed" or fails with "feedFail". Unlike planting and
		// production, "all" is optional on success.
		var data = response.ToObject();
		
		// The success branch is picked by the exact "feed" response string.
		if (data.GetString("response") == "feed")
		{
			// Item changes are optional on success.
			if (data.ContainsKey("itemChanges"))
			{
				// They are added without a building id.
				AddItems(data.GetArray("itemChanges"));
			}
			// The animal productions are refreshed only when "all" is present.
			if (data.ContainsKey("all"))
			{
				// The animal parser is used, with the Produce type.
				ProductionManager.SetProduction(data.GetInt("uniqueID").Value, GetAnimalProductions(data.GetInt("uniqueID").Value, data.GetArray("all")), ProductionManager.ProductionType.Produce);
			}
		}
		else if (data.GetString("response") == "feedFail")
		{
            // "feedFail" opens the premium dialog through SetProductionWithPremium.
            SetProductionWithPremium(data);
		}
		// Shared fields run in every case.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.FeedAnimalForPremiumRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
    public static void FeedAnimalForPremiumCallback(IJsonResult response)
    {
        // The premium feed reply is parsed by FeedAnimalCallback, which already applies the shared
        // fields once.
        FeedAnimalCallback(response);
        // A fresh JsonObject of the same reply is used for the next call.
        var data = response.ToObject();
        // The shared fields of the same reply are then applied again here.
        UpdateRepeatingData(data);
    }
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.CollectAnimalRequest"/>
	/// </summary>
	/// <param name="response">JSON containing id of building.</param>
	public static void CollectAnimalCallback(IJsonResult response)
	{
		// Same pattern as CollectItemCallback, but the remaining productions are read with the
		// animal parser.
		var data = response.ToObject();

		// Item changes are optional.
		if (data.ContainsKey("itemChanges"))
		{
			// Items are credited through the per-building overload.
			AddItems(data.GetArray("itemChanges"), data.GetInt("uniqueID").Value);
		}

        // The production refresh runs only when "all" is present.
        if (data.ContainsKey("all"))
        {
            // The Collect type is used for animal collection.
            ProductionManager.SetProduction(data.GetInt("uniqueID").Value, GetAnimalProductions(data.GetInt("uniqueID").Value, data.GetArray("all")), ProductionManager.ProductionType.Collect);
        }

		// Shared fields are applied after the collect.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.HarvestBushRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing productin of decoration.</param>
	public static void HarvestBushCallback(IJsonResult response)
	{
		// A bush harvest reports items with a cooldown, may turn the structure into another type,
		// and opens the full-silo window when warned.
		var data = response.ToObject();

		// The building id is read once for all steps.
		int buildingID = data.GetInt("uniqueID").Value;
		
		// The collected items and the "cooldown" value go to DecorationManager, not to AddItems.
		if (data.ContainsKey("itemChanges"))
		{
			// "cooldown" is required whenever item changes are present.
			DecorationManager.CollectDecorationItemCallback(buildingID, data.GetDouble("cooldown").Value, ReturnItemList(data.GetArray("itemChanges")));
		}
		
		// "treeCycle" carries newStructureID. BuildingManager.ChangeBuilding swaps this building
		// to that type.
		if (data.ContainsKey("treeCycle"))
		{
			// The new structure id is read from the nested treeCycle object.
			BuildingManager.ChangeBuilding(buildingID, data.GetObject("treeCycle").GetInt("newStructureID").Value);
		}

		// Shared fields are applied before the storage warning check.
		UpdateRepeatingData(data);
        // Only the warning text "silo" opens the full-storage window, with true.
        // WorkDecorationCallback uses false for "shelter".
        if (data.ContainsKey("warning") && ((data.GetString("warning") == "silo")))
        {
            ((GUIFullStorage)GameManager.GetGUIElement(typeof(GUIFullStorage))).Initialize(true);
        }
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.WorkDecorationRequest"/>
	/// </summary>
	/// <param name="response">JSON containg productin of decoration.</param>
	public static void WorkDecorationCallback(IJsonResult response)
	{
		// Works like HarvestBushCallback, but the time value is read from "ready", and the storage
		// warning checked is "shelter".
		var data = response.ToObject();

		// Item changes are optional.
		if (data.ContainsKey("itemChanges"))
		{
			// The building id, the "ready" value and the collected items go to DecorationManager.
			DecorationManager.CollectDecorationItemCallback(data.GetInt("uniqueID").Value, data.GetDouble("ready").Value, ReturnItemList(data.GetArray("itemChanges")));
		}

		// Shared fields are applied before the warning check.
		UpdateRepeatingData(data);
        // The warning text "shelter" opens the full-storage window with false, the opposite flag
        // of the silo case.
        if (data.ContainsKey("warning") && ((data.GetString("warning") == "shelter")))
        {
            ((GUIFullStorage)GameManager.GetGUIElement(typeof(GUIFullStorage))).Initialize(false);
        }
	}
	
    /// <summary>
    /// Callback of <see cref="NetworkRequests.RefillDecorationRequest"/>.
    /// Initializes information of resource spawn of fence. 
    /// </summary>
    /// <param name="response">JSON containing level, cycle.</param>
    public static void RefillDecorationCallback(IJsonResult response)
    {
        // Shared fields are applied first.
        var data = response.ToObject();

        // Then uniqueID, ready, cycle and cycleMax are all required for the refill update.
        UpdateRepeatingData(data);
        // All four refill values are read with .Value, so each must be present.
        DecorationManager.RefillDecorationCallback(data.GetInt("uniqueID").Value, data.GetDouble("ready").Value ,data.GetInt("cycle").Value, data.GetInt("cycleMax").Value);
    }

	/// <summary>
	/// Callback of <see cref="NetworkRequests.DonateItemRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing item data.</param>
	public static void DonateItemCallback(IJsonResult response)
	{
		// Donated items go one by one to ProductionManager.DonateItemCallback instead of AddItems.
		var data = response.ToObject();

		// Without item changes, only the shared fields are applied.
		if (data.ContainsKey("itemChanges"))
		{
			// Each change entry holds an itemID and an amount.
			var itemChanges = data.GetArray("itemChanges");
			
			// Each change is handled on its own, in array order.
			foreach (JsonObject item in itemChanges)
			{
                int itemID = item.GetInt("itemID").Value;
                int amount = item.GetInt("amount").Value;
				// The item id and amount are passed as two plain ints.
				ProductionManager.DonateItemCallback(itemID, amount);
			}
		}

		// Shared fields run in every case.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.AbortProductionRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing item information from canceled production.</param>
	public static void AbortProductionCallback(IJsonResult response)
	{
		// Any "warning" skips the whole callback, including the shared fields.
		var data = response.ToObject();
		// Without a warning, the returned items and the abort itself are processed.
		if (!data.ContainsKey("warning"))
		{
			// Returned items are optional.
			if (data.ContainsKey("itemChanges"))
			{
				// Returned items are credited under the building id.
				AddItems(data.GetArray("itemChanges"), data.GetInt("uniqueID").Value);
			}
			// The aborted production is identified by the building uniqueID and the productionID.
			ProductionManager.AbortProductionCallback(data.GetInt("uniqueID").Value, data.GetInt("productionID").Value);
		}
	}

	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetExtensionConfigurationRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing extension information.</param>
	public static void GetExtensionConfigurationCallback(IJsonResult response)
	{
		// Every extension entry becomes an ExtensionData, and the complete list replaces the area
		// layout in one call.
		var data = response.ToObject();
		// The "extensions" array is required.
		var extensions = data.GetArray("extensions");
		List<ExtensionManager.ExtensionData> extensionAreas = new List<ExtensionManager.ExtensionData>();
		
		// Each entry needs extensionID, x, y, owned, open and ruins.
		foreach (JsonObject entry in extensions)
		{
			// StartPos is built from integer x and y. "owned" is a boolean, while "open" is an
			// integer where only 1 means purchasable.
			ExtensionManager.ExtensionData extension = new ExtensionManager.ExtensionData()
			{
				ID = entry.GetInt("extensionID").Value,
				StartPos = new Vector2(entry.GetInt("x").Value,entry.GetInt("y").Value),
				Owned = entry.GetBool("owned").Value,
				Purchasable = (entry.GetInt("open").Value == 1),
				RuinIndex = entry.GetInt("ruins").Value
			};

			// The area is added after all its fields are set.
			extensionAreas.Add(extension);
		}

		// ExtensionManager receives the whole list at once.
		ExtensionManager.SetArea(extensionAreas);
	}

	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetExtensionPriceRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing price and required items.</param>
	public static void GetExtensionPriceCallback(IJsonResult response)
	{
		// The price of the next extension sits in the nested "next" object.
		var data = response.ToObject().GetObject("next");
		// Money, coins and the required items array are all required.
		ExtensionManager.InitializeExtensionMenu(data.GetInt("money").Value, ReturnItemList(data.GetArray("items")), data.GetInt("coins").Value); 
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.BuyExtensionRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing instantiation information.</param>
	public static void BuyExtensionCallback(IJsonResult response)
	{
		// A success reply ("buyExtension") unlocks the area, adds items and instantiates the
		// structures that come with it. "extensionFail" opens the premium dialog with the
		// extension id.
		var data = response.ToObject();
		// The success branch is picked by the exact "buyExtension" response string.
		if (data.GetString("response") == "buyExtension")
		{
			// The extension id is read once.
			int extensionID = data.GetInt("extensionID").Value;
			// The new area is opened before its structures are created.
			ExtensionManager.NewArea(extensionID);
			// Item changes are optional.
			if (data.ContainsKey("itemChanges"))
			{
				// They are added without a building id.
				AddItems(data.GetArray("itemChanges"));
			}
			// "structures" is required on success and may be empty.
			var farmBuildings = data.GetArray("structures");

            // Each structure entry is turned into BuildingData by ReturnBuildingData.
            foreach (JsonObject dat in farmBuildings)
            {
                // Each structure is instantiated on its own with the single-building overload,
                // unlike the list call in GetFarmBuildingsCallback.
                BuildingManager.InstantiateBuildings(ReturnBuildingData(dat));
            }
			// Shared fields are applied only on success.
			UpdateRepeatingData(data);
		}
		else if (data.GetString("response") == "extensionFail")
		{
			// The failure reply needs a "missing" object with money. Its items list is optional
			// and becomes null when absent.
			var missingItems = data.GetObject("missing");
            // The extension id takes the place of a building id in the premium dialog call.
            ProductionManager.GetProduceWithPremiumCostCallback(
				missingItems.ContainsKey("items") ? ReturnItemList(missingItems.GetArray("items")) : null ,
				missingItems.GetInt("money").Value,
				data.GetInt("extensionID").Value,
				data.GetInt("coinsCost").Value,
				GUIProduceWithPremium.PremiumProductionType.Extension);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetStoryQuestOverviewRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing story quests and general quest informations.</param>
	public static void GetStoryQuestOverviewCallback(IJsonResult response)
	{
		// Without "storytasks", nothing is parsed and StoryQuestManager is not called.
		var data = response.ToObject();
		if (data.ContainsKey("storytasks"))
		{
			// Each story task entry holds flags and up to six requirement slots.
			var questEntry = data.GetArray("storytasks");
			// The quests are collected here and later matched against the "taskDetails" entries.
			List<StoryQuestManager.StoryQuest> questList = new List<StoryQuestManager.StoryQuest>();
			// Each entry needs id, quest_id, rewarded and finished.
			foreach (JsonObject entry in questEntry)
			{
				// Rewarded and Finished are each true only for the value 1.
				StoryQuestManager.StoryQuest quest = new StoryQuestManager.StoryQuest()
				{
					ID = entry.GetInt("id").Value,
					QuestID = entry.GetInt("quest_id").Value,
					Rewarded = (entry.GetInt("rewarded").Value == 1),
					Finished = (entry.GetInt("finished").Value == 1)
				};

				// A quest has up to six requirement slots: structure_1, structure_2, animal,
				// item_1, item_2 and item_3. A slot is added only when its "_need" key exists and
				// is above 0.
				List<StoryQuestManager.StoryQuestElement> elementList = new List<StoryQuestManager.StoryQuestElement>();

				// For example, "structure_1_need" 2 adds an element read from structure_1_id,
				// structure_1_need and structure_1_have.
				if (entry.ContainsKey("structure_1_need"))
				{
					// A need of 0 or less skips the slot.
					if (entry.GetInt("structure_1_need").Value > 0)
					{
						elementList.Add(ReturnStoryQuestElement(entry, "structure_1_", StoryQuestManager.StoryQuestElementType.Structure));
					}
				}
				// The second structure slot follows the same rule.
				if (entry.ContainsKey("structure_2_need"))
				{
					if (entry.GetInt("structure_2_need").Value > 0)
					{
						elementList.Add(ReturnStoryQuestElement(entry, "structure_2_", StoryQuestManager.StoryQuestElementType.Structure));
					}
				}
				// The animal slot uses the "animal_" prefix and the Animal element type.
				if (entry.ContainsKey("animal_need"))
				{
					if (entry.GetInt("animal_need").Value > 0)
					{
						elementList.Add(ReturnStoryQuestElement(entry, "animal_", StoryQuestManager.StoryQuestElementType.Animal));
					}
				}
				// The item slots use the Item element type, in slot order 1, 2, 3.
				if (entry.ContainsKey("item_1_need"))
				{
					if (entry.GetInt("item_1_need").Value > 0)
					{
						elementList.Add(ReturnStoryQuestElement(entry, "item_1_", StoryQuestManager.StoryQuestElementType.Item));
					}
				}
				// The second item slot follows the same rule.
				if (entry.ContainsKey("item_2_need"))
				{
					if (entry.GetInt("item_2_need").Value > 0)
					{
						elementList.Add(ReturnStoryQuestElement(entry, "item_2_", StoryQuestManager.StoryQuestElementType.Item));
					}
				}				
				// The third item slot follows the same rule.
				if (entry.ContainsKey("item_3_need"))
				{
					if (entry.GetInt("item_3_need").Value > 0)
					{
						elementList.Add(ReturnStoryQuestElement(entry, "item_3_", StoryQuestManager.StoryQuestElementType.Item));
					}
				}
				
				// The element list is attached even when it is empty.
				quest.Elements = elementList;
				// The quest joins the list in server order.
				questList.Add(quest);
			}

			// "taskDetails" is required whenever "storytasks" is present. Details are matched to
			// quests by QuestID against the detail's "id". Details with no matching quest are
			// ignored.
			var detailEntry = data.GetArray("taskDetails");
			foreach (JsonObject entry in detailEntry)
			{
				// The match uses QuestID, not the entry ID.
				StoryQuestManager.StoryQuest myQuest = questList.Find(delegate(StoryQuestManager.StoryQuest obj) {return obj.QuestID == entry.GetInt("id").Value;});
				// A quest with no detail keeps its default reward values.
				if (myQuest != null)
				{
					// Reward money, coins and points are required on every matched detail.
					myQuest.RewardMoney = entry.GetInt("reward_money").Value;
					// The "reward_coins" value is stored as RewardDiamonds.
					myQuest.RewardDiamonds = entry.GetInt("reward_coins").Value;
					myQuest.RewardExp = entry.GetInt("reward_points").Value;

					// Reward items are optional.
					if (entry.ContainsKey("reward_items"))
					{
						myQuest.RewardItems = ReturnItemList(entry.GetArray("reward_items"));
					}
				}
			}
			
			// StoryQuestManager receives all quests after their details are merged.
			StoryQuestManager.InitializeCallback(questList);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetStoryQuestRewardRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing status of quest.</param>
	public static void GetStoryQuestRewardCallback(IJsonResult response)
	{
		// Shared fields are applied first.
		var data = response.ToObject();

		// Then come the reward items, and finally the story quest id is reported back.
		UpdateRepeatingData(data);
		// Item changes are optional.
		if (data.ContainsKey("itemChanges"))
		{
			AddItems(data.GetArray("itemChanges"));
		}
		// "storyQuestID" is required.
		StoryQuestManager.GetRewardCallback(data.GetInt("storyQuestID").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetCustomersRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing quests.</param>
	public static void GetCustomersCallback(IJsonResult response)
	{
		// Quests and the next slot price are both optional and handled independently.
		var data = response.ToObject();

		// Without "quests", the customer list is left unchanged.
		if (data.ContainsKey("quests"))
		{
			// SetQuests turns the array into customers and passes them to TradingManager.
			SetQuests(data.GetArray("quests"));
		}
		// The slot price is set only when present.
		if (data.ContainsKey("nextSlotPrice"))
			TradingManager.SetSlotCostCallback(data.GetInt("nextSlotPrice").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.ServeCustomerRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new quests.</param>
	public static void ServeCustomerCallback(IJsonResult response)
	{
		// Serving a customer adds items, refreshes the truck list if "trucks" is present, replaces
		// the quests if present and then applies shared fields.
		var data = response.ToObject();
		// Item changes are optional.
		if (data.ContainsKey("itemChanges"))
		{
			AddItems(data.GetArray("itemChanges"));
		}

		// GetTrucksCallback reads the same reply.
		GetTrucksCallback(response);
		
		// New quests are optional.
		if (data.ContainsKey("quests"))
			SetQuests(data.GetArray("quests"));
		// Shared fields are applied last.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.DismissCustomerRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new quests.</param>
	public static void DismissCustomerCallback(IJsonResult response)
	{
		// Dismissing replaces the quests when present and then applies shared fields.
		var data = response.ToObject();
		if (data.ContainsKey("quests"))
			SetQuests(data.GetArray("quests"));
		// Shared fields run even without new quests.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.SkipCustomerCooldownRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new quests.</param>
	public static void SkipCustomerCooldownCallback(IJsonResult response)
	{
		// Skipping the cooldown replaces the quests when present.
		var data = response.ToObject();
		
		if (data.ContainsKey("quests"))
			SetQuests(data.GetArray("quests"));
		// Shared fields run in every case.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.BuyCustomerSlotRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new quests and next slot price.</param>
	public static void BuyCustomerSlotCallback(IJsonResult response)
	{
		// The next slot price is set before the quests are replaced.
		var data = response.ToObject();
		
		// The price is set only when present.
		if (data.ContainsKey("nextSlotPrice"))
			TradingManager.SetSlotCostCallback(data.GetInt("nextSlotPrice").Value);
		
		if (data.ContainsKey("quests"))
			SetQuests(data.GetArray("quests"));
		// Shared fields are applied last.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetTrucksRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing truck datas.</param>
	public static void GetTrucksCallback(IJsonResult response)
	{
		// Without "trucks", TradingManager is not called.
		var data = response.ToObject();
		if (data.ContainsKey("trucks"))
		{
			// Each truck entry is read by ReturnTruck.
			var truckEntry = data.GetArray("trucks");
			List<TradingManager.Truck> trucks = new List<TradingManager.Truck>();
			foreach (JsonObject truck in truckEntry)
			{
				trucks.Add(ReturnTruck(truck));
			}
			// The full truck list is handed over once.
			TradingManager.SetTruckDataCallback(trucks);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetTruckRentPricesRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing truck prices.</param>
	public static void GetTruckRentPricesCallback(IJsonResult response)
	{
		// The "truckPrices" array is required. Every field of every entry is read with .Value.
		var data = response.ToObject();
		var priceEntry = data.GetArray("truckPrices");
		List<TradingManager.LeasingType> leasingTypes = new List<TradingManager.LeasingType>();
		// Each price entry needs id, truck_id, coins, duration and discount.
		foreach (JsonObject entry in priceEntry)
		{
			// The "coins" value becomes the leasing Cost.
			TradingManager.LeasingType type = new TradingManager.LeasingType()
			{
				ID = entry.GetInt("id").Value,
				TruckID = entry.GetInt("truck_id").Value,
				Cost = entry.GetInt("coins").Value,
				Duration = entry.GetInt("duration").Value,
				Discount = entry.GetInt("discount").Value
			};
			leasingTypes.Add(type);
		}
		
		// TradingManager receives all leasing types in one call.
		TradingManager.SetLeasingTypes(leasingTypes);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.RentTruckRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing truck datas.</param>
	public static void RentTruckCallback(IJsonResult response)
	{
		// Renting refreshes the trucks from this reply and then applies shared fields.
		var data = response.ToObject();
		GetTrucksCallback(response);
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetTruckMoneyRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing truck datas.</param>
	public static void GetTruckMoneyCallback(IJsonResult response)
	{
		// Collecting truck money refreshes the trucks and applies shared fields.
		var data = response.ToObject();
		GetTrucksCallback(response);
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.SkipTruckTravelTimeRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing truck datas.</param>
	public static void SkipTruckTravelTimeCallback(IJsonResult response)
	{
		// Skipping travel time follows the same pattern.
		var data = response.ToObject();
		// AccelerateTruckCallback runs before the truck list is refreshed from the reply.
		TradingManager.AccelerateTruckCallback();
		GetTrucksCallback(response);
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetWholesaleCustomerRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing wholesale customer information.</param>
	public static void GetWholesaleCustomerCallback(IJsonResult response)
	{
		// The special customer is optional. When present, it needs items, worth, start, end and
		// expToMoney.
		var data = response.ToObject();
		if (data.ContainsKey("specialCustomer"))
		{
			var specialCustomer = data.GetObject("specialCustomer");
			// The customer's wanted items are read as itemID and amount pairs.
			List<ProductionManager.Item> items = ReturnItemList(specialCustomer.GetArray("items"));
			// "expToMoney" is read as a double and narrowed to float.
			WholesaleCustomerManager.Initialize(items, specialCustomer.GetInt("worth").Value, specialCustomer.GetInt("start").Value, specialCustomer.GetInt("end").Value, (float)specialCustomer.GetDouble("expToMoney").Value);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.ServeWholesaleCustomerRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing completion state and new customer.</param>
	public static void ServeWholesaleCustomerCallback(IJsonResult response)
	{
		// Item changes are optional.
		var data = response.ToObject();
		if (data.ContainsKey("itemChanges"))
		{
			AddItems(data.GetArray("itemChanges"));
		}

		// The old customer is marked as served before the next one is loaded from the same reply.
		WholesaleCustomerManager.ServeCustomerCallback();
		// If the reply has no "specialCustomer", no new customer is set.
		GetWholesaleCustomerCallback(response);
		// Shared fields are applied last.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.DismissWholesaleCustomerRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new customer.</param>
	public static void DismissWholesaleCustomerCallback(IJsonResult response)
	{
		// Dismissing applies no shared fields, unlike serving and skipping.
		WholesaleCustomerManager.DismissCustomerCallback();
		// The next customer is loaded from the same reply when present.
		GetWholesaleCustomerCallback(response);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetSkipWholesaleCustomerCooldownPriceRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing price for skip.</param>
	public static void GetSkipWholesaleCustomerCooldownPriceCallback(IJsonResult response)
	{
		// Only the skip price is read.
		var data = response.ToObject();
		
		// "skipPrice" is required.
		WholesaleCustomerManager.OpenSkipCustomerCooldownWindowCallback(data.GetInt("skipPrice").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.SkipWholesaleCustomerCooldownPrice"/>.
	/// </summary>
	/// <param name="response">JSON containing new customer.</param>
	public static void SkipWholesaleCustomerCooldownCallback(IJsonResult response)
	{
		// Same order as serving: report the skip, load the next customer, then apply shared
		// fields.
		var data = response.ToObject();
		
		// The skip is reported before the customer reload.
		WholesaleCustomerManager.SkipCustomerCooldownCallback();
		GetWholesaleCustomerCallback(response);
		// Shared fields are applied last.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetTutorialStepRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing current stage of the tutorial.</param>
	public static void GetTutorialStepCallback(IJsonResult response)
	{
		// Only the tutorial step is read.
		var data = response.ToObject();
		
		// Read and set tutorial value
		TutorialManager.SetTutorial(data.GetInt("tutorial").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetCurrentTaskRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing active tasks.</param>
	public static void GetCurrentTaskCallback(IJsonResult response)
	{
		// "tasks" is required.
		var data = response.ToObject();
		// The first flag is true here, while UpdateRepeatingData passes false for every flag.
		TaskManager.SetNewTasks(GetTasks(data.GetArray("tasks")), true, false, false);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.FinishTaskRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing rewards information.</param>
	public static void FinishTaskCallback(IJsonResult response)
	{
		// Finished tasks, item rewards and shared fields are each applied only when present or
		// applicable.
		var data = response.ToObject();

        // The new task list is optional.
        if (data.ContainsKey("tasks"))
        {
            TaskManager.FinishTaskCallback(GetTasks(data.GetArray("tasks")));
        }

        // Reward items are optional.
        if (data.ContainsKey("itemChanges"))
        {
            AddItems(data.GetArray("itemChanges"));
        }

        // UpdateRepeatingData also reads "tasks" and passes them to SetNewTasks with all flags
        // false.
        UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetTaskTimerCostRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing price of cooldown skip.</param>
	public static void GetTaskTimerCostCallback(IJsonResult response)
	{
		// Only the skip cost is read.
		var data = response.ToObject();
		// "cost" is required.
		TaskManager.InitializeSkipCooldownMenuCallback(data.GetInt("cost").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.SkipTaskTimerRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new active task.</param>
	public static void SkipTaskTimerCallback(IJsonResult response)
	{
		// "tasks" is required.
		var data = response.ToObject();
		// The new tasks are passed after the skip.
		TaskManager.SkipTaskCooldownCallback(GetTasks(data.GetArray("tasks")));
		// The shared fields are read from a second ToObject call on the same reply.
		UpdateRepeatingData(response.ToObject());
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.CancelTaskRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new active task.</param>
	public static void CancelTaskCallback(IJsonResult response)
	{
		// "tasks" is required.
		var data = response.ToObject();
		// Cancelling applies no shared fields.
		TaskManager.CancelTaskCallback(GetTasks(data.GetArray("tasks")));
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetObstaclePriceRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing money and coin cost.</param>
	public static void GetObstaclePriceCallback(IJsonResult response)
	{
		// Obstacles and ruins are merged into one type list. Obstacles carry a coin cost, while
		// ruins carry NewID instead and have no coin cost set.
		var data = response.ToObject();
		// The "obstacles" array is required.
		var obstacleEntry = data.GetArray("obstacles");
		List<ObstacleManager.ObstacleType> obstacleList = new List<ObstacleManager.ObstacleType>();
		
		// Each obstacle entry needs typeID, money, coins and items.
		foreach (JsonObject entry in obstacleEntry)
		{
			// The obstacle type stores its costs and required items.
			ObstacleManager.ObstacleType obstacle = new ObstacleManager.ObstacleType()
			{
                ID = entry.GetInt("typeID").Value,
				MoneyCost = entry.GetInt("money").Value,
                CoinCost = entry.GetInt("coins").Value,
                Items = ReturnItemList(entry.GetArray("items"))
			};

			// Obstacles are added first.
			obstacleList.Add(obstacle);
		}
		
		// The "ruins" array is also required.
		var ruinEntry = data.GetArray("ruins");
		
		// Each ruin entry needs typeID, money, items and newID.
		foreach (JsonObject entry in ruinEntry)
		{
			// NewID is the structure id that the ruin turns into.
			ObstacleManager.ObstacleType ruin = new ObstacleManager.ObstacleType()
			{
				ID = entry.GetInt("typeID").Value,
				MoneyCost = entry.GetInt("money").Value,
				Items = ReturnItemList(entry.GetArray("items")),
				NewID = entry.GetInt("newID").Value
			};

			// Ruins join the same list after the obstacles.
			obstacleList.Add(ruin);
		}

		// ObstacleManager receives both kinds in one list.
		ObstacleManager.SetTypeValues(obstacleList);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.DestroyObstacleRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing instantiation information or needed items.</param>
	public static void DestroyObstacleCallback(IJsonResult response)
	{
		// A success reply ("destroyObstacle") starts a timed removal event using "end".
		// "destroyFail" opens the premium dialog with the Obstacle type.
		var data = response.ToObject();
		// The success branch is picked by the exact "destroyObstacle" response string.
		if (data.GetString("response") == "destroyObstacle")
		{
			// The removal event is keyed by the building uniqueID, and its Duration comes from
			// "end".
			ObstacleManager.AddEvent(new ObstacleManager.ObstacleEvent(data.GetInt("uniqueID").Value)
			{
				Duration = data.GetInt("end").Value
			});
			// Item changes are optional.
			if (data.ContainsKey("itemChanges"))
			{
				AddItems(data.GetArray("itemChanges"));
			}
			// Shared fields are applied only on success.
			UpdateRepeatingData(data);
		}
		else if (data.GetString("response") == "destroyFail")
		{
			// The failure reply needs "missing" with money. Its items list is optional.
			var missingItems = data.GetObject("missing");
            // The obstacle building id and the coin cost go to the premium dialog with the
            // Obstacle type.
            ProductionManager.GetProduceWithPremiumCostCallback(
				missingItems.ContainsKey("items") ? ReturnItemList(missingItems.GetArray("items")) : null,
				missingItems.GetInt("money").Value,
				data.GetInt("uniqueID").Value,
				data.GetInt("coinsCost").Value,
				GUIProduceWithPremium.PremiumProductionType.Obstacle);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.FinishObstacleRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of removed obstacle.</param>
	public static void FinishObstacleCallback(IJsonResult response)
	{
		// Shared fields are applied before the obstacle is removed from the display.
		var data = response.ToObject();
		UpdateRepeatingData(data);
		// The obstacle is removed by its building uniqueID.
		ObstacleManager.RemoveObstacleInDisplay(data.GetInt("uniqueID").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.StartRuinRenovationRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing instantiation information or needed items.</param>
	public static void StartRuinRenovationCallback(IJsonResult response)
	{
		// The success reply keys the ruin as "unique_id" inside "ruinData", while the failure
		// reply uses the top-level "uniqueID".
		var data = response.ToObject();
		// The success branch is picked by the exact "renovatingSuccess" response string.
		if (data.GetString("response") == "renovatingSuccess")
		{
			// "ruinData" must hold unique_id and finishtime.
			var ruinData = data.GetObject("ruinData");
			// The renovation event is keyed by "unique_id", and its Duration comes from
			// "finishtime".
			ObstacleManager.AddEvent(new ObstacleManager.ObstacleEvent(ruinData.GetInt("unique_id").Value)
			{
				Duration = ruinData.GetInt("finishtime").Value
			});
            // Item changes are optional.
            if (data.ContainsKey("itemChanges"))
            {
                AddItems(data.GetArray("itemChanges"));
            }
			// Shared fields are applied only on success.
			UpdateRepeatingData(data);
		}
		else if (data.GetString("response") == "renovatingFail")
		{
			// The failure reply needs "missing" with money, and its items list is optional.
			var missingItems = data.GetObject("missing");
            // The Ruin type is passed to the premium dialog.
            ProductionManager.GetProduceWithPremiumCostCallback(
				missingItems.ContainsKey("items") ? ReturnItemList(missingItems.GetArray("items")) : null,
				missingItems.GetInt("money").Value,
				data.GetInt("uniqueID").Value,
				data.GetInt("coinsCost").Value,
				GUIProduceWithPremium.PremiumProductionType.Ruin);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.FinishRuinRenovationRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing new id.</param>
	public static void FinishRuinRenovationCallback(IJsonResult response)
	{
		// Finishing a renovation swaps the building to its new structure type, removes the timer
		// event and records an optional next upgrade.
		var data = response.ToObject();
		
		// "ruinChange" holds the building uniqueID and the new structure id.
		var ruinData = data.GetObject("ruinChange");
		
		// The structure type is changed before the timer event is removed.
		BuildingManager.ChangeBuilding(ruinData.GetInt("uniqueID").Value, ruinData.GetInt("newStructureID").Value);

		// The event is removed with the same uniqueID.
		ObstacleManager.RemoveEvent(ruinData.GetInt("uniqueID").Value);
		// The optional upgrade is stored without Coins.
		if (data.ContainsKey("upgrade"))
		{
			// The upgrade object must contain money and items.
			var upgradeData = data.GetObject("upgrade");
			// The upgrade is keyed by the renovated building's id.
			UpgradeManager.SetValues(new UpgradeManager.Upgrade()
			{
				BuildingID = ruinData.GetInt("uniqueID").Value,
				Money = upgradeData.GetInt("money").Value,
				Items = ReturnItemList(upgradeData.GetArray("items"))
			});
		}
		
		// Shared fields are applied last.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetRelationListRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing friends and ignores.</param>
	public static void GetRelationListCallback(IJsonResult response)
	{
		// Builds four player lists: blocked players, friends, incoming invites and outgoing
		// invites. Each list is filled only when its key is present, and "slotPrice" is required.
		var data = response.ToObject();
		
		// The four lists start empty and stay empty for missing keys.
		List<RelationsManager.RelatedPlayer> invitations = new List<RelationsManager.RelatedPlayer>();
		List<RelationsManager.RelatedPlayer> openInvitations = new List<RelationsManager.RelatedPlayer>();
		List<RelationsManager.RelatedPlayer> ignorelist = new List<RelationsManager.RelatedPlayer>();
		List<RelationsManager.RelatedPlayer> friends = new List<RelationsManager.RelatedPlayer>();
		
		// Blocked players carry id, name, avatar and level.
		if (data.ContainsKey("blocks"))
		{
			var blocklist = data.GetArray("blocks");
			
			// Each block entry must hold userID, userName, userAvatar and userLevel.
			foreach (JsonObject block in blocklist)
			{
				RelationsManager.RelatedPlayer blockData = new RelationsManager.RelatedPlayer()
				{
					ID = block.GetInt("userID").Value,
					Name = block.GetString("userName"),
					Avatar = block.GetInt("userAvatar").Value,
					Level = block.GetInt("userLevel").Value
				};
				// Blocked players go into the ignore list.
				ignorelist.Add(blockData);
			}
		}
		
		// Only friends carry a visit status, which is cast from its integer value to the
		// VisitStatus enum.
		if (data.ContainsKey("friends"))
		{
			var friendlist = data.GetArray("friends");
			
			// Each friend entry needs the same four user keys plus visitStatus.
			foreach (JsonObject friend in friendlist)
			{
				RelationsManager.RelatedPlayer friendData = new RelationsManager.RelatedPlayer()
				{
					ID = friend.GetInt("userID").Value,
					Name = friend.GetString("userName"),
					Avatar = friend.GetInt("userAvatar").Value,
					Level = friend.GetInt("userLevel").Value,
					Visit=(RelationsManager.VisitStatus)friend.GetInt("visitStatus").Value
				};
				// Friends go into the friends list.
				friends.Add(friendData);
			}
		}
		
		// "invites" fills the list passed as the second argument below.
		if (data.ContainsKey("invites"))
		{
			var friendlist = data.GetArray("invites");
			
			// Invite entries carry the four user keys and no visit status.
			foreach (JsonObject friend in friendlist)
			{
				RelationsManager.RelatedPlayer friendData = new RelationsManager.RelatedPlayer()
				{
					ID = friend.GetInt("userID").Value,
					Name = friend.GetString("userName"),
					Avatar = friend.GetInt("userAvatar").Value,
					Level = friend.GetInt("userLevel").Value
				};
				// Incoming invites go into the invitations list.
				invitations.Add(friendData);
			}
		}
		
		// "ownInvites" fills the list passed as the first argument below.
		if (data.ContainsKey("ownInvites"))
		{
			var friendlist = data.GetArray("ownInvites");
			
			// Own invite entries carry the same four user keys.
			foreach (JsonObject friend in friendlist)
			{
				RelationsManager.RelatedPlayer friendData = new RelationsManager.RelatedPlayer()
				{
					ID = friend.GetInt("userID").Value,
					Name = friend.GetString("userName"),
					Avatar = friend.GetInt("userAvatar").Value,
					Level = friend.GetInt("userLevel").Value
				};
				// Outgoing invites go into the openInvitations list.
				openInvitations.Add(friendData);
			}
		}
		
		// The argument order is outgoing invites, incoming invites, blocked players, friends, then
		// the required slot price.
		RelationsManager.InitializeCallback(openInvitations, invitations, ignorelist, friends, data.GetInt("slotPrice").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetRandomSearchSuggestionRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing a list of player.</param>
	public static void GetRandomSearchSuggestionCallback(IJsonResult response)
	{
		// Suggested players carry id, name, level and points. Without "list", an empty list is
		// still passed to SearchManager.
		var data = response.ToObject();
		// The result list starts empty.
		List<RelationsManager.RelatedPlayer> userList = new List<RelationsManager.RelatedPlayer>();
		
		if (data.ContainsKey("list"))
		{
			// The array is read from a second ToObject call on the same reply.
			var userData = response.ToObject().GetArray("list");
			
			// Each user entry needs id, name, level and points.
			foreach (JsonObject user in userData)
			{
				// Suggestions store level and points as well as id and name.
				RelationsManager.RelatedPlayer player = new RelationsManager.RelatedPlayer
				{
					ID = user.GetInt("id").Value,
					Name = user.GetString("name"),
					Level = user.GetInt("level").Value,
					Points = user.GetInt("points").Value
				};
				// Each suggestion joins the result list in server order.
				userList.Add(player);
			}
		}
		
		// Suggestions reuse the search result callback of SearchManager.
		SearchManager.SearchPlayersCallback(userList);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.SearchPlayersRequest"/>
	/// </summary>
	/// <param name="response">JSON containing a list of player.</param>
	public static void SearchPlayersCallback(IJsonResult response)
	{
		// Search results carry only id and name, unlike the random suggestions.
		var data = response.ToObject();
	
		// An empty list is passed when there are no results.
		List<RelationsManager.RelatedPlayer> userList = new List<RelationsManager.RelatedPlayer>();
		
		if (data.ContainsKey("list"))
		{
			// The array is read from a second ToObject call on the same reply.
			var userData = response.ToObject().GetArray("list");
		
			// Each result entry needs id and name.
			foreach (JsonObject user in userData)
			{
				RelationsManager.RelatedPlayer player = new RelationsManager.RelatedPlayer
				{
					ID = user.GetInt("id").Value,
					Name = user.GetString("name")
				};
				// Each result joins the list in server order.
				userList.Add(player);
			}
		}
		
		// SearchManager gets the same callback as for suggestions.
		SearchManager.SearchPlayersCallback(userList);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.RequestFriendRequest"/> and indirectly useful function of quickmenu <see cref="AddFriend(string)"/>.
	/// </summary>
	/// <param name="response">JSON containing a potential warning message.</param>
	public static void RequestFriendCallback(IJsonResult response)
	{
		// This callback and the friend and block callbacks below all pass the "warning" text, or
		// String.Empty when the key is missing.
		var data = response.ToObject();
		// Check whether message was send successfully to another player.
		RelationsManager.AddFriendCallback(data.ContainsKey("warning")? data.GetString("warning") : String.Empty);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.AcceptFriendRequestRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing a potential warning message.</param>
	public static void AcceptFriendRequestCallback(IJsonResult response)
	{
		// The same warning-or-empty rule applies.
		var data = response.ToObject();
		// Check whether the the friend reqeust is successfully accepted.
		RelationsManager.AcceptFriendCallback(data.ContainsKey("warning")? data.GetString("warning") : String.Empty);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.DeclineFriendRequestRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing a potential warning message.</param>
	public static void DeclineFriendRequestCallback(IJsonResult response)
	{
		// The same warning-or-empty rule applies.
		var data = response.ToObject();
		// Check whether the friend request is successfully declined.
		RelationsManager.DeclineFriendCallback(data.ContainsKey("warning")? data.GetString("warning") : String.Empty);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.CancelFriendshipRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing a potential warning message.</param>
	public static void CancelFriendshipCallback(IJsonResult response)
	{
		// The same warning-or-empty rule applies.
		var data = response.ToObject();

		// Check whether the friendship is successfully canceled.
		RelationsManager.CancelFriendshipCallback(data.ContainsKey("warning")? data.GetString("warning") : String.Empty);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.BlockPlayerRequest"/> and indirectly useful function of quickmenu <see cref="AddIgnore(string)"/>.
	/// </summary>
	/// <param name="response">JSON containing a potential warning message.</param>
	public static void BlockPlayerCallback(IJsonResult response)
	{
		// The same warning-or-empty rule applies.
		var data = response.ToObject();
		// Check whether the player is successfully blocked.
		RelationsManager.AddIgnoreCallback(data.ContainsKey("warning")? data.GetString("warning") : String.Empty);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.UnblockPlayerRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing a potential warning message.</param>
	public static void UnblockPlayerCallback(IJsonResult response)
	{
		// The same warning-or-empty rule applies.
		var data = response.ToObject();
		// Check whether the player is successfully unblocked.
		RelationsManager.UnblockPlayerCallback(data.ContainsKey("warning")? data.GetString("warning") : String.Empty);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.CancelFriendRequestRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing a potential warning message.</param>
	public static void CancelFriendRequestCallback(IJsonResult response)
	{
		// The same warning-or-empty rule applies.
		var data = response.ToObject();
		// Check whether the friend request is successfully canceled.
		RelationsManager.CancelFriendRequestCallback(data.ContainsKey("warning")? data.GetString("warning") : String.Empty);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.AddFriendSlotRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing friend slot information.</param>
	public static void AddFriendSlotCallback(IJsonResult response)
	{
		// "maxFriends" and "slotPrice" are both required.
		var data = response.ToObject();

		// Unlike GetUserProfileCallback, this call supplies the real slot price.
		RelationsManager.SetSlots(data.GetInt("maxFriends").Value, data.GetInt("slotPrice").Value);
		// Shared fields are applied after the slot update.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.VisitFriendRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing buildings and related production.</param>
	public static void VisitFriendCallback(IJsonResult response)
	{
		// Extension areas are loaded first from the same reply. The buildings are then built in
		// two passes: the first creates them all, and the second attaches productions, animals and
		// decorations to the existing buildings.
		GetExtensionConfigurationCallback(response);
		var data = response.ToObject();
		// "structures" is required.
		var farmBuildings = data.GetArray("structures");
		
		// The friend farm's buildings are collected before they are instantiated.
		List<BuildingManager.BuildingData> farmerBuildings = new List<BuildingManager.BuildingData>();
		
		// An index loop is used because the index serves as the building id when "uniqueID" is
		// missing.
		for ( int index = 0; index < farmBuildings.Count; index++)
		{
			// Each element is cast to JsonObject.
			var dat = (JsonObject)farmBuildings[index];
			
			// For example, the third entry without a uniqueID gets ID 2. The second pass uses the
			// same rule, so the ids line up.
			BuildingManager.BuildingData farmerBuilding = new BuildingManager.BuildingData()
			{
				ID=dat.ContainsKey("uniqueID") ? dat.GetInt("uniqueID").Value : index,
				Type = dat.GetInt("type_id").Value,
				Coords = new Vector2(dat.GetInt("x").Value,dat.GetInt("y").Value),
				Rotation = dat.GetInt("rotation").Value,
				Size = new Vector2(dat.GetInt("sizeX").Value,dat.GetInt("sizeY").Value)
			};
			
			// Every building is added before any gift flag is recorded.
			farmerBuildings.Add(farmerBuilding);
			
			// The gift flag is recorded per building when the key is present.
			if (dat.ContainsKey("gift"))
			{
				// ID is read with .Value here because BuildingData.ID is nullable.
				VisitFriendManager.AddPresentBuildingIndex(farmerBuilding.ID.Value, dat.GetBool("gift").Value);
			}
		}
		
		// All buildings exist before the second pass attaches data to them.
		BuildingManager.InstantiateBuildings(farmerBuildings);
		
		// The second pass walks the same array again in the same order.
		for ( int index = 0; index < farmBuildings.Count; index++)
		{
			// The element cast matches the first pass.
			var dat = (JsonObject)farmBuildings[index];
			
			// The id fallback is the same as in the first pass.
			int buildingID=dat.ContainsKey("uniqueID") ? dat.GetInt("uniqueID").Value : index;

			// Friend productions carry only a crop id, with no timing values.
			if (dat.ContainsKey("production"))
			{
				// Each production here holds only a building id and an item id.
				List<ProductionManager.Production> productions = new List<ProductionManager.Production>();
                
				// The "production" array may hold several crop entries.
				var production = dat.GetArray("production");
				
				foreach (JsonObject entry in production)
				{
					// Each Production gets BuildingID and ItemID, and its other fields keep their
					// defaults.
					ProductionManager.Production production1 = new ProductionManager.Production();
				
					production1.BuildingID = buildingID;
					production1.ItemID = entry.GetInt("crop_id").Value;
					
					productions.Add(production1);
				}

                // The crop list is set with the Initialization type.
                ProductionManager.SetProduction(buildingID, productions, ProductionManager.ProductionType.Initialization);
			}
			
			// On a friend farm, "animals" is a single object using "animal_count", unlike the
			// array with "animal_amount" on the player's own farm.
			if (dat.ContainsKey("animals"))
			{
				// The object must hold animal_id and animal_count.
				var animalEntry = dat.GetObject("animals");
				// The animal record is filled field by field.
				ProductionManager.Animal animal = new ProductionManager.Animal();

				animal.BuildingID = buildingID;
                animal.ID = animalEntry.GetInt("animal_id").Value;
                animal.Amount = animalEntry.GetInt("animal_count").Value;

                // Each animal is added on its own rather than as a list.
                ProductionManager.AddAnimal(animal);
			}
			
			// A producing building is shown either as an active decoration or as one placeholder
			// production.
			if (dat.ContainsKey("produces"))
			{
				// Only a true "produces" value does anything.
				if (dat.GetBool("produces").Value)
				{
					//Bushes 38 to 40
					if (dat.GetInt("type_id").HasValue && (dat.GetInt("type_id").Value>=38 ) && (dat.GetInt("type_id").Value<=40 ) )
					{
						// Type ids 38 to 40 get a decoration with the value -5, and continue skips
						// the placeholder production for them.
						DecorationManager.AddDecoration(buildingID, -5);
						continue;
					}

					// Other producing buildings get one production list with a single entry.
					List<ProductionManager.Production> productions = new List<ProductionManager.Production>();
					
					// The production has no item id, and only its building id and a 10000 duration
					// are set.
					ProductionManager.Production production = new ProductionManager.Production();
					production.BuildingID = buildingID;
					production.Duration = 10000.0f;
					
					productions.Add(production);
					// The placeholder list is set with the Initialization type.
					ProductionManager.SetProduction(buildingID, productions, ProductionManager.ProductionType.Initialization);
				}
			}
		}
		
		// Cats are added before dogs.
		List<WildlifeQuestManager.Pet> pets = new List<WildlifeQuestManager.Pet>();
		
		// Each cat entry is read by ReturnPet with the Cat type.
		if (data.ContainsKey("cats"))
		{
			var cats = data.GetArray("cats");
			
			foreach (JsonObject cat in cats)
			{
				pets.Add(ReturnPet(cat, WildlifeQuestManager.WildlifeQuestType.Cat));
			}
		}
		
		// Each dog entry is read by ReturnPet with the Dog type.
		if (data.ContainsKey("dogs"))
		{
			var dogs = data.GetArray("dogs");
			
			foreach (JsonObject dog in dogs)
			{
				pets.Add(ReturnPet(dog, WildlifeQuestManager.WildlifeQuestType.Dog));
			}
		}
		
		// The friend-farm pets are set in one call.
		WildlifeQuestManager.InitializeFriendFarmPets(pets);
		// "remaining_pins" is required.
		VisitFriendManager.PinsRemaining = data.GetInt("remaining_pins").Value;
	}
	
	/// <summary>
	/// Handles a click on a friend-farm pin: it adds items, sets the friend hearts when "newAmount"
	/// is present, applies shared fields, then updates the remaining pin count before
	/// VisitFriendManager is told about the click.
	/// </summary>
	public static void ClickVisitedFriendPinCallback(IJsonResult response)
	{
		// Every step below reads this one JsonObject.
		var data = response.ToObject();
		// Item changes are optional.
		if (data.ContainsKey("itemChanges"))
		{
			AddItems(data.GetArray("itemChanges"));
		}
		// The friend-heart count is replaced with "newAmount" when present.
		if (data.ContainsKey("newAmount"))
		{
			FriendRewardManager.SetFriendHearts(data.GetInt("newAmount").Value);
		}
		// Shared fields are applied before the pin count is updated.
		UpdateRepeatingData(data);
		// "remaining_pins" is required.
		VisitFriendManager.PinsRemaining = data.GetInt("remaining_pins").Value;
		// The click is reported after the pin count is set.
		VisitFriendManager.ClickAnimalCallback();
	}
	
	/// <summary>
	/// Reads only the first entry of "friendRewards". A null or empty array means nothing is
	/// initialized.
	/// </summary>
	public static void GetFriendRewardDataCallback(IJsonResult response)
	{
		// Only "friendRewards" is read from the reply.
		var data = response.ToObject();
		var rewardEntry = data.GetArray("friendRewards");
		// Both null and empty arrays skip the whole reward setup.
		if ((rewardEntry != null) && (rewardEntry.Count > 0))
		{
			// Any entries after the first are ignored.
			var friendRewardEntry = (JsonObject)rewardEntry[0];
			
			List<FriendRewardManager.Reward> rewardList = new List<FriendRewardManager.Reward>();
			// The first entry must hold a "rewards" array and an "amount".
			var rewardData = friendRewardEntry.GetArray("rewards");
			// Each reward entry needs id, type and amount. Only item rewards also need "item".
			foreach (JsonObject reward in rewardData)
			{
				FriendRewardManager.Reward friendShipReward = new FriendRewardManager.Reward();
				friendShipReward.ID = reward.GetInt("id").Value;
				
				// Non-item rewards get fixed negative ids: points -1, money -2, coins -3. Any
				// other type reads its real item id.
				switch (reward.GetString("type"))
				{
				case "points":
					friendShipReward.ItemID = -1;
					break;
				case "money":
                    friendShipReward.ItemID = -2;
					break;
                case "coins":
                    friendShipReward.ItemID = -3;
                    break;
				default:
					friendShipReward.ItemID = reward.GetInt("item").Value;
					break;
				}
				
				// The amount is required for every reward type.
				friendShipReward.Amount = reward.GetInt("amount").Value;
				// The nullable comparison makes a missing "opened" value count as not opened.
				friendShipReward.Opened = (reward.GetInt("opened") == 1);
				
				// Each reward is added in server order.
				rewardList.Add(friendShipReward);
			}
			
			// The first entry's "amount" is passed with the reward list.
			FriendRewardManager.InitializeCallback(friendRewardEntry.GetInt("amount").Value, rewardList);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.TurnFriendRewardCard"/>
	/// </summary>
	/// <param name="response">JSON containing cards information.</param>
	public static void TurnFriendRewardCardCallback(IJsonResult response)
	{
		// "openFail" shows the pay-to-open popup with "cost". Any other reply turns the card given
		// by "rewardID".
		var data = response.ToObject();
        // The key must be present and equal to "openFail" for the popup path.
        if (data.ContainsKey("response") && (data.GetString("response") == "openFail"))
        {
            // The popup path applies no shared fields.
            FriendRewardManager.ShowOpenForDiamondsPopup(data.GetInt("cost").Value);
        }
        else
        {
            // The turned card is identified by "rewardID".
            FriendRewardManager.TurnCardCallback(data.GetInt("rewardID").Value);
            // Shared fields are applied only after a successful turn.
            UpdateRepeatingData(data);
        }
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.AcceptFriendRewardsRequest"/>
	/// </summary>
	/// <param name="response">JSON containing item chagnes.</param>
	public static void AcceptFriendRewardsCallback(IJsonResult response)
	{
		// Item rewards are added even when a warning is present. The hearts are reset to 0 only
		// without a warning.
		var data = response.ToObject();

		// Item changes are optional.
		if (data.ContainsKey("itemChanges"))
		{
			AddItems(data.GetArray("itemChanges"));
		}

        // Any warning keeps the current heart count.
        if (!data.ContainsKey("warning"))
        {
		    FriendRewardManager.SetFriendHearts(0);
        }
		// Shared fields are applied before the special offer display is updated.
		UpdateRepeatingData(data);
        // The offer display update runs in every case.
        GameManager.UpdateSpecialOffersDisplay();
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetFriendVisitLogRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing visit status informations.</param>
	public static void GetFriendVisitLogCallback(IJsonResult response)
	{
		// Each key of the "list" object is a date string whose value holds two booleans, "user"
		// and "friend".
		var data = response.ToObject();
		// The "list" object is required.
		var visitData = data.GetObject("list");
		// The result holds one status per date key.
		List<RelationsManager.VisitStatusPerDate> statusList = new List<RelationsManager.VisitStatusPerDate>();
		// The dates are processed in the order the keys are enumerated.
		foreach (var key in visitData.Keys)
		{
			// Both flags of each day must be present.
			var statusPerDay = visitData.GetObject(key.ToString());
			RelationsManager.VisitStatusPerDate status;
			status = new RelationsManager.VisitStatusPerDate();
			// The key text is used as the date without parsing.
			status.Date=key.ToString();
			// The two flags map to four states: user with friend is CompletedVisit, user only is
			// PlayerVisitedFriend, friend only is FriendVisitedPlayer, and neither is NoVisit.
			if (statusPerDay.GetBool("user").Value)
			{
				// The player's own visit is set, and the friend flag decides between a completed
				// visit and a one-sided one.
				status.Visit = statusPerDay.GetBool("friend").Value ? RelationsManager.VisitStatus.CompletedVisit : RelationsManager.VisitStatus.PlayerVisitedFriend;
			}
			else
			{
				// The player's visit is not set, and the friend flag decides between a friend-only
				// visit and no visit.
				status.Visit = statusPerDay.GetBool("friend").Value ? RelationsManager.VisitStatus.FriendVisitedPlayer : RelationsManager.VisitStatus.NoVisit;
			}
			// Each day's status joins the list.
			statusList.Add(status);
		}
		// RelationsManager receives the full list in one call.
		RelationsManager.InitializeFriendInfoWindowCallback(statusList);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetPossibleFriendPresentsRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing friend farm present.</param>
	public static void GetPossibleFriendPresentsCallback(IJsonResult response)
	{
		// "possibleGifts" and "priceMulti" are required, and every gift field is read with .Value
		// except the type string.
		var data = response.ToObject();
		// Each gift entry needs id, type, type_id, amount, price_money and price_coins.
		var presentsData = data.GetArray("possibleGifts");
		List<VisitFriendManager.FriendFarmPresent> presentList = new List<VisitFriendManager.FriendFarmPresent>();
		foreach (JsonObject entry in presentsData)
		{
			// The reward type is kept as a string, and "price_coins" becomes CostDiamonds.
			VisitFriendManager.FriendFarmPresent present = new VisitFriendManager.FriendFarmPresent()
			{
				ID = entry.GetInt("id").Value,
				RewardType = entry.GetString("type"),
				RewardID = entry.GetInt("type_id").Value,
				RewardAmount = entry.GetInt("amount").Value,
				CostMoney = entry.GetInt("price_money").Value,
				CostDiamonds = entry.GetInt("price_coins").Value,
			};
			// Each present joins the list in server order.
			presentList.Add(present);
		}
		// The price multiplier is narrowed from double to float.
		VisitFriendManager.GetPossibleFriendPresentsCallback(presentList, (float)data.GetDouble("priceMulti").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GiveFriendPresentRequest"/>
	/// </summary>
	/// <param name="response">JSON containing updated friendship data.</param>
	public static void GiveFriendPresentCallback(IJsonResult response)
	{
		// Nothing happens unless "heartsGained" is present, including the shared fields.
		var data = response.ToObject();
		if (data.ContainsKey("heartsGained"))
		{
            // The building uniqueID and the hearts gained are passed together.
            VisitFriendManager.GiveFriendPresentCallback(data.GetInt("uniqueID").Value, data.GetInt("heartsGained").Value);
            // Shared fields are applied only when hearts were gained.
            UpdateRepeatingData(data);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.SendMessageRequest"/>.
	/// </summary>
	/// <param name="response">Empty JSON.</param>
	public static void SendMessageCallback(IJsonResult response)
	{
		// The reply content is not read.
		MessageManager.SendMessageCallback();
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.LoadMessageRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing message text, subject and recipient/sender.</param>
	public static void LoadMessageCallback(IJsonResult response)
	{
		// The message direction is decided by comparing "recipient" with the current player's
		// name.
		var data = response.ToObject().GetObject("message");
		// The message fields come from the nested "message" object.
		MessageManager.Message msg = new MessageManager.Message()
		{
            PlayerID = data.GetInt("sender_id").Value,
			IsInbox = data.GetString("recipient") == GameManager.Player.Name,
			
			PlayerName = (data.GetString("recipient") == GameManager.Player.Name) ? data.GetString("sender") : data.GetString("recipient"),
			Subject = data.GetString("subject"),
			Text = data.GetString("body"),
			Timestamp = data.GetInt("timestamp").Value
		};
		
		// The parsed message is shown through MessageManager.
		MessageManager.ShowMessageCallback(msg);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.LoadInboxRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing the messages of inbox.</param>
	public static void LoadInboxCallback(IJsonResult response)
	{
		// Inbox messages get IsInbox true. "new" is the string "1" for unread mail.
		// "messageAmount" and "pageSize" are required even when the inbox is empty.
		var data = response.ToObject();
		
		// An empty list is passed when "inbox" is missing.
		var messageList = new List<MessageManager.Message>();
		if (data.ContainsKey("inbox"))
		{
			var messages = data.GetArray("inbox");
			// Each message needs id, sender_id, sender_name, new, timestamp, subject and body.
			foreach (JsonObject message in messages)
			{
				var msg = new MessageManager.Message(){
					ID = message.GetInt("id").Value,
					PlayerID = message.GetInt("sender_id").Value,
					PlayerName = message.GetString("sender_name"),
					IsInbox = true,
					IsNew = (message.GetString("new") == "1"),
					Timestamp = message.GetInt("timestamp").Value,
					Subject = message.GetString("subject"),
					Text = message.GetString("body")
				};
				// Each message joins the list in server order.
				messageList.Add(msg);
			}
		}
		// The paging values come from the reply.
		MessageManager.InitializeCallback(messageList, data.GetInt("messageAmount").Value, data.GetInt("pageSize").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.LoadOutboxRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing the message of outbox.</param>
	public static void LoadOutboxCallback(IJsonResult response)
	{
		// Outbox entries use "user_id" and "user_name" for the other party and set no Text.
		var data = response.ToObject();
		// An empty list is passed when "outbox" is missing.
		List<MessageManager.Message> messageList = new List<MessageManager.Message>();
		if (data.ContainsKey("outbox"))
		{
			var messages = data.GetArray("outbox");
			// Each outbox entry needs id, user_id, user_name, new, timestamp and subject.
			foreach (JsonObject message in messages)
			{
				var msg = new MessageManager.Message(){
					ID = message.GetInt("id").Value,
					PlayerID = message.GetInt("user_id").Value,
					PlayerName = message.GetString("user_name"),
					IsInbox = false,
					IsNew = (message.GetString("new") == "1"),
					Timestamp = message.GetInt("timestamp").Value,
					Subject = message.GetString("subject")
				};
				// Each message joins the list in server order.
				messageList.Add(msg);
			}
		}
		// The paging values come from the reply, as for the inbox.
		MessageManager.InitializeCallback(messageList, data.GetInt("messageAmount").Value, data.GetInt("pageSize").Value);
	}
	

	/// <summary>
	/// Callback of <see cref="NetworkRequests.LoadAllMessagesRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing the message of inbox and outbox.</param>
	public static void LoadAllMessagesCallback(IJsonResult response)
	{
		// Inbox and outbox entries are merged into one list, inbox first.
		var data = response.ToObject();
		// The merged list starts empty.
		List<MessageManager.Message> messageList = new List<MessageManager.Message>();
		if (data.ContainsKey("inbox"))
		{
			var messages = data.GetArray("inbox");
			// Inbox entries carry body text.
			foreach (JsonObject message in messages)
			{
				var msg = new MessageManager.Message(){
					ID = message.GetInt("id").Value,
					PlayerID = message.GetInt("sender_id").Value,
					PlayerName = message.GetString("sender_name"),
					IsInbox = true,
					IsNew = (message.GetString("new") == "1"),
					Timestamp = message.GetInt("timestamp").Value,
					Subject = message.GetString("subject"),
					Text = message.GetString("body")
				};
				// Inbox messages are added before any outbox message.
				messageList.Add(msg);
			}
		}
		
		if (data.ContainsKey("outbox"))
		{
			var messages = data.GetArray("outbox");
			// Outbox entries carry no body text.
			foreach (JsonObject message in messages)
			{
				var msg = new MessageManager.Message(){
					ID = message.GetInt("id").Value,
					PlayerID = message.GetInt("user_id").Value,
					PlayerName = message.GetString("user_name"),
					IsInbox = false,
					IsNew = (message.GetString("new") == "1"),
					Timestamp = message.GetInt("timestamp").Value,
					Subject = message.GetString("subject")
				};
				// Outbox messages follow the inbox ones.
				messageList.Add(msg);
			}
		}
		// The fixed values 1 and 1 replace the paging values read by the other loaders.
		MessageManager.InitializeCallback(messageList, 1, 1);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.DeleteMultipleMessagesRequest"/>.
	/// </summary>
	/// <param name="response">Empty JSON.</param>
	public static void DeleteMultipleMessagesCallback(IJsonResult response)
	{
		// The reply is then parsed as an inbox reply, so it must carry "messageAmount" and
		// "pageSize".
		MessageManager.DeleteMessageCallback();
		// The inbox is reloaded from the same reply.
		LoadInboxCallback(response);
	}

	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetSpecialOffersRequest"/>
	/// </summary>
	/// <param name="response">JSON containing special offers and payment bonuses.</param>
	public static void GetSpecialOffersCallback(IJsonResult response)
	{
		// Builds the special offers and payment bonuses. Each list is filled only when its key is
		// present, and both lists are passed even when empty.
		var data = response.ToObject();
		
		// The offer list starts empty.
		List<SpecialOfferManager.Offer> offerList = new List<SpecialOfferManager.Offer>();
		
		if (data.ContainsKey("specialOffer"))
		{
			var offerEntry = data.GetArray("specialOffer");
			// Each offer entry needs id, name, money, price, discount, remaining and limit.
			foreach (JsonObject entry in offerEntry)
			{
				SpecialOfferManager.Offer offer = new SpecialOfferManager.Offer()
				{
					ID = entry.GetInt("id").Value,
					Name = entry.GetString("name")
				};
				
				// Offer items are optional.
				if (entry.ContainsKey("items"))
				{
					offer.Items = ReturnItemList(entry.GetArray("items"));
				}
				
				// Each structure entry is repeated "amount" times. For example, amount 3 of
				// structureID 12 adds 12 three times.
				if (entry.ContainsKey("structures"))
				{
					var buildings = entry.GetArray("structures");
					offer.BuildingIDs = new List<int>();
					foreach (JsonObject building in buildings)
					{
						// An amount of 0 adds nothing.
						for (int i = 0; i < building.GetInt("amount").Value; i++)
						{
							offer.BuildingIDs.Add(building.GetInt("structureID").Value);
						}
					}
				}
				
				// Money, price and discount are required on every offer.
				offer.Money = entry.GetInt("money").Value;
				offer.Price = entry.GetInt("price").Value;
				offer.DiscountPercent = entry.GetInt("discount").Value;

                // Time remaining field is multiplexed for time based limits and item amount based limits - whichever of both runs out first is chosen.
                int remainingTime = entry.GetInt("remaining").Value;
                // Worked example: remaining 300 with limit 120 gives 120. Remaining 0 with limit
                // 120 gives 120. Both 0 gives null, meaning no limit.
                int remainingTimeLimit = entry.GetInt("limit").Value;
                // Zero counts as no limit, so it never wins the minimum.
                if (remainingTime != 0 && remainingTimeLimit != 0)
                    offer.TimeRemaining = (remainingTime < remainingTimeLimit ? remainingTime : remainingTimeLimit);
                else if (remainingTime != 0)
                    offer.TimeRemaining = remainingTime;
                else if (remainingTimeLimit != 0)
                    offer.TimeRemaining = remainingTimeLimit;
                else
                    offer.TimeRemaining = null;

				// Each offer joins the list in server order.
				offerList.Add(offer);
			}
		}
		
		// The payment bonus list starts empty.
		List<SpecialOfferManager.PaymentBonus> paymentBonusList = new List<SpecialOfferManager.PaymentBonus>();

        // Payment bonuses are optional.
        if (data.ContainsKey("paymentbonus"))
        {
            var paymentbonusEntry = data.GetArray("paymentbonus");
            foreach (JsonObject entry in paymentbonusEntry)
            {
                // Each bonus stores its content id, its minimum coin package and its remaining
                // time.
                SpecialOfferManager.PaymentBonus offer = new SpecialOfferManager.PaymentBonus();
                offer.ContentID =  entry.GetInt("content").Value;
                offer.PackageMinimum = entry.GetInt("coins").Value;
                offer.TimeRemaining = entry.GetInt("remaining").Value;

                // Each bonus joins the list in server order.
                paymentBonusList.Add(offer);
            }
        }

		// Offers and bonuses are set in one call.
		SpecialOfferManager.SetOffers(offerList, paymentBonusList);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.BuySpecialOfferRequest"/>
	/// </summary>
	/// <param name="response">JSON containing instantiation data.</param>
	public static void BuySpecialOfferCallback(IJsonResult response)
	{
		// Gifts from the purchase are loaded first, then shared fields are applied, and then a
		// fresh offer list is requested from the server.
		GetGiftsCallback(response);
		var data = response.ToObject();
		UpdateRepeatingData(data);
        // The new offer list comes in a separate request.
        NetworkRequests.GetSpecialOffers();
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetGiftsRequest"/>
	/// </summary>
	/// <param name="response">JSON containing gifts.</param>
	public static void GetGiftsCallback(IJsonResult response)
	{
		// Without "gifts", SpecialOfferManager keeps its current gift list.
		var data = response.ToObject();

		if (data.ContainsKey("gifts"))
		{
			// Each gift entry needs giftID and fromUser.
			var giftEntry = data.GetArray("gifts");
			
			List<SpecialOfferManager.Gift> giftList = new List<SpecialOfferManager.Gift>();
			
			foreach (JsonObject entry in giftEntry)
			{
				// Each gift stores its id and the giver's name.
				SpecialOfferManager.Gift gift = new SpecialOfferManager.Gift()
				{
                    ID = entry.GetInt("giftID").Value,
					GiverName = entry.GetString("fromUser")
				};
				// Each gift joins the list in server order.
				giftList.Add(gift);
			}
		
			// The complete gift list is set in one call.
			SpecialOfferManager.SetGifts(giftList);
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.OpenGiftRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing instantiation information.</param>
	public static void OpenGiftCallback(IJsonResult response)
	{
		// Gift contents are handled like a shop purchase.
		var data = response.ToObject();
		
		// A toolbox reply's item changes are added by BuyBuildingCallback.
		if (data.ContainsKey("itemChanges") && data.GetString("response") != "buyToolbox")
		{
			// Item changes are added here only when the reply is not a toolbox reply.
			AddItems(data.GetArray("itemChanges"));
		}

		// BuyBuildingCallback then places any building, stores any upgrade and applies the shared
		// fields.
		BuyBuildingCallback(response);
		
        // The gift is reported opened using "giftId", which is spelled differently from the
        // "giftID" key in the gift list.
        SpecialOfferManager.OpenGiftCallback(data.GetInt("giftId").Value);
	}
	
    /// <summary>
    /// Callback of <see cref="NetworkRequests.HandlePaymentRequestAndroid"/> and <see cref="NetworkRequests.HandlePaymentRequestWindowsPhone"/> and <see cref="NetworkRequests.HandlePaymentRequestWindows8"/>.
    /// </summary>
    /// <param name="response">Empty JSON.</param>
    public static void HandlePaymentCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();
        
        // Gifts from the payment are loaded first.
        GetGiftsCallback(response);
        // The first-payment flag is true only when "is_payment" is present and equals 1.
        GameManager.Player.HasFirstPayment = ((data.ContainsKey("is_payment")) && (data.GetInt("is_payment") == 1));

        // The payment counts as completed only when the reply's coin total exceeds the player's
        // current coins. The nullable comparison is false when "coins" has no value. This check
        // runs before UpdateRepeatingData passes the new total to GameManager.SetCoins.
        if ((data.ContainsKey("coins")) && (GameManager.Player.Coins < data.GetInt("coins")))
        {
            // PaymentManager is told the payment went through before the bonus popup check.
            PaymentManager.PaymentCompleted();
            if (data.ContainsKey("payBonusStructures"))
            {
                var tmp = data.GetArray("payBonusStructures");
                // Only the first bonus structure is shown.
                if (tmp.Count >= 1)
                {
                    // The explicit int cast throws if the first element has no integer value. The
                    // coin total falls back to 0 through ??.
                    SpecialOfferManager.ShowPaymentPopup((int) tmp.GetInt(0), data.GetInt("coins") ?? 0);
                }
            }
        }

        // Shared fields are applied after the payment checks.
        UpdateRepeatingData(data);
        // The special offer display is updated in every case.
        GameManager.UpdateSpecialOffersDisplay();
    }

    /// <summary>
    /// Callback of <see cref="NetworkRequests.GetPremiumExchangeRateRequest"/>.
    /// </summary>
    /// <param name="response">JSON containing coin to money ratio.</param>
    public static void GetPremiumExchangeRateCallback(IJsonResult response)
    {
        // Only the coin and money values of the exchange rate are read.
        var data = response.ToObject();

        // Both values are required.
        CoinConvertManager.InitializeCallback(data.GetInt("coins").Value, data.GetInt("money").Value);
    }

    /// <summary>
    /// Callback of <see cref="NetworkRequests.ConvertPremiumToMoneyRequest"/>.
    /// </summary>
    /// <param name="response">JSON containing instantiation informations.</param>
    public static void ConvertPremiumToMoneyCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();

        // The new balances are applied before the conversion is reported.
        UpdateRepeatingData(data);
        // The conversion is reported after the balances are updated.
        CoinConvertManager.ConvertPremiumCallback();
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetInstantFinishCostForProductionRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing coin cost and production id.</param>
    public static void GetInstantFinishCostForProductionCallback(IJsonResult response)
    {
		// Only the cost and the production id are read.
		var data = response.ToObject();
        
		// The cost is paired with "productionID". The field variant below uses "plantID" instead.
		ProductionManager.GetInstantFinishProductionCostCallback(data.GetInt("cost").Value, data.GetInt("productionID").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.InstantFinishProductionRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing building id and remaining production.</param>
    public static void InstantFinishProductionCallback(IJsonResult response)
    {
		// Every step below reads this one JsonObject.
		var data = response.ToObject();
        // The remaining productions are replaced only when "all" is present.
        if (data.ContainsKey("all"))
        {
            // The item parser is used, with the InstantFinish type.
            ProductionManager.SetProduction(data.GetInt("uniqueID").Value, GetItemProductions(data.GetInt("uniqueID").Value, data.GetArray("all")), ProductionManager.ProductionType.InstantFinish);
        }
		// Shared fields are applied in every case.
		UpdateRepeatingData(data);
    }
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetInstantFinishCostForFieldRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing coin cost and production id.</param>
    public static void GetInstantFinishCostForFieldCallback(IJsonResult response)
    {
		// Only the cost and the plant id are read.
		var data = response.ToObject();
        
		// For fields, the production id is read from "plantID".
		ProductionManager.GetInstantFinishProductionCostCallback(data.GetInt("cost").Value, data.GetInt("plantID").Value);
    }
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.InstantFinishFieldRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing building id and remaining production.</param>
    public static void InstantFinishFieldCallback(IJsonResult response)
    {
		// Every step below reads this one JsonObject.
		var data = response.ToObject();
        // The remaining field productions are replaced only when "all" is present.
        if (data.ContainsKey("all"))
        {
            // The field parser is used, with the InstantFinish type.
            ProductionManager.SetProduction(data.GetInt("uniqueID").Value, GetFieldProductions(data.GetInt("uniqueID").Value, data.GetArray("all")), ProductionManager.ProductionType.InstantFinish);
        }

		// Shared fields are applied in every case.
		UpdateRepeatingData(data);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetInstantFinishCostForAnimalProductionRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing coin cost and production id.</param>
    public static void GetInstantFinishCostForAnimalProductionCallback(IJsonResult response)
    {
		// Only the cost and the production id are read.
		var data = response.ToObject();
        
		// Animal productions use "productionID", like item productions.
		ProductionManager.GetInstantFinishProductionCostCallback(data.GetInt("cost").Value, data.GetInt("productionID").Value);
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.InstantFinishAnimalProductionRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing building id and remaining production.</param>
    public static void InstantFinishAnimalProductionCallback(IJsonResult response)
    {
		// Every step below reads this one JsonObject.
		var data = response.ToObject();
        // The remaining animal productions are replaced only when "all" is present.
        if (data.ContainsKey("all"))
        {
            // The animal parser is used, with the InstantFinish type.
            ProductionManager.SetProduction(data.GetInt("uniqueID").Value, GetAnimalProductions(data.GetInt("uniqueID").Value, data.GetArray("all")), ProductionManager.ProductionType.InstantFinish);
        }
		// Shared fields are applied in every case.
		UpdateRepeatingData(data);
    }

	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetInstantFinishCostForObstacleRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing cost.</param>
    public static void GetInstantFinishCostForObstacleCallback(IJsonResult response)
    {
		// Only the price is read.
		var data = response.ToObject();
		// false selects the obstacle variant of the window, and the ruin callback passes true.
		ObstacleManager.InitializeInstantFinishWindow(data.GetInt("price").Value, false);
    }
    
	/// <summary>
	/// Callback of <see cref="NetworkRequests.InstantFinishObstacleRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing id of removed obstacle.</param>
    public static void InstantFinishObstacleCallback(IJsonResult response)
    {
		// Every step below reads this one JsonObject.
		var data = response.ToObject();
        // The event's duration is set to the fixed value 3 instead of a server time.
        ObstacleManager.SetEventValues(new ObstacleManager.ObstacleEvent(data.GetInt("uniqueID").Value)
        {
            Duration = 3
        });
		// Shared fields are applied after the event is set.
		UpdateRepeatingData(data);
    }

	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetInstantFinishCostForRuinRequest"/>.
	/// </summary>
	/// <param name="response">JSON containing cost for instant finish.</param>
	public static void GetInstantFinishCostForRuinCallback(IJsonResult response)
	{
		// Only the price is read.
		var data = response.ToObject();
		// true selects the ruin variant of the same window.
		ObstacleManager.InitializeInstantFinishWindow(data.GetInt("price").Value, true);
	}

	/// <summary>
	/// Passes the cost and the tree building's uniqueID to DecorationManager.
	/// </summary>
	public static void GetInstantFinishCostForTreeCallback(IJsonResult response)
    {
        // Only the cost and the building id are read.
        var data = response.ToObject();

		DecorationManager.GetInstantFinishProductionCostCallback(data.GetInt("cost").Value, data.GetInt("uniqueID").Value);
    }

    /// <summary>
    /// Reports the instant finish for the tree by uniqueID and then applies shared fields.
    /// </summary>
    public static void InstantFinishTreeCallback(IJsonResult response)
    {
		// The building id comes from the reply.
		var data = response.ToObject();
		DecorationManager.InstantFinishProductionCallback(data.GetInt("uniqueID").Value);
		UpdateRepeatingData(data);
	}

	/// <summary>
	/// Finishing all visits reports the money, points and item rewards. The reward list stays null
	/// when there are no item changes.
	/// </summary>
	public static void InstantFinishAllVisitsCallback(IJsonResult response)
	{
		// Every step below reads this one JsonObject.
		var data = response.ToObject();

		// The list stays null unless item changes are present.
		List<ProductionManager.Item> rewardList = null;
		if (data.ContainsKey("itemChanges"))
		{
			// The same array is both parsed for display and added to the inventory.
			rewardList = ReturnItemList(data.GetArray("itemChanges"));
			AddItems(data.GetArray("itemChanges"));
		}
		// "money" and "points" are required here and are also used again by UpdateRepeatingData.
		RelationsManager.FinishAllVisitsCallback(data.GetInt("money").Value, data.GetInt("points").Value, rewardList);
		// Shared fields are applied after the report.
		UpdateRepeatingData(data);
	}

    /// <summary>
    /// Collects dogs and then cats into one list, replaces the player's pets and applies shared
    /// fields. An empty list is passed when neither key is present.
    /// </summary>
    public static void GetPetStatusCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();
        List<WildlifeQuestManager.Pet> petList = new List<WildlifeQuestManager.Pet>();

        if (data.ContainsKey("dogs"))
        {
            // Each dog entry is read by ReturnPet with the Dog type.
            var dogs = data.GetArray("dogs");

            foreach (JsonObject dog in dogs)
            {
                petList.Add(ReturnPet(dog, WildlifeQuestManager.WildlifeQuestType.Dog));
            }
        }

        if (data.ContainsKey("cats"))
        {
            // Each cat entry is read by ReturnPet with the Cat type.
            var cats = data.GetArray("cats");

            foreach (JsonObject cat in cats)
            {
                petList.Add(ReturnPet(cat, WildlifeQuestManager.WildlifeQuestType.Cat));
            }
        }

        // The player's pets are replaced with the full list.
        WildlifeQuestManager.InitializePets(petList);
        // Shared fields are applied after the pets.
        UpdateRepeatingData(data);
    }

    /// <summary>
    /// Updates the single cat sent in "cat", if any.
    /// </summary>
    public static void WakeUpPetCatCallback(IJsonResult response)
    {
        // Only the "cat" object is read from the reply.
        var data = response.ToObject();

        if (data.ContainsKey("cat"))
        {
            WildlifeQuestManager.UpdatePet(ReturnPet(data.GetObject("cat"), WildlifeQuestManager.WildlifeQuestType.Cat));
        }
    }

    /// <summary>
    /// Updates the single dog sent in "dog", if any.
    /// </summary>
    public static void WakeUpPetDogCallback(IJsonResult response)
    {
        // Only the "dog" object is read from the reply.
        var data = response.ToObject();

        if (data.ContainsKey("dog"))
        {
            WildlifeQuestManager.UpdatePet(ReturnPet(data.GetObject("dog"), WildlifeQuestManager.WildlifeQuestType.Dog));
        }
    }

    /// <summary>
    /// The pet type string "cat" selects Cat, and any other value selects Dog.
    /// </summary>
    public static void RenamePetCallback(IJsonResult response)
    {
        // "petType", "petID" and "newName" are all read from this reply.
        var data = response.ToObject();
        WildlifeQuestManager.RenamePetCallback((data.GetString("petType") == "cat" ? WildlifeQuestManager.WildlifeQuestType.Cat : WildlifeQuestManager.WildlifeQuestType.Dog), data.GetInt("petID").Value, data.GetString("newName"));
        // Shared fields are applied after the rename.
        UpdateRepeatingData(data);
    }

    /// <summary>
    /// Reads the current wildlife quest and then hands the same reply to the matching start
    /// callback: cat and dog use the pet one, and deer uses the deer one. Raccoon quests and
    /// unknown types get no extra call.
    /// </summary>
    public static void GetWildlifeQuestCallback(IJsonResult response)
    {
        // Without "wildlife", nothing is initialized.
        var data = response.ToObject();

        if (data.ContainsKey("wildlife"))
        {
            // The quest object must hold type, start and running.
            var wildlifeQuestEntry = data.GetObject("wildlife");
            WildlifeQuestManager.WildlifeQuest wildlifeQuest = new WildlifeQuestManager.WildlifeQuest();
            
            // A type string not listed leaves Type at its default value.
            switch (wildlifeQuestEntry.GetString("type"))
            {
                case "cat" :
                    wildlifeQuest.Type = WildlifeQuestManager.WildlifeQuestType.Cat;
                    break;
                case "dog" :
                    wildlifeQuest.Type = WildlifeQuestManager.WildlifeQuestType.Dog;
                    break;
                case "deer" :
                    wildlifeQuest.Type = WildlifeQuestManager.WildlifeQuestType.Deer;
                    break;
                case "coon" :
                    wildlifeQuest.Type = WildlifeQuestManager.WildlifeQuestType.Raccoon;
                    break;
            }
            
            // "start" becomes the start time without conversion.
            wildlifeQuest.StartTime = wildlifeQuestEntry.GetInt("start").Value;
            // Only 1 counts as running.
            wildlifeQuest.IsRunning = (wildlifeQuestEntry.GetInt("running").Value == 1) ;

            // The quest is initialized before any start callback runs.
            WildlifeQuestManager.InitializeWildlifeQuest(wildlifeQuest);
            
            // Cat and dog quests share one start handler.
            if (wildlifeQuest.Type == WildlifeQuestManager.WildlifeQuestType.Cat || wildlifeQuest.Type == WildlifeQuestManager.WildlifeQuestType.Dog)
            {
                StartPetWildlifeQuestCallback(response);
            }
            else if (wildlifeQuest.Type == WildlifeQuestManager.WildlifeQuestType.Deer)
            {
                // Deer quests use the item-feeding start handler.
                StartDeerWildlifeQuestCallback(response);
            }
        }
    }
	
    /// <summary>
    /// Reads the "wildlifeQuest" object. The reward counts as money only when rewardType is exactly
    /// "money".
    /// </summary>
    public static void StartPetWildlifeQuestCallback(IJsonResult response)
    {
        // Without "wildlifeQuest", nothing is started.
        var data = response.ToObject();

        if (data.ContainsKey("wildlifeQuest"))
        {
            var wildlifeQuestEntry = data.GetObject("wildlifeQuest");
            // The reward, type and price values are all required.
            WildlifeQuestManager.StartWildlifeQuestCallback(wildlifeQuestEntry.GetString("rewardType") == "money", wildlifeQuestEntry.GetInt("reward").Value, wildlifeQuestEntry.GetInt("type").Value, wildlifeQuestEntry.GetInt("price").Value);
        }
    }
	
    /// <summary>
    /// Adds the new cat if one was won, applies shared fields and reloads the wildlife quest state
    /// from the same reply.
    /// </summary>
    public static void FinishCatWildlifeQuestCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();
        
        // The new cat arrives in "newKitty".
        if (data.ContainsKey("newKitty"))
        {
            WildlifeQuestManager.UpdatePet(ReturnPet(data.GetObject("newKitty"), WildlifeQuestManager.WildlifeQuestType.Cat));
        }
        
        // Shared fields are applied before the quest reload.
        UpdateRepeatingData(data);
        // The quest state is reloaded from the same reply.
        GetWildlifeQuestCallback(response);
    }

    /// <summary>
    /// Same flow as the cat version, with the new pet taken from "newDog".
    /// </summary>
    public static void FinishDogWildlifeQuestCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();

        // The new dog arrives in "newDog".
        if (data.ContainsKey("newDog"))
        {
            WildlifeQuestManager.UpdatePet(ReturnPet(data.GetObject("newDog"), WildlifeQuestManager.WildlifeQuestType.Dog));
        }

        // Shared fields are applied before the quest reload.
        UpdateRepeatingData(data);
        // The quest state is reloaded from the same reply.
        GetWildlifeQuestCallback(response);
    }
	
    /// <summary>
    /// Starts or updates the deer quest with the required items, the next feeding time, the next
    /// feeding failure time and the feed amount.
    /// </summary>
    public static void StartDeerWildlifeQuestCallback(IJsonResult response)
    {
        // Without "wildlifeQuest", nothing is started.
        var data = response.ToObject();

        if (data.ContainsKey("wildlifeQuest"))
        {
            var wildlifeQuestEntry = data.GetObject("wildlifeQuest");

            // All four values are required.
            WildlifeQuestManager.StartWildlifeQuestCallback(ReturnItemList(wildlifeQuestEntry.GetArray("items")), wildlifeQuestEntry.GetInt("next_feeding").Value, wildlifeQuestEntry.GetInt("next_feeding_fail").Value, wildlifeQuestEntry.GetInt("feed_amounts").Value);
        }
    }

    /// <summary>
    /// Reports the points earned, applies shared fields and reloads the wildlife quest state.
    /// </summary>
    public static void FinishDeerWildlifeQuestCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();
        
        // "points" is also read again by UpdateRepeatingData.
        WildlifeQuestManager.FinishQuestCallback(data.GetInt("points").Value);
        
        // Shared fields are applied before the quest reload.
        UpdateRepeatingData(data);
        // The quest state is reloaded from the same reply.
        GetWildlifeQuestCallback(response);
    }

    /// <summary>
    /// Aborting only reloads the wildlife quest state from the reply.
    /// </summary>
    public static void AbortDeerWildlifeQuestCallback(IJsonResult response)
    {
        GetWildlifeQuestCallback(response);
    }

    /// <summary>
    /// A "missing" array opens the premium dialog with the Feed type and zero money and id.
    /// Otherwise items are added and the deer quest data is reloaded. Shared fields are applied in
    /// both cases.
    /// </summary>
    public static void FeedDeerCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();

        // Here "missing" is an array of items, not an object with money as in the other failure
        // replies.
        if (data.ContainsKey("missing"))
        {
            // "coinsCost" is required on the missing-items path.
            ProductionManager.GetProduceWithPremiumCostCallback(
					(data.ContainsKey("missing") ? ReturnItemList(data.GetArray("missing")) : null),
                    0,
                    0,
                    data.GetInt("coinsCost").Value,
                    GUIProduceWithPremium.PremiumProductionType.Feed);
        }
        else
        {
            // Item changes are optional on success.
            if (data.ContainsKey("itemChanges"))
            {
                AddItems(data.GetArray("itemChanges"));
            }
            // The deer quest data is refreshed from the same reply.
            StartDeerWildlifeQuestCallback(response);
        }

        // Shared fields are applied in both branches.
        UpdateRepeatingData(data);
    }

    /// <summary>
    /// Builds the daily bonus prizes and the optional multiplier list. "daysTillCoin" is required.
    /// </summary>
    public static void LoadDailyLoginBonusCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();
        
		// "priceList" is required.
		var priceList = data.GetArray("priceList");
        List<DailyLoginBonusManager.Prize> prizes = new List<DailyLoginBonusManager.Prize>();
		// Each prize entry needs amount, isPrize and type.
		foreach (JsonObject priceData in priceList)
		{
			// A new Prize is filled field by field.
			DailyLoginBonusManager.Prize p = new DailyLoginBonusManager.Prize();
			
            p.Amount = priceData.GetInt("amount").Value;
            p.IsFinalReward = priceData.GetBool("isPrize").Value;
            // Money prizes get RewardID 0, coin prizes -1, and item prizes their "itemId". Any
            // other type leaves RewardID at its default value.
            switch (priceData.GetString("type"))
            {
                case "money":
                    p.RewardID = 0;
                    break;
                case "coin":
                    p.RewardID = -1;
                    break;
                case "item":
                    p.RewardID = priceData.GetInt("itemId").Value;
                    break;
            }
			
			// Each prize joins the list in server order.
			prizes.Add(p);
		}
		
        // The multiplier list stays empty when "possibleBaseFactors" is missing.
        List<DailyLoginBonusManager.Multiplier> multipliers = new List<DailyLoginBonusManager.Multiplier>();
        if (data.ContainsKey("possibleBaseFactors"))
        {
            var multiplierList = data.GetArray("possibleBaseFactors");
            // An index loop reads the raw elements by position.
            for (int index = 0; index < multiplierList.Count; index++)
            {
                DailyLoginBonusManager.Multiplier m = new DailyLoginBonusManager.Multiplier();
				// A point is inserted after the first character. For example, "15" becomes "1.5"
				// and "20" becomes "2.0". An empty string would make Insert throw
				// ArgumentOutOfRangeException.
				m.Value = multiplierList[index].ToString().Insert(1, ".");
                // The final reward is marked by comparing the raw text, before the point is
                // inserted, with "prizeBasicFactor".
                m.IsFinalReward = (multiplierList[index].ToString() == data.GetString("prizeBasicFactor"));
                // Each multiplier joins the list in order.
                multipliers.Add(m);
            }
        }

        // Prizes and multipliers are passed together.
        DailyLoginBonusManager.InitializeCallback(prizes, multipliers, data.GetInt("daysTillCoin").Value);
    }

    public static void ClaimDailyLoginBonusCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();

        // Shared fields are applied before the reward items are added.
        UpdateRepeatingData(data);

        // Item changes are optional.
        if (data.ContainsKey("itemChanges"))
        {
            AddItems(data.GetArray("itemChanges"));
        }

        // The reward is reported last.
        DailyLoginBonusManager.GetRewardCallback();
    }

    /// <summary>
    /// Everything except "uniqueID" is optional. A missing message, slot price or inventory leaves
    /// that Marketplace field at its default value.
    /// </summary>
    public static void GetMarketplaceOverviewCallback(IJsonResult response)
    {
        // Without "uniqueID", nothing is initialized.
        var data = response.ToObject();

        if (data.ContainsKey("uniqueID"))
        {
            // A new Marketplace is filled field by field.
            MarketplaceManager.Marketplace marketplace = new MarketplaceManager.Marketplace();
            marketplace.BuildingID = data.GetInt("uniqueID").Value;
            // Literal backslash-n sequences in the message become newlines.
            if (data.ContainsKey("message"))
                marketplace.Message = data.GetString("message").Replace("\\n", "\n");
            // The slot price is set only when present.
            if (data.ContainsKey("nextSlotPrice"))
                marketplace.MarketplaceSlotPrice = data.GetInt("nextSlotPrice").Value;
            // The slots are read only when present.
            if (data.ContainsKey("marketInventory"))
                marketplace.MarketplaceSlots = ReturnMarketplaceSlots(data.GetArray("marketInventory"));
            // MarketplaceManager receives the overview once it is filled.
            MarketplaceManager.InitializeOverviewCallback(marketplace);
        }
    }

    public static void SetMarketplaceMessageCallback(IJsonResult response)
    {
        // Only "uniqueID" and "message" are read.
        var data = response.ToObject();

        // Without "uniqueID", nothing happens.
        if (data.ContainsKey("uniqueID"))
        {
            // The message gets the same newline conversion as the overview.
            MarketplaceManager.SetMarketplaceMessageCallback(data.GetInt("uniqueID").Value, data.GetString("message").Replace("\\n", "\n"));
        }
    }

    public static void InsertMarketplaceItemCallback(IJsonResult response)
    {
        // Item changes and shared fields are applied first. The slot list is then refreshed, and
        // "marketInventory" is required when "uniqueID" is present.
        var data = response.ToObject();

        // Item changes are optional.
        if (data.ContainsKey("itemChanges"))
        {
            AddItems(data.GetArray("itemChanges"));
        }

        // Shared fields are applied before the slot refresh.
        UpdateRepeatingData(data);

        // The slots are refreshed only when "uniqueID" is present.
        if (data.ContainsKey("uniqueID"))
        {
            // The slots are read by ReturnMarketplaceSlots.
            List<MarketplaceManager.MarketplaceSlot> slots = ReturnMarketplaceSlots(data.GetArray("marketInventory"));
            // The marketplace is updated by its building id.
            MarketplaceManager.ChangeMarketplaceCallback(data.GetInt("uniqueID").Value, slots);
        }
    }

    public static void RemoveMarketplaceItemCallback(IJsonResult response)
    {
        // No shared fields are applied for removals.
        var data = response.ToObject();

        // Item changes are optional.
        if (data.ContainsKey("itemChanges"))
        {
            AddItems(data.GetArray("itemChanges"));
        }

        // A uniqueID means the removal succeeded, and the slots are refreshed.
        if (data.ContainsKey("uniqueID"))
        {
            // "marketInventory" is required in that case.
            List<MarketplaceManager.MarketplaceSlot> slots = ReturnMarketplaceSlots(data.GetArray("marketInventory"));
            MarketplaceManager.ChangeMarketplaceCallback(data.GetInt("uniqueID").Value, slots);
        }
        else if (data.ContainsKey("warning"))
        {
            // Without a uniqueID, a warning that matches one of two fixed texts shows the
            // already-bought notice. Other warnings are ignored.
            string warning = data.GetString("warning");
            // The comparison uses the exact text of each of the two warnings.
            if ((warning == "somebody bought it before you") || (warning == "too slow, bitch!"))
            {
                // The already-bought notice is shown by MarketplaceManager.
                MarketplaceManager.ShowAlreadyBoughtWarning();
            }
        }
    }
    
    public static void BuyMarketplaceSlotCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();
        // Shared fields are applied before the slot refresh.
        UpdateRepeatingData(data);

        // The slots are refreshed only when "uniqueID" is present.
        if (data.ContainsKey("uniqueID"))
        {
            // "marketInventory" is required in that case.
            List<MarketplaceManager.MarketplaceSlot> slots = ReturnMarketplaceSlots(data.GetArray("marketInventory"));
            MarketplaceManager.ChangeMarketplaceCallback(data.GetInt("uniqueID").Value, slots);
        }
    }

    public static void UpgradeMarketplaceSlotCallback(IJsonResult response)
    {
        // "upgradeSlotFail" opens the premium dialog, which here also receives the slot number.
        // Otherwise shared fields, items and slots are updated.
        var data = response.ToObject();

        // The response key must be present and equal to "upgradeSlotFail" for the failure path.
        if (data.ContainsKey("response") && data.GetString("response") == "upgradeSlotFail")
        {
            // "missing" must hold money, and its items list is optional.
            var missingItems = data.GetObject("missing");
            // The explicit int cast of "slot" throws if it has no value.
            ProductionManager.GetProduceWithPremiumCostCallback(
                missingItems.ContainsKey("items") ? ReturnItemList(missingItems.GetArray("items")) : null,
                missingItems.GetInt("money").Value,
                data.GetInt("uniqueID").Value,
                data.GetInt("coinsCost").Value,
                GUIProduceWithPremium.PremiumProductionType.MarketplaceSlotUpgrade,
                (int)data.GetInt("slot"));
        }
        else
        {

            // The success path applies shared fields first.
            UpdateRepeatingData(data);

            // Item changes are optional.
            if (data.ContainsKey("itemChanges"))
            {
                AddItems(data.GetArray("itemChanges"));
            }

            // The slots are refreshed only when "uniqueID" is present.
            if (data.ContainsKey("uniqueID"))
            {
                // "marketInventory" is required in that case.
                List<MarketplaceManager.MarketplaceSlot> slots = ReturnMarketplaceSlots(data.GetArray("marketInventory"));
                MarketplaceManager.ChangeMarketplaceCallback(data.GetInt("uniqueID").Value, slots);
            }
        }
    }

    /// <summary>
    /// Unlike the own-farm overview, "message" and "marketInventory" are both required once
    /// "uniqueID" is present.
    /// </summary>
    public static void GetFriendFarmMarketplaceInfosCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();

        if (data.ContainsKey("uniqueID"))
        {
            // A new Marketplace is filled field by field.
            MarketplaceManager.Marketplace marketplace = new MarketplaceManager.Marketplace();
            marketplace.BuildingID = data.GetInt("uniqueID").Value;
            // The message gets the same newline conversion.
            marketplace.Message = data.GetString("message").Replace("\\n", "\n");
            marketplace.MarketplaceSlots = ReturnMarketplaceSlots(data.GetArray("marketInventory"));

            // The friend-farm overview has its own initializer.
            MarketplaceManager.InitializeFriendFarmOverviewCallback(marketplace);
        }
    }

    public static void BuyFriendFarmMarketplaceOfferCallback(IJsonResult response)
    {
        // Shared fields and items are applied first. Then either the slots are refreshed, or a
        // known already-bought warning is shown.
        var data = response.ToObject();

        // Shared fields are applied before the items.
        UpdateRepeatingData(data);

        // Item changes are optional.
        if (data.ContainsKey("itemChanges"))
        {
            AddItems(data.GetArray("itemChanges"));
        }

        // A uniqueID means the purchase succeeded.
        if (data.ContainsKey("uniqueID"))
        {
            // "marketInventory" is required in that case.
            List<MarketplaceManager.MarketplaceSlot> slots = ReturnMarketplaceSlots(data.GetArray("marketInventory"));
            // The purchase is reported with BuyMarketplaceOfferCallback, not
            // ChangeMarketplaceCallback.
            MarketplaceManager.BuyMarketplaceOfferCallback(data.GetInt("uniqueID").Value, slots);
        }
        else if (data.ContainsKey("warning"))
        {
            // The same two fixed warning texts as in RemoveMarketplaceItemCallback are matched.
            string warning = data.GetString("warning");
            // The comparison uses the exact text of each warning.
            if ((warning == "somebody bought it before you") || (warning == "too slow, bitch!"))
            {
                // The already-bought notice is shown by MarketplaceManager.
                MarketplaceManager.ShowAlreadyBoughtWarning();
            }
        }
    }

    public static void ReceiveMarketplaceMoneyCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();

        // Shared fields carry the new money total.
        UpdateRepeatingData(data);
        // The collection is reported only when "uniqueID" is present.
        if (data.ContainsKey("uniqueID"))
        {
            MarketplaceManager.ReceiveMarketplaceMoneyCallback(data.GetInt("uniqueID").Value);
        }
        
    }

    public static void GetEventsCallback(IJsonResult response)
    {
        // Only the "collect" and "gift" event types are parsed, and other types are skipped. An
        // empty list is still passed when "events" exists but holds no known type.
        var data = response.ToObject();

        // Without "events", EventManager is not called.
        if (data.ContainsKey("events"))
        {
            var events = data.GetArray("events");
            List<EventManager.Event> eventList = new List<EventManager.Event>();
            // Each event entry needs type, eventID, name and end.
            foreach (JsonObject entry in events)
            {
                // Collect events track an item amount and reward milestones.
                if (entry.GetString("type") == "collect")
                {
                    // The "end" value becomes TimeRemaining.
                    EventManager.CollectEvent collectEvent = new EventManager.CollectEvent()
                    {
                        ID = entry.GetInt("eventID").Value,
                        Name = entry.GetString("name"),
                        TimeRemaining = entry.GetInt("end").Value,
                    };

                    // The amount collected is optional and comes from the nested "user" object.
                    if (entry.ContainsKey("user"))
                    {
                        collectEvent.AmountCollected = entry.GetObject("user").GetInt("amount").Value;
                    }
                    // The collected item id comes from "eventdata".
                    if (entry.ContainsKey("eventdata"))
                    {
                        collectEvent.ItemID = entry.GetObject("eventdata").GetInt("itemID").Value;
                    }
                    // Milestones are keyed "1" up to the object's Count. For example, keys "1",
                    // "2" and "4" give Count 3, so 1 and 2 are read and "4" is never reached.
                    if (entry.ContainsKey("rewards"))
                    {
                        var rewardData = entry.GetObject("rewards");
						// The milestone list is created only when "rewards" is present.
						collectEvent.Milestones = new List<EventManager.CollectEventMilestone>();
                        // The loop runs from 1 to Count inclusive.
                        for (int index = 1; index <= rewardData.Count; index++)
                        {
                            // A missing index key is skipped.
                            if (rewardData.ContainsKey(index.ToString()))
                            {
                                var rewardEntry = rewardData.GetObject(index.ToString());
                                // Each milestone needs tier, amount, money, coins and structure.
                                // "coins" becomes RewardDiamonds.
                                EventManager.CollectEventMilestone milestone = new EventManager.CollectEventMilestone()
                                {
                                    Tier = rewardEntry.GetInt("tier").Value,
                                    Amount = rewardEntry.GetInt("amount").Value,
                                    RewardMoney = rewardEntry.GetInt("money").Value,
                                    RewardDiamonds = rewardEntry.GetInt("coins").Value,
                                    RewardBuildingID = rewardEntry.GetInt("structure").Value
                                };
                                // The items array is required on every milestone.
                                milestone.RewardItems = ReturnItemList(rewardEntry.GetArray("items"));
                                // Milestones are added in key order.
                                collectEvent.Milestones.Add(milestone);
                            }
                        }
                    }

                    // The collect event joins the list.
                    eventList.Add(collectEvent);

                }
                else if (entry.GetString("type") == "gift")
                {
                    // Gift events carry a structure id from "eventdata".
                    EventManager.GiftEvent giftEvent = new EventManager.GiftEvent()
                    {
                        ID = entry.GetInt("eventID").Value,
                        Name = entry.GetString("name"),
                        TimeRemaining = entry.GetInt("end").Value,
                    };

                    // The structure id is optional.
                    if (entry.ContainsKey("eventdata"))
                    {
                        giftEvent.BuildingID = entry.GetObject("eventdata").GetInt("structureID").Value;
                    }

                    // The gift event joins the list.
                    eventList.Add(giftEvent);
                }
            }
            // EventManager receives every parsed event in one list.
            EventManager.GetEventsCallback(eventList);
        }
    }

    public static void IncreaseCollectEventCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();

        // Item changes are optional.
        if (data.ContainsKey("itemChanges"))
        {
            AddItems(data.GetArray("itemChanges"));
        }

        // "eventID" and "newAmount" are required.
        EventManager.SpendCollectEventItemsCallback(data.GetInt("eventID").Value, data.GetInt("newAmount").Value);
    }

    public static void GetEventRewardsCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();

        // Gifts granted by the event are loaded from the same reply.
        GetGiftsCallback(response);
        // The reward is reported only when "eventID" is present.
        if (data.ContainsKey("eventID"))
        {
            EventManager.GetEventRewardsCallback(data.GetInt("eventID").Value);
        }
    }

    public static void GetHighscoreCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();
        // "ranking" is required. Each player entry needs name, rank, level, points, quests, tasks
        // and blocked.
        var playerEntry = data.GetArray("ranking");

        List<HighscoreManager.HighscoreData> userList = new List<HighscoreManager.HighscoreData>();

        // Each ranking entry becomes one HighscoreData.
        foreach (JsonObject player in playerEntry)
        {
            // A blocked value of 1 or any other non-zero number counts as blocked.
            HighscoreManager.HighscoreData playerData = new HighscoreManager.HighscoreData
            {
                Name = player.GetString("name"),
                Rank = player.GetInt("rank").Value,
                Level = player.GetInt("level").Value,
                Points = player.GetInt("points").Value,
                Quests = player.GetInt("quests").Value,
                Tasks = player.GetInt("tasks").Value,
                BlockedForPlayer = (player.GetInt("blocked").Value != 0)
            };
            // Each player joins the list in ranking order.
            userList.Add(playerData);
        }

        // The page count and the current page are required.
        HighscoreManager.InitializeCallback(userList, data.GetInt("pages").Value, data.GetInt("curPage").Value);
    }

    public static void GetAchievementsCallback(IJsonResult response)
    {
        // Every step below reads this one JsonObject.
        var data = response.ToObject();

        // "achievements" is required, and each entry is read by ReturnAchievement.
        var achievementEntry = data.GetArray("achievements");

        List<AchievementManager.Achievement> achievementList = new List<AchievementManager.Achievement>();
        
        // Each achievement entry becomes one Achievement.
        foreach (JsonObject entry in achievementEntry)
        {
            achievementList.Add(ReturnAchievement(entry));
        }

        // This replaces the achievement list. UpdateRepeatingData uses UpdateAchievements instead.
        AchievementManager.InitializeCallback(achievementList);
    }
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.BlockFriendListRequest"/>
	/// </summary>
	/// <param name="response">JSON containing fl_block = 1 if value is true, 0 otherwise.</param>
	public static void BlockFriendListCallback(IJsonResult response)
	{
		var data = response.ToObject(); // value =  response = {"fl_block":1,"msg_block":0}
		// Only 1 means friend requests are blocked.
		StatsManager.ChangeBlockFriendRequestsCallback(data.GetInt("fl_block").Value == 1);
	}

	/// <summary>
	/// Callback of <see cref="NetworkRequests.BlockMessagesRequest"/>
	/// </summary>
	/// <param name="response">JSON containing msg_block = 1 if value is true, 0 otherwise.</param>
	public static void BlockMessagesCallback(IJsonResult response)
	{
		var data = response.ToObject(); // value =  response = {"fl_block":0,"msg_block":1}
		// Only 1 means messages are blocked.
		StatsManager.ChangeBlockMessagesCallback(data.GetInt("msg_block").Value == 1);
	}

	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetNewsRequest"/>
	/// </summary>
	/// <param name="response">JSON containing new.</param>
	public static void GetNewsCallback(IJsonResult response)
	{
		// A news item is kept only when both date strings parse with the "yyyy-MM-dd HH:mm:ss"
		// format.
		var data = response.ToObject();
		// Without "sysNews", nothing happens.
		if (data.ContainsKey("sysNews"))
		{
            // The news object holds both dates and the text fields.
            var singleNews = data.GetObject("sysNews");
            // A new NewsEntry receives the parsed dates directly.
            NewsManager.NewsEntry news = new NewsManager.NewsEntry();
            // The flag starts true and turns false if either date fails to parse.
            bool convertToDateSuccessfully = true;
			// The compound &= does not short-circuit, so both dates are parsed even when the first
			// one fails.
			convertToDateSuccessfully &= TimeAddon.TryToConvertDateStringToDateTime(singleNews.GetString("starttime"), "yyyy-MM-dd HH:mm:ss",out news.StartTime);
			// The end time is parsed into the same entry.
			convertToDateSuccessfully &= TimeAddon.TryToConvertDateStringToDateTime(singleNews.GetString("endtime"), "yyyy-MM-dd HH:mm:ss",out news.EndTime);
            // A failed date drops the whole news item without an error.
            if (convertToDateSuccessfully)
            {
                // The id, interval, daily flag, headline, text and image path are read only after
                // both dates succeed.
                news.ID = singleNews.GetInt("id").Value;
                news.Interval = singleNews.GetInt("interval").Value;
                // Only 1 means the news is daily.
                news.Daily = singleNews.GetInt("daily").Value == 1;
                news.Headline = singleNews.GetString("headline");
                // Literal backslash-n sequences become newlines.
                news.Text = singleNews.GetString("text").Replace("\\n", "\n");
                news.ImagePath = singleNews.GetString("image");
                // NewsManager receives the finished entry.
                NewsManager.InitializeNews(news);
            }
		}
	}
	
	/// <summary>
	/// Callback of <see cref="NetworkRequests.GetSupportlinkRequest"/>
	/// </summary>
	/// <param name="response">JSON containing new.</param>
	public static void GetSupportlinkCallback(IJsonResult response)
	{
		// Every step below reads this one JsonObject.
		var data = response.ToObject();
		
        // The "supportLink" string is read.
        string supportlink = data.GetString("supportLink");
        // Unity's OpenURL receives the link unchanged.
        Application.OpenURL(supportlink);
	}

	#endregion

	#region Repeating functions

    /// <summary>
    /// Updates things returned by multiple requests.
    /// </summary>
    /// <param name="data">Response (items changes, achievement, level, points, new tasks or unlocks).</param>
    static private void UpdateRepeatingData(JsonObject data)
    {
        // Shared fields are checked in a fixed order: achievements, money, coins, points with
        // unlocks, tasks, finished story quest, then new story quest. Each part runs only when its
        // key is present.
        if (data.ContainsKey("achievements"))
        {
            // Each achievement entry is read by ReturnAchievement.
            var achievementEntry = data.GetArray("achievements");

            // The updated achievements are collected before the call.
            List<AchievementManager.Achievement> achievementList = new List<AchievementManager.Achievement>();
            
            foreach (JsonObject entry in achievementEntry)
            {
                achievementList.Add(ReturnAchievement(entry));
            }

            // UpdateAchievements is used here, while GetAchievementsCallback uses
            // InitializeCallback.
            AchievementManager.UpdateAchievements(achievementList);
        }

        // Money is set to the absolute value sent.
        if (data.ContainsKey("money"))
        {
            GameManager.SetMoney(data.GetInt("money").Value);
        }

        // Coins are set to the absolute value sent.
        if (data.ContainsKey("coins"))
        {
            GameManager.SetCoins(data.GetInt("coins").Value);
        }

        // Points drive the experience update.
        if (data.ContainsKey("points"))
        {
            // SetExperience reads "level" and the bounds when present.
            SetExperience(data);

            // Unlocks are handled only inside the points branch, so "unlocks" without "points" is
            // ignored.
            if (data.ContainsKey("unlocks"))
            {
                // UnlockItems reads "unlocks" and the level-up rewards.
                UnlockItems(data);
            }
        }

        // All three flags are false here, while GetCurrentTaskCallback passes true first.
        if (data.ContainsKey("tasks"))
        {
            TaskManager.SetNewTasks(GetTasks(data.GetArray("tasks")), false, false, false);
        }

        // Only the first finished story quest id is used.
        if (data.ContainsKey("storyFinished"))
        {
            JsonArray finishedStoryQuests = data.GetArray("storyFinished");
            // It is parsed with int.Parse from its string form.
            StoryQuestManager.GetReward(int.Parse(finishedStoryQuests[0].ToString()));
        }

        // The new story task is optional.
        if (data.ContainsKey("newStorytask"))
        {
            JsonArray newStoryQuests = data.GetArray("newStorytask");
            // An empty array is skipped, and only the first entry's "id" is used.
            if (newStoryQuests.Count > 0)
            {
                // StoryQuestManager is told about the new quest by id.
                StoryQuestManager.NewStoryQuest(((JsonObject)newStoryQuests[0]).GetInt("id").Value);
            }
        }
    }

    /// <summary>
    /// Initializes informations to unlock items on level up.
    /// </summary>
    /// <param name="data">JSON containing informations.</param>
    static private void UnlockItems(JsonObject data)
    {
        // Unlocks map to type codes: items 0, buildings 1 and animals 2. "levelUpMoney" and
        // "levelUpCoins" are required, while "levelUpItems" is optional and becomes null when
        // missing.
        var unlocksEntry = data.GetObject("unlocks");
        // The unlock infos are collected across all three categories.
        List<LevelupManager.LevelupInfo> infoList = new List<LevelupManager.LevelupInfo>();

        // Item unlocks are optional.
        if (unlocksEntry.ContainsKey("items"))
        {
            // Each entry needs id and name.
            foreach (JsonObject entry in unlocksEntry.GetArray("items"))
            {
                LevelupManager.LevelupInfo info = new LevelupManager.LevelupInfo()
                {
                    ID =  entry.GetInt("id").Value,
                    Name = entry.GetString("name"),
                    Type = 0
                };
                // Item unlocks are added first.
                infoList.Add(info);
            }
        }

        // Building unlocks follow.
        if (unlocksEntry.ContainsKey("buildings"))
        {
            // Each entry needs id and name.
            foreach (JsonObject entry in unlocksEntry.GetArray("buildings"))
            {
                LevelupManager.LevelupInfo info = new LevelupManager.LevelupInfo()
                {
                    ID = entry.GetInt("id").Value,
                    Name = entry.GetString("name"),
                    Type = 1
                };
                // Building unlocks are added after items.
                infoList.Add(info);
            }
        }

        // Animal unlocks come last.
        if (unlocksEntry.ContainsKey("animals"))
        {
            // Each entry needs id and name.
            foreach (JsonObject entry in unlocksEntry.GetArray("animals"))
            {
                LevelupManager.LevelupInfo info = new LevelupManager.LevelupInfo()
                {
                    ID = entry.GetInt("id").Value,
                    Name = entry.GetString("name"),
                    Type = 2
                };
                // Animal unlocks are added last.
                infoList.Add(info);
            }
        }

        // The level-up items stay null unless "levelUpItems" is present.
        List<ProductionManager.Item> itemEntry = null;
        if (data.ContainsKey("levelUpItems"))
        {
            // Level-up items are read as itemID and amount pairs.
            itemEntry = ReturnItemList(data.GetArray("levelUpItems"));
        }
        
        // The unlocks, items, money and coins are passed in one call.
        LevelupManager.Initialize(infoList, itemEntry, data.GetInt("levelUpMoney").Value, data.GetInt("levelUpCoins").Value);
    }

    /// <summary>
    /// Creates task for return value.
    /// </summary>
    /// <param name="data">JSON containing task data.</param>
    /// <returns>Created task.</returns>
    static private TaskManager.Task GetNewTask(JsonObject data)
    {
        // Builds one task from a JSON entry. Every numeric key read below must be present.
        TaskManager.Task task = new TaskManager.Task();

        // The task id comes from "task_id".
        task.ID = data.GetInt("task_id").Value;

        // The "textType" string selects the task type. A value not listed leaves Type at its
        // default value.
        switch (data.GetString("textType"))
        {
            case "produce":
                task.Type = TaskManager.TaskType.Produce;
                break;
            case "harvest":
                task.Type = TaskManager.TaskType.Harvest;
                break;
            case "friends":
                task.Type = TaskManager.TaskType.Friends;
                break;
            case "buildDeco":
                task.Type = TaskManager.TaskType.Build;
                break;
            case "buildTree":
                task.Type = TaskManager.TaskType.BuildTree;
			    break;
            case "buildHouse":
                task.Type = TaskManager.TaskType.BuildBuilding;
                break;
            case "buildField":
                task.Type = TaskManager.TaskType.BuildField;
                break;
            case "buildBarn":
                task.Type = TaskManager.TaskType.BuildStable;
                break;
            case "buildDecoration":
                task.Type = TaskManager.TaskType.DecorationBuild;
                break;
            case "decorationWork":
                task.Type = TaskManager.TaskType.DecorationWork;
                break;
            case "extend":
                task.Type = TaskManager.TaskType.Extensions;
                break;
            case "upgradeStruc":
                task.Type = TaskManager.TaskType.Upgrades;
                break;
            case "removeObstacle":
                task.Type = TaskManager.TaskType.Obstacles;
                break;
            case "customer":
                task.Type = TaskManager.TaskType.Customer;
                break;
            case "changeName":
                task.Type = TaskManager.TaskType.ChangeName;
                break;
            case "renovate":
                task.Type = TaskManager.TaskType.Renovate;
                break;
        }

        // The target id, current amount and goal amount are read for every task.
        task.TargetID = data.GetInt("specific").Value;
        task.CurrentAmount = data.GetInt("current").Value;
        task.GoalAmount = data.GetInt("goal").Value;
        // The first positive reward wins, in the order points, money, coins, then item. For
        // example, points 0, money 50 and coins 5 give RewardID -2 with amount 50. If none is
        // positive, the reward fields keep their defaults.
        if (data.GetInt("points").Value > 0)
        {
            task.RewardID = -1;
            task.RewardAmount = data.GetInt("points").Value;
        }
        else if (data.GetInt("money").Value > 0)
        {
            // Money rewards use the id -2.
            task.RewardID = -2;
            task.RewardAmount = data.GetInt("money").Value;
        }
        else if (data.GetInt("coins").Value > 0)
        {
            // Coin rewards use the id -3.
            task.RewardID = -3;
            task.RewardAmount = data.GetInt("coins").Value;
        }
        else if (data.GetInt("amount").Value > 0)
        {
            // Item rewards use the real item id from "item".
            task.RewardID = data.GetInt("item").Value;
            task.RewardAmount = data.GetInt("amount").Value;
        }
        // The character, start time and tutorial flag are read for every task.
        task.CharacterID = data.GetInt("npc").Value;
        task.StartTime = data.GetInt("start").Value;
        // Only 1 marks a tutorial task.
        task.IsTutorial = (data.GetInt("isStdTask").Value == 1);

        // The finished task is returned to GetTasks.
        return task;
    }

    /// <summary>
    /// Creates tasks for return value.
    /// </summary>
    /// <param name="entries">JSON containing JSONs containing tasks.</param>
    /// <returns>Created tasks.</returns>
    static private List<TaskManager.Task> GetTasks(JsonArray entries)
    {
        // Converts each entry with GetNewTask and keeps the server order.
        List<TaskManager.Task> taskList = new List<TaskManager.Task>();

        // Each element is cast to JsonObject.
        foreach (JsonObject entry in entries)
        {
            taskList.Add(GetNewTask(entry));
        }
        
        // The list may be empty.
        return taskList;
    }

    /// <summary>
    /// Creates productions for return value.
    /// </summary>
    /// <param name="buildingID">Structure ID of productions.</param>
    /// <param name="entries">JSON containing JSONs containing productions.</param>
    /// <returns>Created productions.</returns>
    static private List<ProductionManager.Production> GetItemProductions(int buildingID, JsonArray entries)
    {
        // Reads productionID, itemID, time and started for each entry.
        List<ProductionManager.Production> productions = new List<ProductionManager.Production>();
        // Each element is cast to JsonObject.
        foreach (JsonObject entry in entries)
        {
            // The Duration is the server "time" plus one. For example, time 59 gives Duration 60.
            ProductionManager.Production production = new ProductionManager.Production
            {
                ID = entry.GetInt("productionID").Value,
                BuildingID = buildingID,
                ItemID = entry.GetInt("itemID").Value,
                Duration = entry.GetInt("time").Value + 1,
                Started = entry.GetInt("started").Value
            };

            // Each production joins the list in server order.
            productions.Add(production);
        }
        // The list may be empty.
        return productions;
    }

    /// <summary>
    /// Creates field productions for return value.
    /// </summary>
    /// <param name="buildingID">Structure ID of productions.</param>
    /// <param name="entries">JSON containing JSONs containing productions.</param>
    /// <returns>Created productions.</returns>
    static private List<ProductionManager.Production> GetFieldProductions(int buildingID, JsonArray entries)
    {
        // The field variant reads plantID, itemID, end and start.
        List<ProductionManager.Production> productions = new List<ProductionManager.Production>();  
        // Each element is cast to JsonObject.
        foreach (JsonObject entry in entries)
        {
            // The Duration is "end" plus one. For example, end 120 gives 121.
            ProductionManager.Production production = new ProductionManager.Production
            {
                ID = entry.GetInt("plantID").Value,
                BuildingID = buildingID,
                ItemID = entry.GetInt("itemID").Value,
                Duration = entry.GetInt("end").Value + 1,
                Started = entry.GetInt("start").Value
            };
            
            // Each production joins the list in server order.
            productions.Add(production);
        }
        // The list may be empty.
        return productions;

    }

    /// <summary>
    /// Creates animal productions for return value.
    /// </summary>
    /// <param name="buildingID">Structure ID of productions.</param>
    /// <param name="entries">JSON containing JSONs containing productions.</param>
    /// <returns>Created productions.</returns>
    static private List<ProductionManager.Production> GetAnimalProductions(int buildingID, JsonArray entries)
    {
        // Uses the same keys and the same plus-one duration as the item parser.
        List<ProductionManager.Production> productions = new List<ProductionManager.Production>();
  
        // Each element is cast to JsonObject.
        foreach (JsonObject entry in entries)
        {
            // For example, time 29 gives Duration 30.
            ProductionManager.Production production = new ProductionManager.Production
            {
                ID = entry.GetInt("productionID").Value,
                BuildingID = buildingID,
                ItemID = entry.GetInt("itemID").Value,
                Duration = entry.GetInt("time").Value + 1,
                Started = entry.GetInt("started").Value
            };
            
            // Each production joins the list in server order.
            productions.Add(production);
        }
        // The list may be empty.
        return productions;
    }

    /// <summary>
    /// Sets level and experience information.
    /// </summary>
    /// <param name="data">JSON containing level, experience point and buildingID.</param>
    static private void SetExperience(JsonObject data)
    {
        // A reply with "level" uses the overload that also takes the level and both level bounds.
        // Otherwise only the points are passed.
        if (data.ContainsKey("level"))
        {
            // "uniqueID" is passed as a nullable int, so it may be missing.
            GameManager.SetExperience(data.GetInt("points").Value, data.GetInt("level").Value, data.GetInt("currentLevel").Value, data.GetInt("nextLevel").Value, data.GetInt("uniqueID"));
        }
        else
        {
            // The short overload passes only points and the optional building id.
            GameManager.SetExperience(data.GetInt("points").Value, data.GetInt("uniqueID"));
        }
    }

    /// <summary>
    /// Sets customers from return value.
    /// </summary>
    /// <param name="entries">JSON containing JSONs containing quests.</param>
    static private void SetQuests(JsonArray entries)
    {
        // Each quest entry becomes one customer, and the full list replaces the customers in
        // TradingManager.
        List<TradingManager.Customer> customers = new List<TradingManager.Customer>();
        // Each entry needs questID, money, start, avatar and task.
        foreach (JsonObject entry in entries)
        {
            // The "start" value becomes Duration.
            TradingManager.Customer customer = new TradingManager.Customer
            {
                ID = entry.GetInt("questID").Value,
                Money = entry.GetInt("money").Value,
                Duration = entry.GetInt("start").Value,
                Avatar = entry.GetInt("avatar").Value
            };

            // The skip cost is set only when present.
            if (entry.ContainsKey("skip"))
            {
                customer.SkipCost = entry.GetInt("skip").Value;
            }

            // The wanted items come from the "task" array.
            customer.Items = ReturnItemList(entry.GetArray("task"));
            // Each customer joins the list in server order.
            customers.Add(customer);
        }
        // TradingManager receives the full customer list.
        TradingManager.SetQuestsCallback(customers);
    }

    /// <summary>
    /// Handles the missing items for a production and set the produce window.
    /// </summary>
    /// <param name="data">JSON containing missing items, optional recipe id and needed diamonds.</param>
    static private void SetProductionWithPremium(JsonObject data)
    {
        // "missing" is required as an item array.
        List<ProductionManager.Item> missingItems = ReturnItemList(data.GetArray("missing"));

        // The long-named local holds "recipeID" when present, otherwise the first missing item's
        // ID. An empty missing list then makes the index throw ArgumentOutOfRangeException.
        int dirtyWorkaroundIfOneItemIsMissingSendPremiumFunctionTheItemInsteadOfList = data.ContainsKey("recipeID") ? data.GetInt("recipeID").Value : missingItems[0].ID;
        // Money is passed as 0, with the Items premium type.
        ProductionManager.GetProduceWithPremiumCostCallback(
            missingItems,
            0,
            dirtyWorkaroundIfOneItemIsMissingSendPremiumFunctionTheItemInsteadOfList,
            data.GetInt("coinsCost").Value,
            GUIProduceWithPremium.PremiumProductionType.Items);
    }

    /// <summary>
    /// Adds items to storage and shelter.
    /// </summary>
    /// <param name="entries">JSON containing JSONs containing itemID, added amount and current amount.</param>
    /// <param name="buildingID">Building id, if the items are from a harvest.</param>
    static private void AddItems(JsonArray entries, int? buildingID = null)
    {
        // Each entry needs itemID and amount. A given building id selects the per-building
        // AddItemAmount overload.
        foreach (JsonObject entry in entries)
        {
            // A null building id selects the other overload below.
            if (buildingID != null)
            {
                int itemID = entry.GetInt("itemID").Value;
                int amount = entry.GetInt("amount").Value;
                // The nullable building id is cast to int for the per-building overload.
                ProductionManager.AddItemAmount(itemID, amount, (int)buildingID);
            }
            else
            {
                int itemID = entry.GetInt("itemID").Value;
                int amount = entry.GetInt("amount").Value;
                // A null cast to Building picks the overload that takes a Building.
                ProductionManager.AddItemAmount(itemID, amount, (Building) null);
            }
        }
    }

    /// <summary>
    /// Creates items for return value.
    /// </summary>
    /// <param name="entries">JSON containing JSONs containing items.</param>
    /// <returns>Created item.</returns>
    static private List<ProductionManager.Item> ReturnItemList(JsonArray entries)
    {
        // Converts each entry with ReturnItem and keeps the order.
        List<ProductionManager.Item> itemList = new List<ProductionManager.Item>();
        // Each element is cast to JsonObject.
        foreach (JsonObject entry in entries)
        {
            itemList.Add(ReturnItem(entry));
        }

        // The list may be empty.
        return itemList;
    }

    /// <summary>
    /// Creates item for return value.
    /// </summary>
    /// <param name="data">JSON containing itemID and amount.</param>
    /// <returns>Created item.</returns>
    static private ProductionManager.Item ReturnItem(JsonObject data)
    {
        // Only the id and amount are set. Every other Item field keeps its default.
        return new ProductionManager.Item()
        {
            ID = data.GetInt("itemID").Value,
            Amount = data.GetInt("amount").Value
        };
    }

    /// <summary>
    /// Creates building data for return value.
    /// </summary>
    /// <param name="data">JSON containing building data.</param>
    /// <returns>Building data instance.</returns>
    static private BuildingManager.BuildingData ReturnBuildingData(JsonObject data)
    {
        // Every key is required except "name", which is read as a string.
        return new BuildingManager.BuildingData
        {
            ID = data.GetInt("uniqueID").Value,
            Coords = new Vector2(data.GetInt("x").Value, data.GetInt("y").Value),
            Size = new Vector2(data.GetInt("sizeX").Value, data.GetInt("sizeY").Value),
            Rotation = data.GetInt("rotation").Value,
            Name = data.GetString("name"),
            Level = data.GetInt("level").Value,
            Type = data.GetInt("type_id").Value,
        };
    }

    /// <summary>
    /// Creates achievement for return value.
    /// </summary>
    /// <param name="data">JSON containing achievement data.</param>
    /// <returns>Achievement instance.</returns>
    static private AchievementManager.Achievement ReturnAchievement(JsonObject data)
    {
        // "amount" is optional. When it is missing, CurrentAmount equals GoalAmount. For example,
        // threshold 10 with no amount gives 10 of 10.
        AchievementManager.Achievement achievement = new AchievementManager.Achievement();

        // The name and type are read as strings.
        achievement.Name = data.GetString("name");
        // The level is required.
        achievement.Level = data.GetInt("level").Value;
        achievement.Type = data.GetString("type");
        // The goal comes from "threshold".
        achievement.GoalAmount = data.GetInt("threshold").Value;

        // The fallback to GoalAmount makes a missing amount read as complete.
        achievement.CurrentAmount = data.ContainsKey("amount") ? data.GetInt("amount").Value : achievement.GoalAmount; 
        // The money, coin and point rewards are required.
        achievement.MoneyReward = data.GetInt("money").Value;
        achievement.DiamondReward = data.GetInt("coins").Value;
        achievement.EXPReward = data.GetInt("points").Value;

        // The finished achievement is returned.
        return achievement;
    }

    /// <summary>
    /// Creates truck for return value.
    /// </summary>
    /// <param name="data">JSON containing truck data.</param>
    /// <returns>Truck instance.</returns>
    static private TradingManager.Truck ReturnTruck(JsonObject data)
    {
        // "return" becomes TransitDuration, and "rental" becomes LeasingDuration.
        return new TradingManager.Truck()
        {
            ID = data.GetInt("truckID").Value,
            Money = data.GetInt("money").Value,
            TransitDuration = data.GetInt("return").Value,
            LeasingDuration = data.GetInt("rental").Value
        };
    }
    
    /// <summary>
    /// Creates a story quest element for return value.
    /// </summary>
    /// <param name="data">JSON containing story quest element data.</param>
    /// <param name="elementName">The key prefix of the story quest element. 1) 'Structure 1' 2) 'Structure 2' 3) 'Animal' 4) 'Item 1' 5) 'Item 2' 6) 'Item 3'.</param>
    /// <param name="type">The type of story quest element.</param>
    /// <returns></returns>
    static private StoryQuestManager.StoryQuestElement ReturnStoryQuestElement(JsonObject data, string elementName, StoryQuestManager.StoryQuestElementType type)
    {
        // The keys are built from the prefix. For example, "item_2_" reads item_2_id, item_2_need
        // and item_2_have.
        return new StoryQuestManager.StoryQuestElement()
        {
            ID = data.GetInt(elementName + "id").Value,
            Type = type,
            AmountNeeded = data.GetInt(elementName + "need").Value,
            AmountHave = data.GetInt(elementName + "have").Value
        };
    }

    /// <summary>
    /// Creates a dog or a cat for return value.
    /// </summary>
    /// <param name="data">JSON containing dog or cat data.</param>
    /// <param name="type">The type of the wildlife quest.</param>
    /// <returns></returns>
    static private WildlifeQuestManager.Pet ReturnPet(JsonObject data, WildlifeQuestManager.WildlifeQuestType type)
    {
        // Every key is required. The pet kind comes from the caller, while "type" becomes
        // LookType.
        return new WildlifeQuestManager.Pet()
        {
            ID = data.GetInt("id").Value,
            Name = data.GetString("name"),
            PetType = type,
            LookType = data.GetInt("type").Value,
            LastPayoutTime = data.GetInt("last_payout").Value,
            SleepTime = data.GetInt("sleep").Value
        };
    }
    
    /// <summary>
    /// Creates marktetplace slots for return value.
    /// </summary>
    /// <param name="slotEntries">JSON containing JSONs containing marketplace slot data.</param>
    /// <returns>MarketplaceSlot instances.</returns>
    static private List<MarketplaceManager.MarketplaceSlot> ReturnMarketplaceSlots(JsonArray slotEntries)
    {
        // The slot id and size must be present, because the explicit int casts throw otherwise.
        // The upgrade and inventory parts are optional.
        List<MarketplaceManager.MarketplaceSlot> slots = new List<MarketplaceManager.MarketplaceSlot>();
        // Each element is cast to JsonObject.
        foreach (JsonObject slotData in slotEntries)
        {
            // A new slot is filled field by field.
            MarketplaceManager.MarketplaceSlot slot = new MarketplaceManager.MarketplaceSlot();
            // The explicit cast throws if "slot_id" has no value.
            slot.ID = (int) slotData.GetInt("slot_id");
            slot.Capacity = (int) slotData.GetInt("size");
            // Without "upgrade", the upgrade fields keep their defaults.
            if (slotData.ContainsKey("upgrade"))
            {
                // The upgrade object needs newSize, money and coins. Its items are optional.
                var upgradeData = slotData.GetObject("upgrade");
                slot.UpgradeNewCapacity = (int) upgradeData.GetInt("newSize");
                slot.UpgradeCostMoney = (int) upgradeData.GetInt("money");
                slot.UpgradeCostCoins = (int) upgradeData.GetInt("coins");
                if(upgradeData.ContainsKey("items"))
                    slot.UpgradeCostItems = ReturnItemList(upgradeData.GetArray("items"));
            }
            // Without "inventory", the slot's Item stays unset.
            if (slotData.ContainsKey("inventory"))
            {
                // The slot item needs itemID, amount and price.
                MarketplaceManager.MarketplaceItem slotItem = new MarketplaceManager.MarketplaceItem();
                var itemData = slotData.GetObject("inventory");
                slotItem.ID = (int) itemData.GetInt("itemID");
				slotItem.Amount = (int) itemData.GetInt("amount");
				slotItem.Price = (int)itemData.GetInt("price");

                // The item is attached to the slot.
                slot.Item = slotItem;
            }
            // Each slot joins the list in server order.
            slots.Add(slot);
        }
        // The list may be empty.
        return slots;
    }
    
    #endregion
}
