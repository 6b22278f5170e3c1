/*
 * Lets an animation event deactivate the object that plays the animation.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationEvent : MonoBehaviour
{
    public void CloseObject()
    {
        this.gameObject.SetActive(false);
    }
}
