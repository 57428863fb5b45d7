/*
 * A singleton MonoBehaviour that loads every scene in sceneNameList additively and then merges
 * their duplicate UI roots into the objects referenced by uiSystem and uiCamera. LoadScenes starts
 * one loading coroutine per scene. Update polls until every operation is done, raises
 * Event_ScenesLoadFinish and starts MergeScenes, which raises Event_ScenesMergeFinish when it
 * finishes. Load and merge progress drive the yellow bar's width. LoadLoadingAtlas and HideLoading
 * manage the loading-screen sprites. The static accessors read instance, which Awake sets, so they
 * need Awake to have run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class SceneManager : MonoBehaviour
{
    public System.Action Event_ScenesLoadFinish;
    public System.Action Event_ScenesMergeFinish;
    /// <summary>
    /// Assigned in Awake; every static accessor below dereferences it.
    /// </summary>
    public static SceneManager instance;

    public static SceneManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Starts as an empty delegate so it can be invoked without a null check.
    /// </summary>
    public System.Action Event_ScenesMergeUpdated = () => { };
    public System.Action Event_ScenesLoadUpdated = () => { };

    public UISprite loading;
    public UISprite whiteSprite;
    public UISprite yellowSprite;

    public GameObject uiSystem = null;
    public GameObject uiCamera = null;

    /// <summary>
    /// Filled by LoadOneScene; Update does nothing until it holds one operation per scene name.
    /// </summary>
    private List<AsyncOperation> loadingPool = new List<AsyncOperation>();       // 异步加载的池子
    private AssetBundle assetBundle;

    /// <summary>
    /// LoadScenes resets this to 0, and each LoadOneScene adds 1 before its first yield. By the
    /// time LoadScenes returns, it equals the 43 scene names.
    /// </summary>
    int totalLoadedSceneCount = 50;
    bool sceneLoaded = false;
    bool sceneMerged = false;
    
    private int currentLoadedSceneCount = 0;
    public static int TotalLoadedSceneCount { get { return instance.totalLoadedSceneCount; } }
    
    private int totalMergedSceneCount = 0;
    public static int TotalMergedSceneCount { get { return instance.totalMergedSceneCount; } }
    
    public static int CurrentLoadedSceneCount { get { return instance.currentLoadedSceneCount; } }
    private int currentMergedSceneCount = 0;
    public static int CurrentMergedSceneCount { get { return instance.currentMergedSceneCount; } }

    public static bool SceneMerged{get{return instance.sceneMerged;}}

    /// <summary>
    /// Every entry is loaded additively by name, in this order.
    /// </summary>
    private string[] sceneNameList =
    {
        "CityDetailUIScene",
        "CityLevelUpUIScene",
        "ActivityUIScene",
        "ArmyGroupUIScene",
        "ArmyInfoUIScene",
        "ArmyTrainingUIScene",
        "ArmyTrainChoosingUIScene",
        "ArmyAcademyUIScene",
        "AttackCityUIScene",
        "AltarUIScene",
        "BattleUIScene",
        "BuildingUIScene",
        "CityUIScene",
        "ExchangeUIScene",
        "ExclusiveShopUIScene",
        "FactionBattleUIScene",
        "FamilyUIScene",
        "GiftBagUIScene",
        "TaskUIScene",
        "HeroChoosingUIScene",
        "HeroDetailUIScene",
        "HeroUIScene",
        "HeroGroupUIScene",
        "HeroTrainingUIScene",
        "HeadIconChoosingUIScene",
        "MailUIScene",
        "MainUIScene",
        "MarketUIScene",
        "PlayerInfoUIScene",
        "PopulationUIScene",
        "PreBattleScene",
        "RankingUIScene",
        "RechargeActivityUIScene",
        "RechargeActivity2UIScene",
        "RechargeUIScene",
        "SecretShopUIScene",
        "TournamentUIScene",
        "VassalsUIScene",
        "VipUIScene",
        "WorkshopUIScene",
        "WorldMapUIScene",
        "WorldChatUIScene",
        "FactionBattleShopUIScene",
    };

    void Awake()
    {
        instance = this;
        this.Event_ScenesLoadUpdated += UpdateYellowSprite;
        this.Event_ScenesMergeUpdated += UpdateYellowSprite;
    }

    void Start()
    {
    }

    void Update()
    {
        // Skips polling until all operations have been registered.
        if (this.loadingPool.Count != sceneNameList.Length) return;
        // The sceneLoaded flag makes the finish event and the merge start happen once.
        if (!this.sceneLoaded && this.IsAllSceneLoaded())
        {
            this.sceneLoaded = true;
            Debug.Log("加载场景完成");

            if (Event_ScenesLoadFinish != null)
            {
                this.Event_ScenesLoadFinish();
            }
            StartCoroutine(MergeScenes());
        }
    }

    public void LoadScenes()
    {
        Debug.Log("加载文本信息");
        DataManager.GetTextDatas(true);
        GameSystem.Instance.Init();
        
        Debug.Log("开始加载场景");
        GameManager.Phase = GamePhase.InitGameScene;
        totalLoadedSceneCount = 0;
        for (int i = 0; i < this.sceneNameList.Length; ++i)
        {
            this.StartCoroutine(this.LoadOneScene(this.sceneNameList[i]));
        }
    }

    private IEnumerator LoadOneScene(string sceneName)
    {
        totalLoadedSceneCount += 1;
        AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
        this.loadingPool.Add(async);
        yield return async;
    }

    bool IsAllSceneLoaded()
    {
        bool loadStatus = true;
        int currentLoadedCount = 0;

        foreach (AsyncOperation op in loadingPool)
        {                      
            // The result is true only if every operation is done. The update event fires once per
            // finished operation on every call, so it repeats each frame until loading completes.
            loadStatus &= op.isDone;
            if (op.isDone)
            {
                currentLoadedCount += 1;
                this.Event_ScenesLoadUpdated.Invoke();
            }
        }
        Debug.Log(string.Format("已加载场景：{0}/{1}", currentLoadedCount.ToString(), this.loadingPool.Count.ToString()));
        currentLoadedSceneCount = currentLoadedCount;
        return loadStatus;
    }

    IEnumerator MergeScenes()
    {
        Debug.Log("开始合并场景");
        // Takes a snapshot of all objects. Copies destroyed during the loop compare equal to null
        // under Unity's rules, which is why each entry is checked against null.
        GameObject[] allObjects = GameObject.FindObjectsOfType<GameObject>();
        int mergedCameraCount = 0;
        foreach (GameObject gb in allObjects)
        {
            // Any other object named like uiSystem is a copy from an additive scene. Its children
            // are moved under uiSystem, always taking child 0 because each move shrinks the list,
            // and then its root is destroyed.
            if (gb != null && gb.name.Equals(this.uiSystem.name))
            {
                if (gb != this.uiSystem)
                {
                    currentMergedSceneCount += 1;
                    this.Event_ScenesMergeUpdated();

                    while (gb.transform.childCount > 0)
                    {

                        gb.transform.GetChild(0).parent = this.uiSystem.transform;
                    }

                    GameObject.DestroyImmediate(NGUITools.GetRoot(gb));
                }
            }

            if (gb != null && gb.name.Equals(this.uiCamera.name))
            {
                if (gb != this.uiCamera.gameObject)
                {

                    // For each layer under a camera copy, the layer with the same name under
                    // uiCamera is found. Its children are moved there one at a time, taking child
                    // 0 and resetting scale to one.
                    for (int i = 0; i < gb.transform.childCount; i++)
                    {
                        Transform layerTransform = gb.transform.GetChild(i);
                        Transform targetLayerTransform = this.uiCamera.transform.FindChild(layerTransform.name);
                        int childCount = layerTransform.childCount;
                        for (int j = 0; j < childCount; j++)
                        {

                            Transform layerChild = layerTransform.GetChild(0);
                            layerChild.transform.parent = targetLayerTransform;
                            layerChild.transform.localScale = Vector3.one;

                        }
                    }

                    GameObject.DestroyImmediate(NGUITools.GetRoot(gb));

                    // Yields a frame after every third merged camera copy to spread the work
                    // across frames.
                    if (++mergedCameraCount > 2)
                    {
                        mergedCameraCount = 0;
                        yield return 0;
                    }
                }
            }
        }

        // Marks the merge done even when no finish listener is attached; the log and event need a
        // listener.
        this.sceneMerged = true;
        if (Event_ScenesMergeFinish != null)
        {
            Debug.Log("合并场景完成");
            Event_ScenesMergeFinish();
        }


    }

    public void LoadLoadingAtlas()
    {
        ArtResManager.LoadAtlasRes(ArtResManager.Login_Res_Path, new ArtResManager.LoadBundleFinishedHandler(BundleRequestFinished));
    }

    //load atlas end
    void BundleRequestFinished(string error, string text, AssetBundle recieveBundle)
    {
        Debug.Log(error);
        Debug.Log(text);
        assetBundle = recieveBundle;
        if (assetBundle == null)
        {
            Debug.LogError("Load asset bundle error!");
            return;
        }
        // Takes the UIAtlas from the bundle's "Login" prefab and assigns it to the loading sprite.
        GameObject atlasObj = assetBundle.Load("Login", typeof(GameObject)) as GameObject;
        loading.atlas = atlasObj.GetComponent<UIAtlas>();
    }

    public static void HideLoading()
    {
        // Fades the loading sprite out over 0.6 s and deactivates it when done. The white sprite
        // is forced to full alpha and faded out over 0.35 s with ease-out, and the yellow bar is
        // hidden at once.
        TweenAlpha loadingFade = TweenAlpha.Begin(Instance.loading.gameObject, 0.6f, 0);
        loadingFade.enabled = true;
        loadingFade.PlayForward();
        EventDelegate.Add(loadingFade.onFinished, () =>
        {
            Instance.loading.gameObject.SetActive(false);
        }, true);
        Instance.whiteSprite.alpha = 1;
        TweenAlpha whiteFade = TweenAlpha.Begin(Instance.whiteSprite.gameObject, 0.35f, 0);
        whiteFade.method = UITweener.Method.EaseOut;
        EventDelegate.Add(whiteFade.onFinished, () =>
        {
            Instance.whiteSprite.gameObject.SetActive(false);
        }, true);
        
        Instance.yellowSprite.gameObject.SetActive(false);
    }

    void UpdateYellowSprite()
    {
        // Loading fills half of the 720-wide bar and merging fills the rest. With 43 of 43 loaded
        // and none merged, t = 43 / 43 × 0.5 = 0.5, giving 360. Mathf.Lerp clamps t to 0..1.
        yellowSprite.width = System.Convert.ToInt32(Mathf.Lerp(0, 720, System.Convert.ToSingle(CurrentLoadedSceneCount + CurrentMergedSceneCount) / TotalLoadedSceneCount * 0.5f));
    }
}
