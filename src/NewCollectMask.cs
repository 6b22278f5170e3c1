/*
 * Drives a gold collect popup with a plain collect button and a double button that plays a
 * rewarded video. While the popup is active, a loop that reschedules itself refreshes the gold
 * text at a scheduler interval of 1. The loop starts in OnEnable and is cancelled in OnDisable
 * under the same key. Both buttons hide the popup, which also ends the loop.
 */
using CommonWorkFlow;
using GameBasic;
using UnityEngine;
using UnityEngine.UI;

public class NewCollectMask : MonoBehaviour {

    Text welcomeText;
    Text collectText;
    Text doubleText;
    Text goldText;
    Button collectButton;
    Button doubleButton;

    void Awake()
    {
        // Children are looked up by fixed paths; if any of them is renamed in the prefab, Find
        // returns null and GetComponent throws.
        welcomeText = transform.Find("Tween/GoldCollectPanel/WelcomeText").GetComponent<Text>();
        collectText = transform.Find("Tween/GoldCollectPanel/CollectButton/Text").GetComponent<Text>();
        doubleText = transform.Find("Tween/GoldCollectPanel/DoubleGoldButton/Text").GetComponent<Text>();
        goldText = transform.Find("Tween/GoldCollectPanel/GoldText").GetComponent<Text>();
        collectButton = transform.Find("Tween/GoldCollectPanel/CollectButton").GetComponent<Button>();
        doubleButton = transform.Find("Tween/GoldCollectPanel/DoubleGoldButton").GetComponent<Button>();
        welcomeText.text = GameMain.instance.GetGameLanguageText("COLLECT");
        collectText.text = GameMain.instance.GetGameLanguageText("COLLECT");
        doubleText.text = GameMain.instance.GetGameLanguageText("Double");
        collectButton.onClick.AddListener(ButtonOnClick);
        doubleButton.onClick.AddListener(DoubleButtonOnClick);
    }

    void OnEnable()
    {
        LoopButtonState();
        
        // Ad availability is checked once per enable; the double button does not follow later
        // changes in it.
        doubleButton.interactable = SDKSupervisorDemo._ins.HasVideoADS; 
    }

    void OnDisable()
    {
        // This key must match the one in LoopButtonState, or the loop keeps running after the
        // popup is hidden.
        GameController._instance.mLogicScheduler.UnSchedule("LoopButtonState");
    }

    public void ButtonOnClick()
    {
        UnityADSClass.m_Instance.CollectADSReward(1, 0);
        this.gameObject.SetActive(false);
    }

    public void DoubleButtonOnClick()
    {
        // The popup is hidden before the ad plays, so the reward in the success callback arrives
        // after the popup is gone.
        this.gameObject.SetActive(false);
        SDKSupervisorDemo._ins.ShowADS(2,2,delegate()
        {
            // int.Parse throws if currentAdsState is not a whole number, and then no reward is
            // collected.
            UnityADSClass.m_Instance.CollectADSReward(int.Parse(mGameData.currentAdsState), 1);
        }, delegate()
        {
            Debug.LogError("失败!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        }, delegate() 
        {

        });
        // The event is logged as soon as the ad is requested, whatever the outcome of the ad.
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["MainCollect"]);
    }

    void LoopButtonState()
    {
        goldText.text = GameMain.instance.GetCompanyStr(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex);
        // Each run schedules the next one under the same key, which makes a loop that lasts until
        // OnDisable removes it.
        GameController._instance.mLogicScheduler.Schedule(LoopButtonState, 1, "LoopButtonState");
    }


}
