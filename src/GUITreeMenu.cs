/*
 * Ring menu for the selected tree. It finds the tree decoration whose BuildingID equals the
 * selected building's ID and reads that building's data for the title. It then shows the remaining
 * crop cycles and passes the decoration to the production ring before opening.
 */
using UnityEngine;

public class GUITreeMenu : GUIBase
{
    [SerializeField]
    private GUIRingMenuProduction productionGUI;

    [SerializeField]
    private UILabel labelHead;

    [SerializeField]
    private UILabel labelDescription;

    public override void Open()
    {
        // Needs GameManager.SelectedBuilding to be set, and casts the matching decoration to
        // TreeDecoration.
        DecorationManager.TreeDecoration treeDeco = (DecorationManager.TreeDecoration)DecorationManager.Decorations.Find((obj) => { return obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value; });
        BuildingManager.BuildingData buildingData = BuildingManager.Buildings.Find((obj) => { return obj.Data.ID.Value == treeDeco.BuildingID; }).Data;
        //head
        labelHead.text = TranslationManager.GetTranslation(buildingData.Name);

        //description
        labelDescription.text = TranslationManager.GetTranslation("ringmenu_cropRemaining") + ": " + treeDeco.CyclesRemaining;

        //initialize productions
        productionGUI.Initialize(treeDeco);

        // Opens only after all content has been filled.
        base.Open();
    }

    public void OnClickClose()
    {
        GameManager.CloseOpenWindow();
    }
}
