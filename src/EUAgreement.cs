/*
 * Switches between two agreement panels. Closing the main panel shows the continue panel, agreeing
 * brings the main panel back, continuing hides this whole object, and exiting logs a message and
 * then quits.
 */
using UnityEngine;

public class EUAgreement : MonoBehaviour
{
    public GameObject m_MainPanel;
    public GameObject m_ContinuePanel;

    public UnityEngine.UI.Button m_ContinueBut;
    public UnityEngine.UI.Button m_CloseBut;
    public UnityEngine.UI.Button m_AgreeBut;
    public UnityEngine.UI.Button m_ExitBut;

    //关闭
    public void Close() {
        m_ContinuePanel.SetActive(true);
        m_MainPanel.SetActive(false);
    }
    //继续
    public void Continue() {
        this.gameObject.SetActive(false);
    }
    //同意
    public void Agree() {
        m_ContinuePanel.SetActive(false);
        m_MainPanel.SetActive(true);
    }
    //退出
    public void Exit() {
        Debug.LogError("Quit Game");
        // Application.Quit does nothing in the editor, so the error log is the only visible result
        // there.
        Application.Quit();
    }
}
