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
    /// The circle's centre and radius, in world units.
    /// </summary>
    public Vector3 center;
    public float radius;

    /// <summary>
    /// Places the circle on the current step's target, wide enough to hold its rectangle, and lets
    /// touches on the target through the mask.
    /// </summary>
    public void InitTargetSize()
    {
        Image target = Target[UserData.instance.newPlayerIndexCount];
        RectTransform rect = target.rectTransform;
        Vector3 scale = rect.lossyScale;
        center = rect.position;
        radius = new Vector2(rect.rect.width * scale.x, rect.rect.height * scale.y).magnitude / 2f;
        GuidanceEventPenetrate penetrate = GetComponentInChildren<GuidanceEventPenetrate>(true);
        if (penetrate != null)
        {
            penetrate.SetTargetImage(target);
        }
    }
}
