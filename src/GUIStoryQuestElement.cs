/*
 * One slot in the story quest list. Initialize stores the quest ID and shows "number ID", a line
 * break and the title, plus a check mark when the quest is finished. A click finds the
 * GUIStoryQuest window and calls ShowInfo with that ID.
 */
using UnityEngine;

public class GUIStoryQuestElement : MonoBehaviour
{
    public UIImageButton Button;

    [SerializeField]
    private UILabel labelHead;

    [SerializeField]
    private UISprite spriteCheck;

    /// <summary>
    /// GUIStoryQuest compares this ID against its selection to disable this slot's button.
    /// </summary>
    public int ID { get; private set; }

    public void Initialize(int storyQuestID, bool finished)
    {
        ID = storyQuestID;
        labelHead.text = TranslationManager.GetTranslation("storyQuest_questNumber") + " " + storyQuestID + "\n" + TranslationManager.GetTranslation("storyQuest_questHead_" + storyQuestID);
        spriteCheck.gameObject.SetActive(finished);
    }

    public void OnClickOpen()
    {
        ((GUIStoryQuest)GameManager.GetGUIElement(typeof(GUIStoryQuest))).ShowInfo(ID);
    }
}
