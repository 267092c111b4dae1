using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the friend hearts, won by helping on friends' farms, and the reward cards they open.
/// </summary>
public class FriendRewardManager : MonoBehaviour
{
    #region Classes

    public class Reward
    {
        public int ID;
        /// <summary> -1 points, -2 money, -3 coins (diamonds), otherwise an item ID. </summary>
        public int ItemID;
        public int Amount;
        public bool Opened;
    }

    #endregion

    #region Instance

    private static FriendRewardManager instance;

    /// <summary> Hearts the reward window holds. </summary>
    private const int MaxHearts = 5;

    /// <summary> The card waiting for the server to tell its reward. </summary>
    private GUIFriendRewardCardElement turningCard;

    /// <summary> The diamond price the server asked for the next card. </summary>
    private int openCost;

    #endregion

    #region Properties

    public static List<Reward> Rewards { get; private set; }
    public static int HeartAmount { get; private set; }

    /// <summary> Any heart makes the reward window worth a look. </summary>
    public static bool HasEnoughHearts { get { return HeartAmount > 0; } }

    public static bool HasFullHearts { get { return HeartAmount >= MaxHearts; } }

    #endregion

    #region Functions

    private void Awake()
    {
        instance = this;
        Rewards = new List<Reward>();
    }

    public static void Initialize()
    {
        NetworkRequests.GetFriendRewardData();
    }

    public static void InitializeCallback(int amount, List<Reward> rewards)
    {
        HeartAmount = amount;
        Rewards = rewards;

        ((GUIFriendRewards)GameManager.GetGUIElement(typeof(GUIFriendRewards))).Initialize();
    }

    /// <summary>
    /// The HUD button follows the hearts.
    /// </summary>
    public static void SetFriendHearts(int amount)
    {
        HeartAmount = amount;

        GameManager.UpdateSpecialOffersDisplay();
    }

    public static string GetIconNameFromRewardID(int itemID)
    {
        switch (itemID)
        {
            case -1:
                return "Level";
            case -2:
                return "upcoin";
            case -3:
                return "Diamant";
            default:
                return "Icon_" + itemID;
        }
    }

    /// <summary>
    /// The server picks the reward; it asks for diamonds when no free card is left.
    /// </summary>
    public static void TurnCardRequest(GUIFriendRewardCardElement card)
    {
        instance.turningCard = card;

        NetworkRequests.TurnFriendRewardCard(false);
    }

    public static void ShowOpenForDiamondsPopup(int cost)
    {
        instance.openCost = cost;

        PopupManager.NewPopup(
            TranslationManager.GetTranslation("popup_friendReward_openForDiamonds").Replace("%%VARIABLE%%", cost.ToString()),
            new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), instance, "TurnCardForDiamonds"),
            new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
    }

    /// <summary>
    /// The popup's yes button.
    /// </summary>
    public void TurnCardForDiamonds()
    {
        if (openCost <= GameManager.Player.Coins)
        {
            NetworkRequests.TurnFriendRewardCard(true);
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    public static void TurnCardCallback(int rewardID)
    {
        Reward reward = Rewards.Find(obj => obj.ID == rewardID);
        reward.Opened = true;

        instance.turningCard.TurnCard(reward.ItemID, reward.Amount);

        ((GUIFriendRewards)GameManager.GetGUIElement(typeof(GUIFriendRewards))).ShowRewardPossibility(rewardID);
    }

    /// <summary>
    /// The opened rewards are claimed and the hearts start again.
    /// </summary>
    public static void AcceptRewardsRequest()
    {
        NetworkRequests.AcceptFriendRewards();

        GameManager.GetGUIElement(typeof(GUIFriendRewards)).Close();
    }

    #endregion
}
