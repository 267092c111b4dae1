/// <summary>
/// Confirming opens the shop on its animals tab and closes this panel.
/// </summary>
public class GUIEmptyStable : GUIBase
{
	public void OnClickYes()
	{
		ShopManager.Initialize(ShopManager.ShopTab.Animals);
		this.Close();
	}
}
