using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the achievement list received from the server and shows sound and popup for newly
/// completed ones.
/// </summary>
public class AchievementManager : MonoBehaviour {
    /// <summary>
    /// Instanz des Managers
    /// </summary>
    private static AchievementManager instance;

    [SerializeField]
    private AudioClip GotAchievementSound; //Sound, der abgespielt wird, wenn eine Errungenschaften abgeschlossen wird

    public class Achievement {
        /// <summary>
        /// Name der Erungenschaft
        /// </summary>
        public string Name;
        /// <summary>
        /// Level der Erungenschaft
        /// </summary>
        public int Level;
        /// <summary>
        /// Typ der Erungenschaft
        /// </summary>
        public string Type;
        /// <summary>
        /// Target-ID der Erungenschaft
        /// </summary>
        public int TargetID;
        /// <summary>
        /// "Fortschritt" der Erungenschaft
        /// </summary>
        public int CurrentAmount;
        /// <summary>
        /// Ziel der Erungenschaft
        /// </summary>
        public int GoalAmount;
        /// <summary>
        /// Menge an Belohnung-Diamanten beim abschließen der Erungenschaft
        /// </summary>
        public int DiamondReward;
        /// <summary>
        /// Menge an Belohnung-Gold beim abschließen der Erungenschaft
        /// </summary>
        public int MoneyReward;
        /// <summary>
        /// Menge an Belohnung-Erfahrungen beim abschließen der Erungenschaft
        /// </summary>
        public int EXPReward;
    }

    /// <summary>
    /// Liste aller Erungenschaften
    /// </summary>
    public static List<Achievement> Achievements {
        get;
        private set;
    }

    #region MonoBehaviour Implementations
	void Awake() {
        //Initialisierung der Instanz
        instance = this;
	}
	#endregion

    /// <summary>
    /// Methode, um die Erungenschaften zu inisalisieren
    /// </summary>
    public static void Initialize() {
        // Only starts the request; Achievements stays unset until InitializeCallback runs.
        NetworkRequests.GetAchievements();
    }

    /// <summary>
    /// Opens the profile menu first because the achievements tab lives inside it.
    /// </summary>
    public static void InitializeCallback(List<Achievement> achievements) {
        //Profilmenü öffnen, falls es noch nicht geöffnet ist
        if (GameManager.ActualGameState != GameManager.GameState.Profile) {
            GameManager.OpenProfileMenu();
        }

        //Zuweisung der Erungenschaften (wenn bereits Werte zugwiesen worden sind, werden diese überschrieben)
        Achievements = achievements;

        //Reiter der Erungenschaften öffnen
        ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).OpenTabAchievements();
    }

    /// <summary>
    /// Erungenschaften anhand der Request aktualisieren
    /// </summary>
    /// <param name="achievements">Erungenschaften, die aktualisiert wurden</param>
    public static void UpdateAchievements(List<Achievement> achievements) {
        // Every achievement in the list plays the sound and opens a popup, so a batch of three
        // gives three sounds at once.
        foreach (Achievement achievement in achievements) {
            //Sound abspielen
            AudioManager.PlaySound(instance.GotAchievementSound);

            //Popup öffnen
            ((GUIAchievementPopup)GameManager.GetGUIElement(typeof(GUIAchievementPopup))).Initialize(achievement);
        }
    }

    /// <summary>
    /// Nur nächst erstreichbare Erungenschaften zurückgeben, nicht bereits erreichte Level der Erungenschaften
    /// </summary>
    public static List<Achievement> GetOnlyNextAchievements() {
        // Assumes entries with the same Name are adjacent and ordered by level, so the first
        // unfinished one per name is the next reachable level.
        List<Achievement> achievements = new List<Achievement>();

        string tempAchievementName = string.Empty;
        bool tempAlreadyAdded = false;
        // Throws if called before InitializeCallback has set Achievements.
        for (int i = 0; i < Achievements.Count; i++) {
            if (tempAchievementName != Achievements[i].Name) {
                tempAlreadyAdded = false;
                tempAchievementName = Achievements[i].Name;
            }
            if (!tempAlreadyAdded && Achievements[i].CurrentAmount < Achievements[i].GoalAmount) {
                tempAlreadyAdded = true;
                achievements.Add(Achievements[i]);
            }

        }
        return achievements;
    }

    /// <summary>
    /// Nur abgeschlossene Erungenschaften zurückgeben
    /// </summary>
    public static List<Achievement> GetOnlyFinishedAchievements() {
        //Zurückgeben
        return Achievements.FindAll(obj => obj.CurrentAmount >= obj.GoalAmount);
    }
}
