using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Top bar showing coins, diamonds, experience and the column of special offer and event buttons.
/// </summary>
public class GUIPlayerData : GUIBase {
	public enum DisplayMode {
		Regular,
		Nothing,
		Currency
	}

	#region Inspector

	[SerializeField]
	private UIDigitIncrement uiPlayerCoins;
	[SerializeField]
	private UIDigitIncrement uiPlayerDiamonds;
	[SerializeField]
	private UIDigitIncrement uiPlayerExperience;
	[SerializeField]
	private UILabel playerLevelText;
	[SerializeField]
	private UISimpleBar playerExpBar;
	[SerializeField]
	private UIGrid gridSpecialOffers;

	[SerializeField]
	private UIButton buttonFriendReward;
	[SerializeField]
	private GameObject displayFriendReward;
	[SerializeField]
	private UITweener tweenFriendReward;
	[SerializeField]
	private UIButton buttonFirstPayment;

	[SerializeField]
	private GUISpecialOfferButton specialOfferButtonPrefab;

	#endregion

	// List of all the special offer buttons
	private List<GUISpecialOfferButton> instantiatedSpecialOfferButtons = new List<GUISpecialOfferButton>();

	// Determines the actual display mode
	private DisplayMode actualDisplayMode = DisplayMode.Nothing;

	// Determines if coroutine for updating the special offer display is active or not
	private bool isUpdatingSpecialOffersDisplay;

	/// <summary>
	/// Opens the bar and sets which counters are visible; the special offer coroutine only runs in
	/// Regular mode.
	/// </summary>
	public void SetDisplayMode(DisplayMode mode) {

		Open();

		// Enable FriendReward by default
		this.buttonFriendReward.gameObject.SetActive(true);

		this.actualDisplayMode = mode;
		switch (mode) {
			case DisplayMode.Currency:
				// Enable specific display
				this.uiPlayerCoins.gameObject.SetActive(true);
				this.uiPlayerDiamonds.gameObject.SetActive(true);
				this.uiPlayerExperience.gameObject.SetActive(false);
				// Regular mode leaves the first payment button as it was; the offer coroutine sets
				// it later.
				this.buttonFirstPayment.gameObject.SetActive(false);
			break;

			case DisplayMode.Regular:
				// Enable specific display
				this.uiPlayerCoins.gameObject.SetActive(true);
				this.uiPlayerDiamonds.gameObject.SetActive(true);
				this.uiPlayerExperience.gameObject.SetActive(true);
			break;

			case DisplayMode.Nothing:
				// Disable specific display
				this.uiPlayerCoins.gameObject.SetActive(false);
				this.uiPlayerDiamonds.gameObject.SetActive(false);
				this.uiPlayerExperience.gameObject.SetActive(false);
				this.buttonFirstPayment.gameObject.SetActive(false);
			break;
		}

		// Update grid
		this.gridSpecialOffers.repositionNow = true;
	}

	public void UpdateDisplay(bool levelChanged = false) {
		// Update player display
		if (levelChanged) {
			this.playerLevelText.text = GameManager.Player.Level.ToString();
			// The bar range covers only the current level, e.g. 1200 for next level 5200 minus
			// current level 4000.
			this.playerExpBar.MaxValue = GameManager.Player.ExperienceNextLevel - GameManager.Player.ExperienceCurrentLevel;
		}

		// Change values for currency
		this.uiPlayerCoins.ChangeValue(GameManager.Player.Money, 1.5f);
		// Player.Money feeds the coin counter and Player.Coins feeds the diamond counter.
		this.uiPlayerDiamonds.ChangeValue(GameManager.Player.Coins, 1.5f);

		if (!levelChanged)
			// Change value for experience
			this.uiPlayerExperience.ChangeValue(GameManager.Player.Experience - GameManager.Player.ExperienceCurrentLevel, 0.5f);
		else
			// Do not change player bar in an tween-way if the level has just changed
			this.uiPlayerExperience.ChangeValueImmediately(GameManager.Player.Experience - GameManager.Player.ExperienceCurrentLevel);
	}

	/// <summary>
	/// Friend reward state updates on every call; offers refresh at most once per 5 second window.
	/// </summary>
	public void UpdateSpecialOffersDisplay() {
		SetFriendRewardButton();

		// If display mode is set to regular, update special offers
		if (this.actualDisplayMode == DisplayMode.Regular && !this.isUpdatingSpecialOffersDisplay)
			StartCoroutine(UpdateSpecialOffersDisplayCoroutine());
	}

