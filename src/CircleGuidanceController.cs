using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The circle opened in the new player guide's mask around the image that the current step points
/// at. Target holds one image per guide step, in step order (UIMain fills it).
/// </summary>
public class CircleGuidanceController : MonoBehaviour
{
    public List<Image> Target = new List<Image>();

    /// <summary>
    /// Lets touches on the current step's target through the mask.
    /// </summary>
    public void InitTargetSize()
    {
        Image target = Target[UserData.instance.newPlayerIndexCount];
        GuidanceEventPenetrate penetrate = GetComponentInChildren<GuidanceEventPenetrate>(true);
        if (penetrate != null)
        {
            penetrate.SetTargetImage(target);
        }
    }
}
