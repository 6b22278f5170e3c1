/*
 * Serializable record of one bonus, with a title, two explanation texts and reward type and
 * amounts.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BounsData
{
    public int ID;
    public string ENTitle;
    public string ENExplain1;
    public string ENExplain2;
    public int RewardType;
    public int RewardNum;
    public int RewardNum2;
}
