using UnityEngine;

/// <summary>
/// The web request monitor on GameController; nothing calls it.
/// </summary>
public class WebRequestMonitor : MonoBehaviour
{
}
