/*
 * Gives a button a pressed look by shifting its children down while the pointer is held. Start
 * caches each child except one named "BlackBG", together with its resting position and a pressed
 * position. Pointer down on an interactable button moves the children and sets ispressUp. Pointer
 * up or exit restores them once and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonInteraction : MonoBehaviour,IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{

    private Button button;
    List<Vector3> StartVec3List = new List<Vector3>();
    List<Vector3> EndVec3List = new List<Vector3>();
    List<Transform> ChildList = new List<Transform>();
    private bool ispressUp = false;

    private void Start()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
            for (int i = 0; i < button.transform.childCount; i++)
            {
                if (!button.transform.GetChild(i).name.Equals("BlackBG"))
                {
                    ChildList.Add(button.transform.GetChild(i));
                    StartVec3List.Add(button.transform.GetChild(i).localPosition);
                    // Pressed position is 15 units lower: a child at (0, 20, 0) moves to (0, 5,
                    // 0).
                    EndVec3List.Add(button.transform.GetChild(i).localPosition - Vector3.up * 15f);
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Interactability is checked only at press time; a press that is ignored here leaves
        // ispressUp false, so the later up or exit does nothing.
        if (!button.interactable)
        {
            return;
        }
        ispressUp = true;
        for (int i = 0; i < ChildList.Count; i++)
        {
            ChildList[i].localPosition = EndVec3List[i];
        }

    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // The flag makes up and exit restore only once, so leaving the button and then releasing
        // does not reset the positions twice.
        if (ispressUp)
        {
            ispressUp = false;
            for (int i = 0; i < ChildList.Count; i++)
            {
                ChildList[i].localPosition = StartVec3List[i];
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (ispressUp)
        {
            ispressUp = false;
            for (int i = 0; i < ChildList.Count; i++)
            {
                ChildList[i].localPosition = StartVec3List[i];
            }
        }
    }
}