	private IEnumerator UpdateSpecialOffersDisplayCoroutine() {
		// The flag blocks new coroutines during the wait, so repeated calls within 5 seconds
		// collapse into one refresh.
		this.isUpdatingSpecialOffersDisplay = true;

		// Take a little delay between each update
		yield return new WaitForSeconds(5);
		// Cleared before the active check so a hidden bar can still be refreshed on a later call.
		this.isUpdatingSpecialOffersDisplay = false;

		// Update if display object is active
		if (this.gameObject.activeSelf) {
			// Update FirstPayment button display
			this.buttonFirstPayment.gameObject.SetActive(!GameManager.Player.HasFirstPayment);

			// Clean up outdated instantiated offer buttons
			for (int i = this.instantiatedSpecialOfferButtons.Count - 1; i >= 0; i--) {
				GUISpecialOfferButton offerButton = this.instantiatedSpecialOfferButtons[i];
				// A button stays while its offer or its event is still listed; a null Events list
				// counts as no events.
				if (!SpecialOfferManager.ActualOffers.Exists(obj => obj == offerButton.Data) && (EventManager.Events == null || !EventManager.Events.Exists(obj => obj == offerButton.EventData))) {
					this.instantiatedSpecialOfferButtons.RemoveAt(i);
					Destroy(offerButton.gameObject);
				}
			}

			// Update displayed offers
			foreach (SpecialOfferManager.Offer offer in SpecialOfferManager.ActualOffers) {
				// Check if offer is active
				if (!offer.TimeRemaining.HasValue || offer.TimeRemaining.Value > 0) {
					// Offer already displayed? Nope. Instantiate it!
					if (!this.instantiatedSpecialOfferButtons.Exists(obj => obj.Data == offer)) {
						// New buttons are parented under the grid and rescaled to one so they
						// match the grid's scale.
						GUISpecialOfferButton instantiatedOfferButton = (Instantiate(this.specialOfferButtonPrefab.gameObject) as GameObject).GetComponent<GUISpecialOfferButton>();
						instantiatedOfferButton.transform.parent = this.gridSpecialOffers.transform;
						instantiatedOfferButton.transform.localScale = Vector3.one;
						instantiatedOfferButton.Initialize(offer);

						// Add it to display array
						this.instantiatedSpecialOfferButtons.Add(instantiatedOfferButton);
					}
				} else {
					// Offer not active - Remove it if exists
					GUISpecialOfferButton offerButton = this.instantiatedSpecialOfferButtons.Find(obj => obj.Data == offer);
					if (offerButton != null) {
						this.instantiatedSpecialOfferButtons.Remove(offerButton);
						Destroy(offerButton.gameObject);
					}
				}
			}

			// Update displayed eventoffers
			if (EventManager.Events != null) {
				foreach (EventManager.Event eventData in EventManager.Events) {
					// Check if offer not already displayed
					if (!this.instantiatedSpecialOfferButtons.Exists(obj => obj.EventData == eventData)) {
						// Get appropriate prefab from resources
						GameObject prefab = Resources.Load("Interface/EventButton_" + eventData.Name) as GameObject;

						// Instantiate it!
						if (prefab != null) {
							GUISpecialOfferButton instantiatedOfferButton = (Instantiate(prefab) as GameObject).GetComponent<GUISpecialOfferButton>();
							instantiatedOfferButton.transform.parent = this.gridSpecialOffers.transform;
							instantiatedOfferButton.transform.localScale = Vector3.one;
							instantiatedOfferButton.Initialize(eventData);

							// Add it to display array
							this.instantiatedSpecialOfferButtons.Add(instantiatedOfferButton);
						}
					}
				}
			}

			// Update grid position
			this.gridSpecialOffers.repositionNow = true;
		}
	}

	private void OnDisable() {
		// Deactivating the bar stops a waiting refresh coroutine, so a later call may start one again.
		this.isUpdatingSpecialOffersDisplay = false;
	}

	/// <summary>
	/// The button shows once there are enough hearts and only animates when hearts are full.
	/// </summary>
	private void SetFriendRewardButton() {
		this.displayFriendReward.SetActive(FriendRewardManager.HasEnoughHearts);
		this.tweenFriendReward.enabled = FriendRewardManager.HasFullHearts;
	}

	#region UICallbacks

	public void OnClickCoinConvert() {
		CoinConvertManager.InitializeRequest();
	}

	public void OnClickPayment() {
		PaymentManager.Initialize();
	}

	public void OnClickFriendReward() {
		FriendRewardManager.Initialize();
	}

	public void OnClickFirstPayment() {
		GameManager.GetGUIElement(typeof(GUIFirstPayment)).Open();
	}

	#endregion

}
