/*
 * Window that holds one building. Confirming closes this window and the open window, then runs
 * that building's action if a building was given.
 */
using UnityEngine;

public class GUIJumpToNextBuilding : GUIBase
{
    private Building buildingToJumpTo;

    public void Initialize(Building building)
    {
        buildingToJumpTo = building;

        Open();
    }

    public void JumpToNextBuilding()
    {
        Close();
        GameManager.CloseOpenWindow();

        if (buildingToJumpTo != null)
        {
            buildingToJumpTo.Action(false);
        }
    }
}
