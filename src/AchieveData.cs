/*
 * Serializable record holding one achievement's text, type and reward fields, plus three groups of
 * coefficient, interval and exponent values that PlayerAchieveData combines into each level's
 * target count.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AchieveData
{
	public int ID;
	public string ENTitle;
	public string ENExplain;
    public int Type;
    public int RewardType;
    public int RewardNum;
    public int RewardNum2;

    public float LevelCoefficientA;
    public float LevelIntervalA;
    public float LevelMultipleA;
    
    public float LevelCoefficientB;
    public float LevelIntervalB;
    public float LevelMultipleB;
    
    public float LevelCoefficientC;
    public float LevelIntervalC;
    public float LevelMultipleC;
}
