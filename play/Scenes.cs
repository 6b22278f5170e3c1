/*
 * The two scenes of the game, as the Unity scenes held them: what objects there are, their
 * components and the references between them. The start registers them; the tests build them
 * the same way. Objects made here are scene objects (strict); parts that came from prefabs are
 * instantiated from Resources.
 */
using System;
using CommonWorkFlow.UIBase;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    public const string Loading = "LoadingScene";
    public const string Main = "GameMainScreen";

    /// <summary>
    /// World units per screen pixel: the camera shows the screen's height as 10 units, and the
    /// canvas is scaled to match, so UI positions and world positions agree.
    /// </summary>
    public const float UnitsPerPixel = 1f / 192f;

    /// <summary>
    /// Layers, as the project's settings named them: taps hit layer 10 (the blocks); balls and
    /// bullets pass through each other.
    /// </summary>
    public const int BallLayer = 8;
    public const int BulletLayer = 9;

    public static void Register()
    {
        SceneManager.Register(Loading, BuildLoading);
        SceneManager.Register(Main, BuildMain);
        Physics2D.IgnoreLayerCollision(BallLayer, BallLayer);
        Physics2D.IgnoreLayerCollision(BallLayer, BulletLayer);
        Physics2D.IgnoreLayerCollision(BulletLayer, BulletLayer);
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    static void BuildLoading()
    {
        Transform canvas = MakeCanvas().transform;
        var loading = Make("Loading", canvas, typeof(LoadingScene)).GetComponent<LoadingScene>();
        loading.Image = Make("Image", loading.transform, typeof(Image)).GetComponent<Image>();
        loading.mySlider = Make("Slider", loading.transform, typeof(Slider)).GetComponent<Slider>();
        loading.m_LerpCurve = AnimationCurve.Linear(0f, 0f, 3f, 1f);
    }

    static GameObject MakeCanvas()
    {
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        Camera.main.transform.position = new Vector3(0f, 0f, -10f);
        Camera.main.orthographicSize = Screen.height * UnitsPerPixel / 2f;
        Make("EventSystem", null, typeof(EventSystem));
        GameObject canvas = Make("Canvas", null);
        canvas.transform.localScale = Vector3.one * UnitsPerPixel;
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas;
    }

    static void BuildMain()
    {
        GameObject canvas = MakeCanvas();
        canvas.AddComponent<PanelManager>();
        canvas.AddComponent<WindowSwitch>();
        Make("Popups", canvas.transform);

        GameObject world = Make("WorldRoot", null);
        GameObject controller = Make("GameController", null, typeof(SwitchData), typeof(DataManager), typeof(AudioSource), typeof(Purchaser), typeof(WebRequestMonitor));
        var awardTip = Object.Instantiate(Resources.Load<UIAwardTip>("Prefabs/UI/UIAwardTip"), canvas.transform);
        awardTip.name = "UIAwardTip";
        awardTip.gameObject.SetActive(false);
        var game = controller.AddComponent<GameController>();
        game._worldRoot = world.AddComponent<WorldRoot>();
        game.awardTip = awardTip;
        game.audioCtrl = controller.GetComponent<AudioSource>();

        WorldRoot root = game._worldRoot;
        root._SquarList = Make("SquarList", world.transform);
        root._BallList = Make("BallList", world.transform);
        root._BigBallList = Make("_BigBallList", world.transform);
        root.m_GoldEffectObj = Make("GoldEffect", world.transform).transform;
        root.m_GoldEffectPrefab = Resources.Load<GoldEffectBezier>("Prefabs/Effect/GoldEffect");
        root.m_DiamondsEffectObj = Make("DiamondsEffect", world.transform).transform;
        root.m_DiamondsEffectPrefab = Resources.Load<CommonWorkFlow.BezierBase>("Prefabs/Effect/DiamondEffect");
        root.m_BounsSuqare = Object.Instantiate(Resources.Load<BonusSquare>("Prefabs/SquarePrefabs/BonusSquare"), world.transform).transform;
        root.m_BounsSuqare.gameObject.SetActive(false);
        root.m_FrozenStar = Object.Instantiate(Resources.Load<FrozenStar>("Prefabs/SquarePrefabs/FrozenStar"), world.transform);
        root.m_Tips = Object.Instantiate(Resources.Load<Transform>("Prefabs/Effect/Finger"), world.transform);
        root._BulletManager = Make("BulletManager", world.transform, typeof(BulletManager)).GetComponent<BulletManager>();
        root.tatter_boomPre = Resources.Load<ParticleSystem>("Prefabs/Effect/TatterBoom");
        root.tatter_boomParent = Make("TatterBoom", world.transform).transform;
    }
}
