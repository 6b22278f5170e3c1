/*
 * Shows a gold amount marked as doubled and hides itself through a TimedAction that is rebuilt on
 * each enable and ticked from Update.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class AddGoldPanel : CommonWorkFlow.UIBase.BaseView
{
    public Text m_AddGoldText;
    GameBasic.TimedAction m_CloseDelay;

    void OnEnable()
	{
        // The callback clears its own reference before deactivating, so Update stops ticking it.
        m_CloseDelay = new GameBasic.TimedAction( () => {
				m_CloseDelay = null;
				gameObject.SetActive(false);
		},2 ,2 ,null,null);

	}

    public void OpenAddGoldPanel(string addgold)
    {
        // Appends " ×2" to whatever preformatted amount the caller passes in.
        m_AddGoldText.text = addgold + " ×2";


    }


    // Update is called once per frame
    void Update()
    {
        if( m_CloseDelay != null )
        {
			m_CloseDelay.Update();
		}
	}
}
