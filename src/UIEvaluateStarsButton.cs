/*
 * Holds one star's rect, fill mask and button for the rating panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEvaluateStarsButton : MonoBehaviour
{
    public RectTransform m_Rect;
    public GameObject m_StarsMask;
    public Button m_StarsButton;

    public UIEvaluateStarsButton()
    {
    }
}
