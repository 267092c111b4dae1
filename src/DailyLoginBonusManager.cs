/*
 * Asks the server for the daily login bonus and, when the reply arrives, stores its prizes,
 * multipliers and day number in static state before opening the bonus window. Claiming also goes
 * through the server, and the reward screen is shown only in its callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyLoginBonusManager:MonoBehaviour 
{
    public class Prize
    {
        public int RewardID;
        public int Amount;
        public bool IsFinalReward;
    }

    public class Multiplier
    {
        public string Value;
        public bool IsFinalReward;
    }

    public static List<Prize> Prizes { get; private set; }
    public static List<Multiplier> Multipliers { get; private set; }
    public static int DayNumber; 

    public static void InitializeRequest()
    {
        NetworkRequests.LoadDailyLoginBonus();
    }

    public static void InitializeCallback(List<Prize> prizes, List<Multiplier> multipliers, int dayNumber)
    {
        Prizes = prizes;
        Multipliers = multipliers;
        DayNumber = dayNumber;

        // The window opens after the lists and day number are set, so it reads this reply's
        // values.
        GameManager.GetGUIElement(typeof(GUIDailyLoginBonus)).Open();
    }

    public static void GetRewardRequest()
    {
        NetworkRequests.ClaimDailyLoginBonus();
    }

    public static void GetRewardCallback()
    {
        (GameManager.GetGUIElement(typeof(GUIDailyLoginBonus)) as GUIDailyLoginBonus).ShowRewardScreen();
    }
}
