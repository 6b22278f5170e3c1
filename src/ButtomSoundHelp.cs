/*
 * Plays "ClickDown" and "ClickUp" sounds for the Button on the same GameObject, which Awake
 * fetches once. Both pointer callbacks stay silent when there is no Button or it is not
 * interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtomSoundHelp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private Button _MyButton;

    private void Awake()
    {
        _MyButton = transform.GetComponent<Button>();
    }

    // Use this for initialization
    void Start() { }
    // Update is called once per frame
    void Update() { }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_MyButton != null && _MyButton.interactable)
        {
            GameSoundManager._Ins.PlaySound("ClickDown", 1f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_MyButton != null && _MyButton.interactable)
        {
            GameSoundManager._Ins.PlaySound("ClickUp", 1f);
        }
    }
}
