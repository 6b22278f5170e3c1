using CommonWorkFlow;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives this object its own sort order: a Canvas with overridden sorting for UI, or the sorting
/// order on every child renderer otherwise.
/// </summary>
public class UIDepth : MonoBehaviour
{
	public int order;
	public bool isUI = true;
	void Start()
	{
		if (isUI)
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas == null)
			{
				// A Canvas is added when missing so the override can apply, with a raycaster so that
				// what lies under it still takes clicks and touches.
				canvas = gameObject.AddComponent<Canvas>();
				gameObject.AddComponent<GraphicRaycaster>();
			}
			canvas.overrideSorting = true;
			canvas.sortingOrder = order;
		}
		else
		{
			Renderer[] rens = GetComponentsInChildren<Renderer>();
			foreach(Renderer ren in rens)
			{
				ren.sortingOrder = order;
			}
		}
	}
}
