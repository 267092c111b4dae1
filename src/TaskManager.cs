/*
 * Mirrors the player's server task list in the farm: task characters walk in when a task's start
 * time has passed, and walk away when the task leaves the list. SetNewTasks is the single entry
 * point for server lists and every finish, cancel and skip callback goes through it with flags for
 * the sound and menu behaviour. GUI task elements are paired with tasks by list index, and Update
 * counts down StartTime, spawning characters for tasks that become active. Skip-cooldown is a
 * two-step flow that stores the chosen task before asking the server for the cost.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskManager : MonoBehaviour 
{
    #region PROPERTIES

    static TaskManager instance { get; set; }
    public static List<Task> Tasks { get; private set; }
    public static List<BuildingCharacter> Characters { get; private set; }
    public static Task ActualChosenTask { get; private set; }

    [SerializeField]
	AudioClip taskFinishedSound;
    [SerializeField]
    AudioClip taskCanceledSound;
    [SerializeField]
    AudioClip skipCooldownSound;
    [SerializeField]
    List<GUITaskElement> interfaceTaskElements = new List<GUITaskElement>();

    #endregion

    #region PUBLIC METHODS

    public static void SetNewTasks(List<Task> tasks, bool alreadyInFarm, bool canceledTask, bool skippedTask)
    {
        // Task lists are ignored entirely while a friend's farm is being visited.
        if (GameManager.ActualVisitedFriendID == null)
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                Task task = tasks[i];
                instance.interfaceTaskElements[i].Initialize(task);
                // Removing each incoming ID from the old list leaves Tasks holding only tasks
                // missing from the new list, which are then sent away below.
                Tasks.RemoveAll(obj => obj.ID == task.ID);
                // A character is spawned only for tasks whose start time has passed and that have
                // no character yet; characters carry their task's ID, which makes this check work.
                if (task.StartTime <= 0 && !Characters.Exists(obj => obj.ID == task.ID))
                {
                    InstantiateTaskCharacter(task, alreadyInFarm);
                    // After a skip, each task spawned by this list also opens the task menu and
                    // plays the skip sound.
                    if (skippedTask)
                    {
                        InitializeMenuRequest(task);
                        AudioManager.PlaySound(instance.skipCooldownSound, 1);
                    }
                }
            }
            // Interface elements left over from a longer task list are hidden.
            for (int i = tasks.Count; i < instance.interfaceTaskElements.Count; i++)
                instance.interfaceTaskElements[i].gameObject.SetActive(false);
            // A copy is iterated because RemoveTaskCharacter removes entries from Tasks while the
            // loop runs.
            new List<Task>(Tasks).ForEach(obj => RemoveTaskCharacter(obj.ID, canceledTask));
            // The new list replaces the old one, so element i and Tasks[i] refer to the same task,
            // which Update relies on.
            Tasks = tasks;
            // Every character, including ones already walking away, is sent a change to the Task
            // action state.
            Characters.ForEach(obj => obj.ChangeState(Building.BuildingActionState.Task));
        }
    }

    public static void InitializeMenuRequest(int taskID)
    {
        Task task = Tasks.Find(obj => obj.ID == taskID);
        InitializeMenuRequest(task);
    }

    public static void InitializeMenuRequest(Task task)
    {
        if (GameManager.ActualGameState != GameManager.GameState.Task)
            GameManager.OpenTaskMenu();
        ActualChosenTask = task;
        ((GUITaskMenu)GameManager.GetGUIElement(typeof(GUITaskMenu))).Initialize(task);
        UpdateInterfaceTaskElements();
    }

    public static void InitializeSkipCooldownMenuRequest(Task task)
    {
        // The chosen task is stored here because the cost callback gets only the cost and reads
        // the task from ActualChosenTask.
        ActualChosenTask = task;
        NetworkRequests.GetTaskTimerCost(task.ID);
    }

    public static void InitializeSkipCooldownMenuCallback(int cost)
    {
        // The skip menu is opened before it is initialized with the stored task and server cost.
        GameManager.OpenSkipTaskCooldownMenu();
        ((GUISkipTaskCooldown)GameManager.GetGUIElement(typeof(GUISkipTaskCooldown))).Initialize(ActualChosenTask, cost);
        UpdateInterfaceTaskElements();
    }

    public static void FinishTaskRequest(Task task)
    {
        NetworkRequests.FinishTask(task.ID);
    }

    public static void FinishTaskCallback(List<Task> tasks)
    {
        SetNewTasks(tasks, false, false, false);
    }

    public static void CancelTaskRequest(Task task)
    {
        NetworkRequests.CancelTaskRequest(task.ID);
    }

    public static void CancelTaskCallback(List<Task> tasks)
    {
        SetNewTasks(tasks, false, true, false);
    }

    public static void SkipTaskCooldownRequest(Task task)
    {
        NetworkRequests.SkipTaskTimer(task.ID);
    }

    public static void SkipTaskCooldownCallback(List<Task> tasks)
    {
        SetNewTasks(tasks, false, false, true);
    }

    public static void CloseTaskWindow()
    {
        instance.interfaceTaskElements.ForEach(obj => obj.ChangeState(false));
    }

    public static void UpdateInterfaceTaskElements()
    {
        foreach (GUITaskElement element in instance.interfaceTaskElements)
        {
            // Only the element whose task ID equals the chosen task's is highlighted; with no
            // chosen task, all are turned off.
            element.ChangeState(ActualChosenTask != null && element.Data != null && element.Data.ID == ActualChosenTask.ID);
        }
    }

    #endregion

    #region PRIVATE METHODS

    void Awake()
    {
        Tasks = new List<Task>();
        Characters = new List<BuildingCharacter>();

        instance = this;
    }

    void Update()
    {
        for (int i = 0; i < Tasks.Count; i++)
        {
            // Index i also selects the GUI element, so this loop assumes the element list is at
            // least as long as Tasks.
            if (Tasks[i].StartTime > 0)
            {
                Tasks[i].StartTime -= Time.deltaTime;
                if (Tasks[i].StartTime <= 0)
                {
                    InstantiateTaskCharacter(Tasks[i], false);
                    // The element is re-initialized so it shows the task as started once the
                    // countdown reaches zero.
                    interfaceTaskElements[i].Initialize(Tasks[i]);
                }
            }
        }
    }

    static void RemoveTaskCharacter(int taskID, bool canceledTask)
    {
        // The sound plays for every removed task, even when no character is found for it.
        if (canceledTask)
            AudioManager.PlaySound(instance.taskCanceledSound, 1);
        else
            AudioManager.PlaySound(instance.taskFinishedSound, 1);

        BuildingCharacter actChar = Characters.Find(obj => obj.ID == taskID);
        if (actChar != null)
            actChar.WalkAway(!canceledTask);
        Tasks.RemoveAll(obj => obj.ID == taskID);
    }

    static void InstantiateTaskCharacter(Task task, bool alreadyInFarm)
    {
        // The prefab path is built from the character ID, for example 3 gives
        // Character/Character_3, and it spawns at the path start turned 180 degrees about Y.
        GameObject charObj = (GameObject)Instantiate(Resources.Load("Character/Character_" + task.CharacterID), BuildingMain.Instance.PathStart.position, Quaternion.Euler(0, 180, 0));
        BuildingCharacter character = charObj.GetComponent<BuildingCharacter>();
        character.Initialize(task.ID, alreadyInFarm);
        Characters.Add(character);
    }

    #endregion

    #region CLASSES

    public class Task
    {
        public int ID;
        public TaskType Type;
        public int TargetID;
        public int CurrentAmount;
        public int GoalAmount;
        public int RewardID;
        public int RewardAmount;
        public int CharacterID;
        public float StartTime;
        public bool IsTutorial;
    }

    public enum TaskType
    {
        Produce,
        DecorationWork,
        DecorationBuild,
        Build,
        BuildBuilding,
        BuildTree,
        BuildField,
        BuildStable,
        Obstacles,
        Extensions,
        Upgrades,
        Customer,
        Friends,
        Harvest,
        ChangeName,
        Renovate
    };

    #endregion
}
