/*
 * Lets the player choose how many event items from the silo to spend. Initialize opens the panel
 * for an event and sets the upper bound from the stored item count. The text field and the plus
 * and minus buttons all change one amount, and UpdateDisplay clamps that amount and enables the
 * buttons. Spending sends the amount for the stored event and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIEventHalloweenSpend : GUIBase
{
	[SerializeField]
	private UILabel labelSpendAmount;

	[SerializeField]
	private UIButton buttonDecrease;

	[SerializeField]
	private UIButton buttonIncrease;

	[SerializeField]
	private UIInput inputSiloAmount;

	[SerializeField]
	private UIButton buttonSpend;

	[SerializeField]
	private UISprite spriteIconLeft;

	[SerializeField]
	private UISprite spriteIconRight;

	[SerializeField]
	private UILabel labelHeader;

	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UILabel labelInSilo;

	[SerializeField]
	private UILabel labelSpent;

	private int amount;

	private int maxAmount;

	private EventManager.CollectEvent collectEvent;

	private void Awake()
	{
		List<EventDelegate> list = new List<EventDelegate>();
		list.Add(new EventDelegate(this, "OnChangeInput"));
		// Assigning a new list replaces any existing handlers. OnChangeInput is bound by name, so
		// that method must keep its name.
		this.inputSiloAmount.onChange = list;
	}

	public void Initialize(EventManager.CollectEvent collectEvent)
	{
		ProductionManager.Item item = ProductionManager.Items.Find((ProductionManager.Item obj) => obj.ID == collectEvent.ItemID);
		if (item != null)
		{
			// Calling Initialize again while the panel is already open does not call Open a second
			// time.
			if (!base.gameObject.activeSelf)
			{
				this.Open();
			}
			this.collectEvent = collectEvent;
			this.spriteIconLeft.spriteName = "Icon_" + collectEvent.ItemID;
			this.spriteIconRight.spriteName = "Icon_" + collectEvent.ItemID;
			this.labelHeader.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_spend_head");
			this.labelDescription.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_spend_desc");
			this.labelInSilo.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_spend_silo");
			this.labelSpent.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_spend_spent");
			this.labelSpendAmount.text = collectEvent.AmountCollected.ToString();
			this.maxAmount = item.Amount;
			// One unit is held back when this is the last agriculture item, so 5 in the silo
			// allows at most 4.
			if (ProductionManager.IsLastAgricultureItem(item))
			{
				this.maxAmount--;
			}
			// The amount starts at 1 when anything can be spent, otherwise at 0.
			this.amount = ((this.maxAmount <= 0) ? 0 : 1);
			this.UpdateDisplay();
		}
	}

	public void OnChangeInput()
	{
		int num;
		// Text that is not a whole number counts as 0.
		this.amount = ((!int.TryParse(this.inputSiloAmount.value, out num)) ? 0 : num);
		this.UpdateDisplay();
	}

	public void IncreaseValue()
	{
		this.amount++;
		this.UpdateDisplay();
	}

	public void DecreaseValue()
	{
		this.amount--;
		this.UpdateDisplay();
	}

	private void UpdateDisplay()
	{
		if (this.amount < 0)
		{
			this.amount = 0;
		}
		if (this.amount > this.maxAmount)
		{
			this.amount = this.maxAmount;
		}
		this.inputSiloAmount.value = this.amount.ToString();
		this.buttonSpend.isEnabled = (this.amount > 0);
		// Minus is disabled at 1, so the buttons never reach 0. Only typing can, and a 0 disables
		// the spend button.
		this.buttonDecrease.isEnabled = (this.amount > 1);
		this.buttonIncrease.isEnabled = (this.amount < this.maxAmount);
	}

	public void OnClickSpend()
	{
		EventManager.SpendCollectEventItemsRequest(this.collectEvent, this.amount);
		this.Close();
	}
}
