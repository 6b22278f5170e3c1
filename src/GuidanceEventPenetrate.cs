/*
 * Rejects raycasts on this object's UI inside the target image's rectangle so touches there pass
 * through to what lies beneath; with no target set, every point is accepted.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuidanceEventPenetrate : MonoBehaviour, ICanvasRaycastFilter 
{
    private Image _targetImage;
    
    public Image targetImage 
    {
        get { return _targetImage; }
        set { _targetImage = value; }
    }
    
    public void SetTargetImage(Image target)
    {
        _targetImage = target;
    }
    
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (_targetImage == null) 
        {
            return true;
        }
        return !RectTransformUtility.RectangleContainsScreenPoint(_targetImage.rectTransform, sp, eventCamera);
    }
} 
