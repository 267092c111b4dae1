/*
 * Popup for a full queue whose texts and action depend on the state passed to Initialize. The enum
 * member's name is built into translation keys, so renaming a member changes which keys are looked
 * up. The action button opens the shop on the matching tab, or the upgrade menu, then closes the
 * popup.
 */
using UnityEngine;

public class GUIFullQueue : GUIBase
{
	public enum GUIFullQueueState
	{
		FieldNew,
		BuildingUpgrade,
		BuildingNew,
		Animal
	}
	
	[SerializeField] private UILabel spriteHeader;
	[SerializeField] private UILabel spriteText;
	[SerializeField] private UILabel spriteActionButton;
	
	private GUIFullQueueState state;
	
	public void Initialize(GUIFullQueueState state)
	{
		Open();
		this.state = state;
		
		// For example, Animal looks up popup_queue_Animal, popup_queue_Animal_desc and
		// popup_queue_Animal_btn.
		spriteHeader.text = TranslationManager.GetTranslation("popup_queue_" + state);
		spriteText.text = TranslationManager.GetTranslation("popup_queue_" + state + "_desc");
		spriteActionButton.text = TranslationManager.GetTranslation("popup_queue_" + state + "_btn");
	}
	
	public void OnClickButtonAction()
	{
		switch(state)
		{
		case GUIFullQueueState.Animal:
			ShopManager.Initialize();
			// The shop is initialized first and its tab is set afterwards.
			ShopManager.ActualShopTab = ShopManager.ShopTab.Animals;
			break;
		case GUIFullQueueState.BuildingNew:
			ShopManager.Initialize();
			ShopManager.ActualShopTab = ShopManager.ShopTab.Buildings;
			break;
		case GUIFullQueueState.FieldNew:
			ShopManager.Initialize();
			ShopManager.ActualShopTab = ShopManager.ShopTab.Fields;
			break;
		case GUIFullQueueState.BuildingUpgrade:
			UpgradeManager.InitializeMenu();
			break;
		}
		
		Close();
	}
}
