/*
 * Swaps a button between two sprite sets: the one read from its Button at Awake and one assigned
 * in the inspector. SwitchPhoto also sets the Image's current sprite to the chosen set's
 * highlighted sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchButtonToNewPhoto : MonoBehaviour {
    Image ButtonPic;
    Button Button_transition;
    public SpriteState NewPhotoList = new SpriteState();
    public SpriteState OldPhotoList = new SpriteState();
    private void Awake()
    {
        ButtonPic = transform.GetComponent<Image>();
        Button_transition = transform.GetComponent<Button>();
        // Overwrites any inspector value in OldPhotoList with the button's own state, so switching
        // back restores its starting look.
        OldPhotoList = Button_transition.spriteState;
    }
    void Start() {
		
	}
	
	void Update() {
		
	}


    public void SwitchPhoto(bool IsSwitch = true)
    {
        if (IsSwitch == true)
        {
            // The null checks let the switch still run on an object missing either component.
            if (ButtonPic != null)
            {
                ButtonPic.sprite = NewPhotoList.highlightedSprite;
            }
            if (Button_transition != null)
            {
                Button_transition.spriteState = NewPhotoList;
            }
            return;
        }
        else
        {
            if (ButtonPic != null)
            {
                ButtonPic.sprite = OldPhotoList.highlightedSprite;
            }
            if (Button_transition != null)
            {
                Button_transition.spriteState = OldPhotoList;
            }
            return;
        }

    }
}
