/*
 * HUD button for the story quest window. It starts hidden, and UpdateButton shows it only while
 * quests exist and turns on a particle when a new quest ID is set. UpdateState enlarges it and
 * shows a second particle while it is active, and a click hands off to
 * StoryQuestManager.Initialize.
 */
using UnityEngine;

public class GUIStoryQuestButton : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particleNewQuest;

    [SerializeField]
    private ParticleSystem particleWindowOpen;

    private void Awake()
    {
        // Stays hidden until UpdateButton decides whether any quests exist.
        gameObject.SetActive(false);
    }

    public void OnClickOpen()
    {
        StoryQuestManager.Initialize();
    }

    public void UpdateButton()
    {
        gameObject.SetActive(StoryQuestManager.ActualStoryQuests != null && StoryQuestManager.ActualStoryQuests.Count > 0);
        particleNewQuest.gameObject.SetActive(StoryQuestManager.NewStoryQuestID.HasValue);
    }

    public void UpdateState(bool enabled)
    {
        if (enabled)
        {
            transform.localScale = Vector3.one * 1.25f;
            particleWindowOpen.gameObject.SetActive(true);
        }
        else
        {
            transform.localScale = Vector3.one;
            particleWindowOpen.gameObject.SetActive(false);
        }
    }
}
