/*
 * Info window for one owned pet. Initialize finds the pet and its type config and opens only if
 * both exist. It then fills the name, the income per interval, how many pets of that type are
 * active, the production per minute and the rename cost. The found pet stays in data so
 * OnClickRename can pass it to the naming window, and Close clears it.
 */
using UnityEngine;

public class GUIWildlifeQuestPetInfo : GUIBase {
    //--- Editor properties --------------------------

    [SerializeField]
    private UILabel labelHead;
    [SerializeField]
    private UILabel labelDesc;
    [SerializeField]
    private UILabel labelProductionDesc;
    [SerializeField]
    private UILabel labelProduction;
    [SerializeField]
    private UILabel labelRenameDesc;
    [SerializeField]
    private UILabel labelRenameCost;
    [SerializeField]
    private UISprite spriteIcon;

    //--- Fields ----------------

    private WildlifeQuestManager.Pet data;

    //--- Methods -------------------

    #region Open & Close

    public void Initialize(WildlifeQuestManager.WildlifeQuestType petType, int petID)
    {
        // A pet is matched by both type and ID. If the pet or its type config is missing, the
        // window stays closed.
        data = WildlifeQuestManager.ActualPets.Find(obj => obj.PetType == petType && obj.ID == petID);
        WildlifeQuestManager.PetTypeConfig petConfig = WildlifeQuestManager.PetConfig.Find(obj => obj.PetType == petType);

        if (data != null && petConfig != null)
        {
            Open();
            // allPets counts every pet of this type, and activePets counts only those whose
            // SleepTime is above zero.
            int allPets = WildlifeQuestManager.ActualPets.FindAll(obj => obj.PetType == petType).Count;
            int activePets = WildlifeQuestManager.ActualPets.FindAll(obj => obj.PetType == petType && obj.SleepTime > 0f).Count;
            // The money interval is in seconds and is rounded to whole minutes. For example, 300
            // seconds gives 5.
            int minutesMoneyInterval = Mathf.RoundToInt(petConfig.MoneyInterval / 60f);

            string type = TranslationManager.GetTranslation(petType.ToString().ToLower());
            string typePlural = TranslationManager.GetTranslation(petType.ToString().ToLower() + "_plural");
            labelHead.text = type + " " + data.Name;

            // Cats use the "_f" description key and every other type uses "_m".
            string nameLabel = TranslationManager.GetTranslation(petType == WildlifeQuestManager.WildlifeQuestType.Cat ?
                "popup_petInfo_desc_f" : "popup_petInfo_desc_m");
            nameLabel = nameLabel.Replace("%%VARIABLE1%%", type);
            nameLabel = nameLabel.Replace("%%VARIABLE3%%", minutesMoneyInterval.ToString());
            nameLabel = nameLabel.Replace("%%VARIABLE4%%", petConfig.MoneyAmount.ToString());
            labelDesc.text = nameLabel;

            string producionDesc = TranslationManager.GetTranslation("popup_petInfo_productionDesc");
            producionDesc = producionDesc.Replace("%%VARIABLE2%%", typePlural);
            producionDesc = producionDesc.Replace("%%VARIABLE5%%", activePets.ToString());
            producionDesc = producionDesc.Replace("%%VARIABLE6%%", allPets.ToString());
            labelProductionDesc.text = producionDesc;

            // For example, 3 active pets earning 10 money every 5 minutes give 3 × 10 / 5 = 6 per
            // minute.
            float productionPerMinute = ((float)activePets * (float)petConfig.MoneyAmount) / minutesMoneyInterval;
            labelProduction.text = TranslationManager.GetTranslation("popup_petInfo_production").Replace("%%VARIABLE%%", productionPerMinute.ToString());

            string renameDesc = TranslationManager.GetTranslation("popup_petInfo_renameDesc").Replace("%%VARIABLE1%%", type);
            renameDesc = renameDesc.Replace("%%VARIABLE2%%", data.Name);
            renameDesc = renameDesc.Replace("%%VARIABLE3%%", petConfig.RenameCost.ToString());
            labelRenameDesc.text = renameDesc;

            labelRenameCost.text = petConfig.RenameCost.ToString();
            spriteIcon.spriteName = petType == WildlifeQuestManager.WildlifeQuestType.Cat ? "katze" : "hund";
        }
    }

    #endregion

    #region Click events

    /// <summary>
    /// The naming window must be initialized before Close, because Close clears data.
    /// </summary>
    public void OnClickRename()
    {
        ((GUIWildlifeQuestPetName)GameManager.GetGUIElement(typeof(GUIWildlifeQuestPetName))).Initialize(data);
        Close();
    }
    #endregion

    #region Inherited members

    public override void Close()
    {
        // Clearing data means a later rename cannot act on a pet from an earlier opening.
        data = null;

        base.Close();
    }
    #endregion
}
