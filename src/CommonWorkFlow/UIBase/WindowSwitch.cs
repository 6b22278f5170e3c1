/*
 * Keeps a single stack-based navigation history for UI panels under a parent transform.
 * OpenWindow<T> finds a child by name or instantiates a Resources prefab. The private OpenWindow
 * then hides or keeps the current panel according to OpenPanelType, pushes its name on preStack,
 * shows the new panel and records it in curPanel and mPanelDic. CloseCurrentWindow reverses one
 * step: it hides (and optionally destroys) curPanel, pops a name and re-shows the panel registered
 * under it. ShowPanel is the one place visibility changes, and Awake must run before any open
 * because it creates preStack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CommonWorkFlow.UIBase
{
    public class WindowSwitch : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the most recently awoken WindowSwitch is the one reachable here.
        /// </summary>
        public static WindowSwitch instance;

        /// <summary>
        /// Record of one opened panel; OpenWindow builds a fresh one every time a panel is shown.
        /// </summary>
        public class PanelInfo
        {
            public string name;
            public GameObject obj;
            public OpenPanelType type;
            /// <summary>
            /// When true, CloseCurrentWindow destroys obj and drops its name from mPanelDic instead
            /// of only hiding it.
            /// </summary>
            public bool isDestory;
            /// <summary>
            /// View used by ShowPanel; when null, visibility falls back to obj.SetActive.
            /// </summary>
            public BaseView t;

            public PanelInfo()
            {
                this.name = string.Empty;
                this.obj = null;
                this.type = OpenPanelType.Open_Mul;
                this.isDestory = false;
                this.t = null;
            }
        }

        /// <summary>
        /// Tracks the panel just below curPanel in the history, refreshed from the top of preStack
        /// after each close.
        /// </summary>
        private PanelInfo prePanel = null;
        /// <summary>
        /// Panel currently shown; null before the first open and after a close that finds nothing
        /// to return to.
        /// </summary>
        private PanelInfo curPanel = null;

        //存放上一个面板
        private Stack<string> preStack = null;
        /// <summary>
        /// Name to PanelInfo lookup used to restore panels on close. Only the first PanelInfo
        /// registered for a name is kept; later opens replace curPanel but leave this entry, so a
        /// restore uses the type, isDestory and view from that first open.
        /// </summary>
        private Dictionary<string, PanelInfo> mPanelDic = new Dictionary<string, PanelInfo>();

        void Awake()
        {
            instance = this;
            // preStack is created here, so this component must have awoken before any panel is
            // opened.
            preStack = new Stack<string>();
        }

        //针对每一个面板  不重复打开和关闭 第一次打开时关闭上一个面板 并记录上一个面板在栈里
        //点击关闭按钮时  关闭面板 并打开上个面板 点击的面板继续点击继续打开 类似二级三级目录
        //此方法仅限切换面板（这个面板有返回上个按钮）到其他面板（这个面板没有返回上个按钮）

        // openType：
        //Open_Mul  1:针对多个页面叠加不影响 2:隐藏另一个相同的面板
        //Open_Single  1:隐藏另一个相同的面板  2:关闭之前界面及之前的栈信息
        //Open_NotDisable     1:不关闭打开的界面  2:隐藏另一个相同的面板
        public T OpenWindow<T>(string name, string path, OpenPanelType openType = OpenPanelType.Open_Mul, bool isNeedOcclusion = true, Transform parent = null, bool isdestory = false) where T : BaseView
        {
            // Default parent is the PanelManager UI root, and panels are looked up by name
            // directly under it.
            if (parent == null)
            {
                parent = PanelManager.instance.UITransform;
            }
            T view = null;
            // Find matches a direct child by name, so a panel opened before is reused instead of
            // instantiated again.
            Transform ctrl = parent.Find(name);
            if (ctrl != null)
            {
                // view is still null here, so the component is read from the existing object; it
                // stays null if the object has no T.
                if (view is BaseView)
                    Debug.Log("T is BaseCtrl");
                else
                    view = ctrl.GetComponent<T>();
                // Moving to the last sibling draws the panel above its UGUI siblings.
                ctrl.SetAsLastSibling();
                OpenWindow(ctrl.gameObject, openType, isdestory, view);
                if (view != null)
                {
                    // OnReInit runs after OpenWindow, so it sees the panel already entered and
                    // registered as curPanel.
                    view.OnReInit();
                }
            }
            else
            {
                // The path is relative to a Resources folder; when the instance is not a
                // GameObject nothing opens and null is returned.
                GameObject obj = Instantiate(Resources.Load(path)) as GameObject;
                if (obj != null)
                {
                    // worldPositionStays false keeps the prefab's local layout relative to the new
                    // parent.
                    obj.transform.SetParent(parent, false);
                    // Renaming to name is what lets the next call find this instance with
                    // parent.Find.
                    obj.name = name;
                    obj.transform.SetAsLastSibling();
                    if (view is BaseView)
                        Debug.Log("T is BaseCtrl");
                    else
                    {
                        // A prefab without T gets one added, so a successful instantiate returns a
                        // non-null view.
                        view = obj.GetComponent<T>();
                        if (view == null)
                            view = obj.AddComponent<T>();
                    }
                    OpenWindow(obj, openType, isdestory, view);
                    if (view != null)
                    {
                        view.OnReInit();
                    }
                }
            }
            return view;
        }

        /// <summary>
        /// Applies the history rule for openType, then shows obj and makes it curPanel. Reopening
        /// the panel that is already current pushes nothing, so repeated clicks do not stack
        /// duplicate names.
        /// </summary>
        private void OpenWindow(GameObject obj, OpenPanelType openType, bool isDestory, BaseView t)
        {
            switch (openType)
            {
                // Open_Mul hides the current panel and remembers it, so closing the new panel
                // brings it back.
                case OpenPanelType.Open_Mul:
                    if (curPanel != null)
                    {
                        if (curPanel.name != obj.name)
                        {
                            prePanel = curPanel;
                            preStack.Push(prePanel.name);
                            ShowPanel(curPanel.t, false, curPanel.obj);
                        }
                    }
                    break;
                case OpenPanelType.Open_Single:
                    if (curPanel != null)
                    {
                        if (curPanel.name != obj.name)
                        {
                            prePanel = curPanel;
                            preStack.Push(prePanel.name);
                            ShowPanel(curPanel.t, false, curPanel.obj);
                        }
                    }
                    // After the push, the history is trimmed back to the last BuildFuncPanel entry
                    // or emptied, so closing this panel does not walk back through earlier panels.
                    ClearStack(true);
                    break;
                // Open_Single_WithFunction leaves the history and the previous panel's visibility
                // untouched and only shows obj.
                case OpenPanelType.Open_Single_WithFunction:
                    break;
                case OpenPanelType.Open_NotDisable:
                    //点击关闭按钮时  也不关闭打开的界面 点击的界面继续点击基础打开（不重多打开或关闭之前的面板，类似keepactive=false）
                    if (curPanel != null)
                    {
                        if (curPanel.name != obj.name)
                        {
                            prePanel = curPanel;
                            // The previous panel is pushed but not hidden, so it stays visible
                            // beneath and is shown again through ShowPanel on close.
                            preStack.Push(prePanel.name);
                        }
                    }
                    break;
                default:
                    break;
            }
            ShowPanel(t, true, obj);
            curPanel = new PanelInfo();
            curPanel.name = obj.name;
            curPanel.obj = obj;
            curPanel.type = openType;
            curPanel.isDestory = isDestory;
            curPanel.t = t;
            if (!mPanelDic.ContainsKey(curPanel.name))
            {
                mPanelDic.Add(curPanel.name, curPanel);
            }
        }

        /// <summary>
        /// Opens and immediately closes a panel: the panel is set up, then CloseCurrentWindow hides
        /// it and restores whatever the history now has on top. With Open_Single, the trimmed stack
        /// decides what comes back.
        /// </summary>
        public void PreOpenWindow(GameObject obj, OpenPanelType openType, bool isDestory, BaseView t)
        {
            OpenWindow(obj, openType, isDestory, t);
            CloseCurrentWindow();
        }

        /// <summary>
        /// Same lookup-or-instantiate path as OpenWindow&lt;T&gt;, but routed through PreOpenWindow
        /// and returning nothing; OnReInit still runs after the panel has been closed again.
        /// </summary>
        public void PerOpenWindow<T>(string name, string path, OpenPanelType openType = OpenPanelType.Open_Mul, Transform parent = null, bool isDestory = false) where T : BaseView
        {
            if (parent == null)
            {
                parent = PanelManager.instance.UITransform;
            }
            T view = null;
            Transform ctrl = parent.Find(name);
            if (ctrl != null)
            {
                if (view is BaseView)
                    Debug.Log("T is BaseCtrl");
                else
                    view = ctrl.GetComponent<T>();
                ctrl.SetAsLastSibling();
                PreOpenWindow(ctrl.gameObject, openType, isDestory, view);
                if (view != null)
                {
                    view.OnReInit();
                }
            }
            else
            {
                GameObject obj = Instantiate(Resources.Load(path)) as GameObject;
                if (obj != null)
                {
                    obj.transform.SetParent(parent, false);
                    obj.name = name;
                    obj.transform.SetAsLastSibling();
                    if (view is BaseView)
                        Debug.Log("T is BaseCtrl");
                    else
                    {
                        view = obj.GetComponent<T>();
                        if (view == null)
                            view = obj.AddComponent<T>();
                    }
                    PreOpenWindow(obj, openType, isDestory, view);
                    if (view != null)
                    {
                        view.OnReInit();
                    }
                }
            }
        }

        /// <summary>
        /// Closes up to count panels, stopping early once no panel is current. Example: count 2
        /// with history [A] under current B closes B and shows A, then closes A and leaves nothing
        /// current.
        /// </summary>
        public void CloseSomePanel(int count = 2)
        {
            int current = count;
            while (current > 0 && curPanel != null)
            {
                current--;
                CloseCurrentWindow();
            }
        }

        /// <summary>
        /// Empties the history first, so the single CloseCurrentWindow finds nothing to pop and
        /// curPanel ends null. Panels lower in the history keep whatever visibility they already
        /// had.
        /// </summary>
        public void CloseAllWindow()
        {
            prePanel = null;
            preStack.Clear();
            CloseCurrentWindow();
        }

        /// <summary>
        /// Undoes one open. Example: history [A, B] with C current hides C, pops B into curPanel
        /// and shows it, and sets prePanel to A. A popped name missing from mPanelDic, or an empty
        /// stack, leaves nothing current.
        /// </summary>
        public void CloseCurrentWindow()
        {
            if (curPanel != null)
            {
                ShowPanel(curPanel.t, false, curPanel.obj);
                // Destroyed panels leave mPanelDic, so a later OpenWindow<T> instantiates them
                // again.
                if (curPanel.isDestory)
                {
                    if (mPanelDic.ContainsKey(curPanel.name))
                    {
                        mPanelDic.Remove(curPanel.name);
                    }
                    Destroy(curPanel.obj);
                    curPanel.obj=null;
                    curPanel = null;
                }
                string preName = PopStack();
                prePanel = GetPreObj();
                if (!string.IsNullOrEmpty(preName) && mPanelDic.ContainsKey(preName))
                {
                    curPanel = mPanelDic[preName];
                    ShowPanel(curPanel.t, true, curPanel.obj);
                    // OnReInit goes through GetComponent<BaseView> on the object rather than
                    // through the stored t.
                    BaseView baseCtrl = curPanel.obj.GetComponent<BaseView>();
                    if (baseCtrl != null)
                    {
                        baseCtrl.OnReInit();
                    }
                }
                else
                    curPanel = null;
            }
        }

        /// <summary>
        /// When a view exists, it alone decides what showing means (OnEnter or OnExit), and the
        /// GameObject's active state is not touched.
        /// </summary>
        private void ShowPanel(BaseView t, bool isShow, GameObject obj)
        {
            if (t != null)
            {
                if (isShow)
                    t.OnEnter();
                else
                    t.OnExit();
            }
            else
            {
                obj.SetActive(isShow);
            }
        }

        /// <summary>
        /// With saveBuilding, pops entries from the top until BuildFuncPanel is reached; that entry
        /// stays as the new top and becomes prePanel. Example: [A, BuildFuncPanel, B] with B on top
        /// pops B and stops. An empty name on top clears everything, and without BuildFuncPanel the
        /// stack ends empty.
        /// </summary>
        private void ClearStack(bool saveBuilding)
        {
            if (saveBuilding)
            {
                string preName = string.Empty;
                while (preStack != null && preStack.Count > 0)
                {
                    preName = preStack.Peek();
                    if (!string.IsNullOrEmpty(preName))
                    {
                        if (preName != "BuildFuncPanel")
                        {
                            preStack.Pop();
                        }
                        else
                        {
                            if (mPanelDic.ContainsKey(preName))
                            {
                                prePanel = mPanelDic[preName];
                            }
                            else
                            {
                                prePanel = null;
                            }
                            break;
                        }
                    }
                    else
                    {
                        prePanel = null;
                        preStack.Clear();
                        break;
                    }
                }
            }
            else
            {
                prePanel = null;
                preStack.Clear();
            }
        }

        /// <summary>
        /// Returns string.Empty instead of throwing when the history is empty; callers treat an
        /// empty name as nothing to restore.
        /// </summary>
        string PopStack()
        {
            if (preStack != null && preStack.Count > 0)
            {
                return preStack.Pop();
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Looks up the panel named on top of the history without removing it; null when no entry
        /// is registered under that name.
        /// </summary>
        PanelInfo GetPreObj()
        {
            string panelName = PeekStack();
            if (mPanelDic.ContainsKey(panelName))
            {
                return mPanelDic[panelName];
            }
            return null;
        }

        private string PeekStack()
        {
            if (preStack != null && preStack.Count > 0)
            {
                return preStack.Peek();
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
