/*
 * Name entry window with two modes chosen by data. With no pet it names the pet from the current
 * quest and finishes the quest. With a pet it renames that pet. Input is limited to letters and
 * digits. In rename mode OnSubmit enables Accept only for a new, non-empty name. Close resets data
 * to null.
 */
using UnityEngine;

public class GUIWildlifeQuestPetName :GUIBase {
    //--- Editor Properties --------------------

    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UISprite spriteAnimal;
    [SerializeField]
    private UIInput inputName;
    [SerializeField]
    private UIButton buttonAccept;

    //--- Fields --------------------

    private WildlifeQuestManager.Pet data;

    #region Unity Events

    void Awake()
    {
        // The validator is attached once in Awake and checks each typed character.
        inputName.onValidate += Validate;
    }
    char Validate(string text, int pos, char ch)
    {
        // Returning '\0' rejects the character, so names hold only letters and digits.
        return char.IsLetterOrDigit(ch) ? ch : '\0';
    }
    #endregion

    #region Open & close

    /// <summary>
    /// In new-pet mode Accept is enabled at once, and the texts and sprite come from the current
    /// quest's type.
    /// </summary>
    public void Initialize()
    {
        data = null;
        Open();

        inputName.value = string.Empty;
        buttonAccept.isEnabled = true;
        labelDescription.text = TranslationManager.GetTranslation("wildlifeQuestPetName_desc_" 
            + WildlifeQuestManager.ActualWildlifeQuest.Type.ToString().ToLower());
        spriteAnimal.spriteName = WildlifeQuestManager.ActualWildlifeQuest.Type == WildlifeQuestManager.WildlifeQuestType.Cat ?
            "katze" : "hund";
    }

    /// <summary>
    /// In rename mode Accept starts disabled, and the texts and sprite come from the given pet's
    /// type.
    /// </summary>
    public void Initialize(WildlifeQuestManager.Pet pet)
    {
        data = pet;
        Open();

        inputName.value = string.Empty;
        buttonAccept.isEnabled = false;
        labelDescription.text = TranslationManager.GetTranslation("wildlifeQuestPetName_desc_" + data.PetType.ToString().ToLower());
        spriteAnimal.spriteName = data.PetType == WildlifeQuestManager.WildlifeQuestType.Cat ? "katze" : "hund";
    }

    #endregion

    #region Click events

    public void OnClickAccept()
    {
        // With no pet the name finishes the quest through FinishQuestRequest(true, name).
        // Otherwise the pet is renamed by its type and ID.
        if (data == null)
        {
            WildlifeQuestManager.FinishQuestRequest(true, inputName.value);
        }
        else
        {
            WildlifeQuestManager.RenamePet(data.PetType, data.ID, inputName.value);
        }
        Close();
    }

    public void OnSubmit()
    {
        if (data != null)
        {
            // In new-pet mode the button is left as it is.
            buttonAccept.isEnabled = inputName.value.Length > 0 && inputName.value != data.Name;
        }
    }

    #endregion

    #region Inherited members

    public override void Close ()
    {
        data = null;

        base.Close();
    }
    #endregion
}
