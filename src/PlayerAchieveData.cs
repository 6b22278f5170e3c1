/*
 * Tracks a player's progress on one achievement: a counter and a collect level. The target comes
 * from the AchieveData row found by ID in GameResInfo. Callers update Counter with AddCounter,
 * check MissionComplete, and call AddCollectLevel to raise the next target.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PlayerAchieveData
{
	public int ID;
	public int Counter;
    public int CollectLevel = 1;
    /// <summary>
    /// Type 0 adds one, 1 copies CollectLevel, 2 stores the given value; any other Type leaves
    /// Counter unchanged.
    /// </summary>
    public void AddCounter(int Type = 0, int _Counter = 0)
    {
        switch (Type)
        {
            case 0:
                Counter += 1;
                break;
            case 1:
                Counter = CollectLevel;
                break;
            case 2:
                Counter = _Counter;
                break;
        }
    }
    public bool MissionComplete()
    {
        return Counter >= CalculationLevelInterval();
    }
    public string GetAchieve()
    {
        // Once the counter reaches the target the text is capped, e.g. 12 against a target of 10
        // shows 10/10.
        return Counter < CalculationLevelInterval() ? Counter + "/" + CalculationLevelInterval() : CalculationLevelInterval() + "/" + CalculationLevelInterval();
    }
    int CalculationLevelInterval()
    {
        AchieveData MyGameAchieveData = GameResInfo.instance.GameAchieveData[ID];
        // Truncated by the int cast below; e.g. coefficient A 1, interval A 10, multiple A 1 with
        // B and C coefficients 0 gives 20 at level 2.
        float result = MyGameAchieveData.LevelCoefficientA * Mathf.Pow(CollectLevel * MyGameAchieveData.LevelIntervalA, MyGameAchieveData.LevelMultipleA) +
                        MyGameAchieveData.LevelCoefficientB * CollectLevel * Mathf.Pow(MyGameAchieveData.LevelIntervalB, MyGameAchieveData.LevelMultipleB) +
                        MyGameAchieveData.LevelCoefficientC * Mathf.Pow(MyGameAchieveData.LevelIntervalC, MyGameAchieveData.LevelMultipleC);
        return (int)result;
    }
    public void AddCollectLevel()
    {
        CollectLevel++;
    }
}
