/*
 * Runs a privacy-consent dialog with two views, a start prompt and a data-management screen, which
 * showStart and showDataMgr switch between. Buttons pass an integer code to clickBtn. Depending on
 * the code, it stores consent as 1 or 0 under the PlayerPrefs key "secretAgree", swaps child
 * panels looked up by name, or quits. Closing only deactivates this object.
 */
using UnityEngine;

public class SecretUI : MonoBehaviour
{
    public GameObject startUI;
    public  GameObject dataMgrUI;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void showStart()
    {
        startUI.SetActive(true);
        dataMgrUI.SetActive(false);
        // Resets the start view to its first prompt, so a "still refuse" panel left over from an
        // earlier visit is hidden.
        startUI.transform.Find("askbg").gameObject.SetActive(true);
        startUI.transform.Find("reAskbg").gameObject.SetActive(false);
    }
    public void showDataMgr()
    {
        startUI.SetActive(false);
        dataMgrUI.SetActive(true);
        dataMgrUI.transform.Find("btnbg").gameObject.SetActive(true);
        dataMgrUI.transform.Find("collectMsg").gameObject.SetActive(false);
    }
    public void clickBtn(int btnType)
    {
        switch (btnType)
        {
            //case 0:同意弹窗-同意
            case 0:
                PlayerPrefs.SetInt("secretAgree",1);
                close();
                break;
            //1:同意弹窗-仍旧拒绝
            case 1:
                startUI.transform.Find("askbg").gameObject.SetActive(false);
                startUI.transform.Find("reAskbg").gameObject.SetActive(true);

                break;
            //8:询问弹窗-继续浏览
            case 8:
                // Case 8 toggles between msg1 and msg2: if msg1 was visible it hides and msg2
                // shows, and the reverse.
                bool msg1Shown = startUI.transform.Find("askbg").Find("msg1").gameObject.activeSelf;
                startUI.transform.Find("askbg").Find("msg1").gameObject.SetActive(!msg1Shown);
                startUI.transform.Find("askbg").Find("msg2").gameObject.SetActive(msg1Shown);

                break;
            //2:询问弹窗-同意
            case 2:
                PlayerPrefs.SetInt("secretAgree",1);
                close();
                break;
            //3:询问弹窗-拒绝并退出
            case 3:
                PlayerPrefs.SetInt("secretAgree",0);
                Application.Quit();
                break;
            //4:询问弹窗-删除数据并退出
            case 4:
                // DeleteAll removes every PlayerPrefs key, secretAgree included, so no consent
                // value remains stored.
                PlayerPrefs.DeleteAll();
                Application.Quit();
                break;
            //5:数据管理UI-收集的个人信息
            case 5:

                dataMgrUI.transform.Find("btnbg").gameObject.SetActive(false);
                dataMgrUI.transform.Find("collectMsg").gameObject.SetActive(true);
                break;
            //6:数据管理UI-管理个人信息按钮（退出游戏）
            case 6:
                PlayerPrefs.SetInt("secretAgree",0);
                Application.Quit();
                break;

            // Codes 7 and 9 close without writing any consent value, and any code not listed here
            // does nothing.
            case 7:
            case 9://7,9:数据管理UI-确认退出
                close();
                break;




        }
    }
    private void close()
    {
        this.gameObject.SetActive(false);


    }
}
