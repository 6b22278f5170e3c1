using UnityEngine;

namespace CommonWorkFlow.UIBase
{
    /// <summary>
    /// The UI root's entry to the panels: it names the transform panels go under and hands opening
    /// and closing on to WindowSwitch. It keeps the collect panel once opened, for UIMain.
    /// </summary>
    public class PanelManager : MonoBehaviour
    {
        public static PanelManager instance;

        public Transform UITransform;
        public UICollectMaskPanel uICollectMaskPanel;

        void Awake()
        {
            instance = this;
            if (UITransform == null)
            {
                UITransform = transform;
            }
        }

        public T OpenPanel<T>(string name, string path, OpenPanelType openType = OpenPanelType.Open_Mul, bool isNeedOcclusion = true, Transform parent = null, bool isdestory = false) where T : BaseView
        {
            T view = WindowSwitch.instance.OpenWindow<T>(name, path, openType, isNeedOcclusion, parent, isdestory);
            if (view is UICollectMaskPanel)
            {
                uICollectMaskPanel = view as UICollectMaskPanel;
            }
            return view;
        }

        /// <summary>
        /// The main screen is back, so the bonus pickups that opening a panel held back come again.
        /// </summary>
        public void CloseCurrentPanel()
        {
            WindowSwitch.instance.CloseCurrentWindow();
            GameMain.instance.uiMain.IsShowBouns = true;
        }
    }
}
