/*
 * Holds game-wide state in static fields that last for the whole process, namely Gold, the
 * selected map, mission, mode, car category and car, and computes coin rewards from a mission
 * index. Both reward methods group missions into five tiers: 0–2, 3–6, 7–10, 11–15 and 16–19.
 */
using UnityEngine;

public static class StaticData
{
    public static float Gold;
    public static MapType CurrentMap;
    public static int CurrentMission;
    public static GameMode currentGameMode;
    public static CarType currentCarCategory;
    public static CarProps currentCar;

    /// <summary>
    /// Returns the tier's big amount on a win and its small amount otherwise, so mission 5 gives
    /// 6000 or 3500. A mission below 0 or from 20 up matches no tier and yields 0 either way.
    /// </summary>
    public static float GetTimeModeReward(int curMission, bool win)
    {
        float timeModeRewardBig = 0;
        float timeModeRewardSmall = 0;

        if(curMission >= 0 && curMission < 3)
        {
            timeModeRewardBig = 4000f;
            timeModeRewardSmall = 2000f;

        }
        else if(curMission >= 3 && curMission < 7)
        {
            timeModeRewardBig = 6000f;
            timeModeRewardSmall = 3500f;
        }
        else if(curMission >= 7 && curMission < 11)
        {
            timeModeRewardBig = 8000f;
            timeModeRewardSmall = 4500f;
        }
        else if(curMission >= 11 && curMission < 16)
        {
            timeModeRewardBig = 10000f;
            timeModeRewardSmall = 6000f;

        }
        else if(curMission >= 16 && curMission < 20)
        {
            timeModeRewardBig = 13000f;
            timeModeRewardSmall = 8000f;
        }
        return win ? timeModeRewardBig : timeModeRewardSmall;
    }


    /// <summary>
    /// Places 1, 2 and 3 get their tier's rewards; any other place, including 0 or a negative
    /// number, gets the consolation amount. Example: mission 12 pays 6500, 5000 or 4500, and 2500
    /// for fourth or lower. Missions outside 0–19 pay 0 for every place.
    /// </summary>
    public static float GetRivalModeReward(int curMission, int placeOnFinish)
    {
        float rewardForPlace;
        
        float reward1 = 0; 
        float reward2 = 0; 
        float reward3 = 0; 
        float consolationReward = 0;

        if (curMission >= 0 && curMission < 3)
        {
            Debug.Log("11111111");
            reward1 = 4000;
            reward2 = 3000;
            reward3 = 2000;
            consolationReward = 1000;

        }
        else if (curMission >= 3 && curMission < 7)
        {
            Debug.Log("22222222222");
            reward1 = 4500;
            reward2 = 3500;
            reward3 = 2500;
            consolationReward = 1500;
        }
        else if (curMission >= 7 && curMission < 11)
        {
            reward1 = 5500;
            reward2 = 4500;
            reward3 = 3500;
            consolationReward = 2000;
        }
        else if (curMission >= 11 && curMission < 16)
        {
            reward1 = 6500;
            reward2 = 5000;
            reward3 = 4500;
            consolationReward = 2500;
        }
        else if (curMission >= 16 && curMission < 20)
        {
            reward1 = 7500;
            reward2 = 6000;
            reward3 = 5500;
            consolationReward = 3000;
        }


        Debug.Log("Place on finish " + placeOnFinish);
        switch (placeOnFinish)
        {
            case 1:
                Debug.Log("rewardFirst");
                rewardForPlace = reward1;
                break;
            case 2:
                Debug.Log("rewardSecond");
                rewardForPlace = reward2;
                break;
            case 3:
                Debug.Log("rewardThird");
                rewardForPlace = reward3;
                break;
            default:
                Debug.Log("consolationReward");
                rewardForPlace = consolationReward;
                break;
        }
        return rewardForPlace;
    }
}
