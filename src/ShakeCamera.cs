using UnityEngine;

/// <summary>
/// The camera shake on GameController; nothing calls it.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
}
