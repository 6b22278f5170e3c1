using UnityEngine;

namespace CommonWorkFlow.UIBase
{
    /// <summary>
    /// A panel that WindowSwitch shows and hides: OnEnter shows it, OnExit hides it, and OnReInit
    /// runs each time it is opened or returned to.
    /// </summary>
    public class BaseView : MonoBehaviour
    {
        public virtual void OnEnter()
        {
            gameObject.SetActive(true);
        }

        public virtual void OnExit()
        {
            gameObject.SetActive(false);
        }

        public virtual void OnReInit()
        {
        }
    }
}
