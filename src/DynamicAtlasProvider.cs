/*
 * Loads UI sprite atlases from asset bundles on demand and unloads them when no visible object
 * needs them. DynamicAtlasProvider is a lazily created singleton. It fills static tables of bundle
 * paths and names and makes one DynamicAtlasLoader per atlas. Its Provide methods wrap a
 * GameObject and its UISprites in GameObjectWithDynamicSprites and register the wrapper with the
 * matching loader. Each loader counts the objects using it, queues them while its bundle loads,
 * sets their sprites when the atlas arrives, and schedules an unload after the last object leaves.
 * Prefabs and single sprites follow their object's active and destroyed events, while pages are
 * provided and cancelled by explicit calls.
 */
using SimpleJson;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class GameObjectWithDynamicSprites
{
	public UnityEngine.GameObject gameObject;
	public UISprite[] sprites;
	public DynamicAtlasLoader Loader;
	public System.Action OnAtlasLoadFinish;

	/// <summary>
	/// Becoming active registers the wrapper with the loader and may start a load. Becoming
	/// inactive releases it, which can schedule an unload.
	/// </summary>
	public void OnGameObjectActiveChanged(bool visible)
	{
		if (visible)
			Loader.ProvideAtlas(this);
		else
			Loader.CancelProvideAtlas(this);
	}

	/// <summary>
	/// An inactive object was already released through OnGameObjectActiveChanged, so only an active
	/// one is cancelled here.
	/// </summary>
	public void OnGameObjectDestroyed()
	{
		if (gameObject.activeInHierarchy)
			Loader.CancelProvideAtlas(this);
		// A single-sprite wrapper's object is not in prefabObjectDict, so for it this removal does
		// nothing.
		DynamicAtlasProvider.prefabObjectDict.Remove(gameObject);
	}
}

/// <summary>
/// Owns one atlas: the loaded bundle, the UIAtlas taken from it, and which objects use it or wait
/// for it.
/// </summary>
public class DynamicAtlasLoader
{
	bool mCanLoad; //只有游戏进入到主界面之后，且所有功能都加载完成了，才能获取到资源, 只有这样才能确保内存是充裕的
	DynamicAtlasEnum mAtlasEnum;
	UIAtlas mAtlas;
	AssetBundle mAssetBundle;
	string mResPath;
	string mResName;
	bool mEnableDynamicLoad = true; //允许按需求加载图集
	/// <summary>
	/// isLoading blocks a second bundle request while one is still pending.
	/// </summary>
	bool isLoading;
	bool needLoad;
	/// <summary>
	/// Objects registered while mAtlas was null. The list is emptied once the atlas arrives and
	/// their sprites are set.
	/// </summary>
	List<GameObjectWithDynamicSprites> mObjectWaitForAtlasList = new List<GameObjectWithDynamicSprites>();
	Dictionary<UnityEngine.GameObject, GameObjectWithDynamicSprites> mObjectsUsingAtlasDict = new Dictionary<GameObject, GameObjectWithDynamicSprites>(); //所有调用了该Atlas的物体

	public DynamicAtlasLoader(DynamicAtlasEnum whichAtlas, bool enableLoadWhenPageNotReady = false)
	{
		mAtlasEnum = whichAtlas;
		// A missing entry leaves the path or name null and only logs a warning.
		if (!DynamicAtlasProvider.atlasToResPathDict.TryGetValue(mAtlasEnum, out mResPath))
		{
			Debug.LogWarning(">>>>>DynamicAtlasLoader : Can not find Res Path : " + mAtlasEnum);
		}
		if (!DynamicAtlasProvider.atlasToResNameDict.TryGetValue(mAtlasEnum, out mResName))
		{
			Debug.LogWarning(">>>>>DynamicAtlasLoader : Can not find Res Name : " + mAtlasEnum);
		}
		// Only a loader built before the right scene and state subscribes to the events below.
		// Those events only update mCanLoad and start no load themselves, so queued objects wait
		// for the next ProvideAtlas or ForceLoadAtlasAndRefreshSprites.
		if (enableLoadWhenPageNotReady)
			mCanLoad = true;
		else
		{
			mCanLoad = CheckIfCanLoad();
			if (!mCanLoad)
			{
				SceneManager.Instance.Event_ScenesMergeFinish += () =>
				{
					mCanLoad = CheckIfCanLoad();
				};
				GameManager.Instance.Event_StateChanged += (GameManager.State a) =>
				{
					mCanLoad = CheckIfCanLoad();
				};
			}
		}
	}

	/// <summary>
	/// 是否允许动态加载
	/// </summary>
	public bool EnableDynamicLoad
	{
		get { return mEnableDynamicLoad; }
		// Disabling dynamic loading keeps the atlas resident: it loads at once if allowed, and
		// CancelProvideAtlas stops unloading it. Re-enabling unloads straight away if no object
		// uses the atlas. Setting the same value does nothing.
		set 
		{
			var old = mEnableDynamicLoad;
			mEnableDynamicLoad = value;
			if (old != mEnableDynamicLoad)
			{ 
				if (!mEnableDynamicLoad)
				{ 
					if (mCanLoad)
						LoadAtlas();
				}
				else
				{
					if (mObjectsUsingAtlasDict.Count <= 0) //当前没有物体使用图集，则卸载掉
					{
						UnloadAtlas();
					}
				}
			}
		}
	}

	public UIAtlas Atlas
	{
		get { return mAtlas; }
	}

	bool CheckIfCanLoad()
	{
		// True only once scenes are merged and the game state is EnterGame.
		return SceneManager.SceneMerged && GameManager.GameState == GameManager.State.EnterGame;
	}

	/// <summary>
	/// The dictionary is keyed by GameObject, so an object already registered only gets its
	/// callback again, with no sprite refresh or load.
	/// </summary>
	public void ProvideAtlas(GameObjectWithDynamicSprites whichObject)
	{
		if (!mObjectsUsingAtlasDict.ContainsKey(whichObject.gameObject))
		{ 
			mObjectsUsingAtlasDict.Add(whichObject.gameObject, whichObject);
		}
		else
		{
			if(null != whichObject.OnAtlasLoadFinish)
			{
				whichObject.OnAtlasLoadFinish();
			}
			return;
		}
		if (mAtlas != null)
		{
			RefreshSprites(whichObject);
			if(null != whichObject.OnAtlasLoadFinish)
			{
				whichObject.OnAtlasLoadFinish();
			}

		}
		else
		{
			// Queued objects get their sprites and callback from RefreshSpritesAfterAtlasLoaded.
			// If loading is not yet allowed, they stay in the queue.
			mObjectWaitForAtlasList.Add(whichObject);
			if (mCanLoad)
				LoadAtlas();
		}
	}

	//该取消主动调用, 只有在对象失效, 或者手动结束使用时调用
	public void CancelProvideAtlas(GameObjectWithDynamicSprites whichObject)
	{
		mObjectsUsingAtlasDict.Remove(whichObject.gameObject);
		mObjectWaitForAtlasList.Remove(whichObject);
		// Unloading is considered only when the last user leaves and dynamic loading is enabled.
		if (mObjectsUsingAtlasDict.Count <= 0 && mEnableDynamicLoad)
		{ 
			if (!GOLib.Tool.CoroutineTool.HasDestroyed)
			{
				GOLib.Tool.CoroutineTool.DoCoroutine(StartUnloadAtlas());
			}
			else
			{
				//游戏退出时卸载
				UnloadAtlas();
			}
		}
	}

	public void ForceLoadAtlasAndRefreshSprites()
	{
		if (mCanLoad)
		{
			LoadAtlas();
		}
	}

	/// <summary>
	/// The count is checked again after the wait, so an object provided in between keeps the atlas
	/// loaded.
	/// </summary>
	IEnumerator StartUnloadAtlas()
	{
		yield return 0; //这里延迟一帧是为了处理本身存在一张图需要特殊处理的风格, 然后又需要从多张图片都能处理的风格, 避免同一个物体2次触发加载与卸载
		yield return 0;
		if (mObjectsUsingAtlasDict.Count <= 0) //当前没有物体使用图集，则卸载掉
		{
			UnloadAtlas();
		}
	}


	void RefreshSprites(GameObjectWithDynamicSprites whichObject)
	{
		// Null objects and empty sprite arrays are skipped. If the first sprite already points at
		// this atlas, the whole array is treated as done.
		if (whichObject != null && whichObject.sprites != null && whichObject.sprites.Length > 0)
		{
            if (whichObject.sprites[0].atlas == mAtlas)
            {
                return;
            }
		}
		else
		{
			return;
		}
        for(int i = 0; i < whichObject.sprites.Length; ++i)
        {
            if(whichObject.sprites[i] != null)
                whichObject.sprites[i].atlas = mAtlas;
        }
	}


	void LoadAtlas()
	{
		// needLoad holds the latest intent. UnloadAtlas clears it, so a bundle that arrives after
		// an unload is unloaded at once.
		needLoad = true;
		// A request already in flight reads the updated needLoad when it returns, so no second
		// request is started.
		if (isLoading)
			return;
		//Load Atlas
		if (mAssetBundle == null)
		{
			// With a bundle already held nothing is requested, because mAtlas is set together with
			// it.
			isLoading = true;
			ArtResManager.LoadAtlasRes(mResPath, BundleRequestFinished);
		}
	}

	void BundleRequestFinished(string error, string text, AssetBundle recieveBundle)
	{
		isLoading = false;
		if (!needLoad)
		{
			if (recieveBundle != null)
				ArtResManager.UnloadAtlasRes(mResPath, recieveBundle, true);
			return;
		}
		mAssetBundle = recieveBundle;			
		// A failed load logs a warning and leaves waiting objects queued. mAssetBundle stays null,
		// so a later LoadAtlas asks again.
		if (mAssetBundle == null)
		{
			Debug.LogWarning("BundleRequestFinished : Error : " + error + "  " + mAtlasEnum);
			return;
		}
		// The atlas is the UIAtlas component on the prefab named mResName inside the bundle.
		var objAtlas = mAssetBundle.Load(mResName, typeof(GameObject)) as GameObject;
		mAtlas = objAtlas.GetComponent<UIAtlas>();
		RefreshSpritesAfterAtlasLoaded();
	}

	void RefreshSpritesAfterAtlasLoaded()
	{
		for (int i = 0; i < mObjectWaitForAtlasList.Count; i++)
		{
			RefreshSprites(mObjectWaitForAtlasList[i]);

			if (null != mObjectWaitForAtlasList[i].OnAtlasLoadFinish)
			{
				mObjectWaitForAtlasList[i].OnAtlasLoadFinish();
			}
		}

		// Cleared only after every queued object has been refreshed and called back.
		mObjectWaitForAtlasList.Clear();
	}

	//该取消动态调用, 需要手动指定
	void UnloadAtlas()
	{
		needLoad = false;
		if (mAssetBundle != null)
		{
			ArtResManager.UnloadAtlasRes(mResPath, mAssetBundle, true);
			mAssetBundle = null;
		}
		mAtlas = null;
	}
}

public class DynamicAtlasProvider
{
	static DynamicAtlasProvider instance = null;

	//某个图集对应的路径
	public static Dictionary<DynamicAtlasEnum, string> atlasToResPathDict = new Dictionary<DynamicAtlasEnum, string>();
	//某个图集的名字
	public static Dictionary<DynamicAtlasEnum, string> atlasToResNameDict = new Dictionary<DynamicAtlasEnum, string>();
	//图集名字对应的枚举
	public static Dictionary<string, DynamicAtlasEnum> atlasNameToEnumDict = null;
	//所有图集的加载器
	public static Dictionary<DynamicAtlasEnum, DynamicAtlasLoader> atlasLoaderDict = new Dictionary<DynamicAtlasEnum, DynamicAtlasLoader>();

	//图集加载的对象, 通常面板少，都有动态图集，尽量用一张图集
	public static Dictionary<GameObject, Dictionary<DynamicAtlasEnum, GameObjectWithDynamicSprites>> pageObjectDict = new Dictionary<GameObject,Dictionary<DynamicAtlasEnum,GameObjectWithDynamicSprites>>(); //面板对象及该面板用到的图集
	//通常预设体，都有自己在用的图集
	public static Dictionary<GameObject, GameObjectWithDynamicSprites> prefabObjectDict = new Dictionary<GameObject, GameObjectWithDynamicSprites>();//对应预设体对象，预设体只有一张图集，但是有多个块
	//通常独立图片, 通常在预设体里面的就不调用了
	public static Dictionary<GameObject, GameObjectWithDynamicSprites> spriteObjectDict = new Dictionary<GameObject, GameObjectWithDynamicSprites>();//对应图片对象，图片使用独立的图集

	/// <summary>
	/// Fills the static tables with Dictionary.Add, which throws on a duplicate key, so only one
	/// instance can be built; Instance creates it once.
	/// </summary>
	public DynamicAtlasProvider()
	{
		//对应图集路径
		atlasToResPathDict.Add(DynamicAtlasEnum.Login, ArtResManager.Login_Res_Path);
		atlasToResPathDict.Add(DynamicAtlasEnum.Activity, ArtResManager.Activity_Res_Path);
		atlasToResPathDict.Add(DynamicAtlasEnum.Building, ArtResManager.Building_Res_Path);
		atlasToResPathDict.Add(DynamicAtlasEnum.LessUsed, ArtResManager.LessUsed_Res_Path);
		atlasToResPathDict.Add(DynamicAtlasEnum.Family, ArtResManager.Family_Res_Path);
		atlasToResPathDict.Add(DynamicAtlasEnum.WorldMap, ArtResManager.World_Map_Res_Path);
		atlasToResPathDict.Add(DynamicAtlasEnum.City, ArtResManager.City_Res_Path);
		atlasToResPathDict.Add(DynamicAtlasEnum.AttackCity, ArtResManager.AttackCity_Res_Path);
		atlasToResPathDict.Add(DynamicAtlasEnum.Faction, ArtResManager.Faction_Res_Path);

		//对应图集的名字
		atlasToResNameDict.Add(DynamicAtlasEnum.Login, "Login"); 
		atlasToResNameDict.Add(DynamicAtlasEnum.Activity, "Activity");
		atlasToResNameDict.Add(DynamicAtlasEnum.Building, "Building");
		atlasToResNameDict.Add(DynamicAtlasEnum.LessUsed, "LessUsed");
		atlasToResNameDict.Add(DynamicAtlasEnum.Family, "Family");
		atlasToResNameDict.Add(DynamicAtlasEnum.WorldMap, "WorldMap");
		atlasToResNameDict.Add(DynamicAtlasEnum.City, "City");
		atlasToResNameDict.Add(DynamicAtlasEnum.AttackCity, "AttackCity");
		atlasToResNameDict.Add(DynamicAtlasEnum.Faction, "Faction");

		//所有图集的加载器
		foreach (var item in atlasToResPathDict)
		{
			var loader = new DynamicAtlasLoader(item.Key, item.Key == DynamicAtlasEnum.Login); //Login的在内存足够的时候会提前加载，保证高质量,但是game scene的内存不够
			atlasLoaderDict.Add(item.Key, loader);
		}
		//建筑图集，暂时禁止释放
		atlasLoaderDict[DynamicAtlasEnum.Building].EnableDynamicLoad = false;
		// Activity is pinned the same way, so its atlas loads on the first allowed request and
		// CancelProvideAtlas never releases it.
		atlasLoaderDict[DynamicAtlasEnum.Activity].EnableDynamicLoad = false;
	}

	public static DynamicAtlasProvider Instance 
	{
		get
		{
			if(instance == null)
				instance = new DynamicAtlasProvider();
			return instance;
		}
	}

	/// <summary>
	/// Names are matched exactly, and any unknown name falls back to Login.
	/// </summary>
	public static DynamicAtlasEnum GetAtlasEnum(string atlasName)
	{
		if (atlasNameToEnumDict == null)
		{ 
			atlasNameToEnumDict = new Dictionary<string, DynamicAtlasEnum>();
			atlasNameToEnumDict.Add("Login", DynamicAtlasEnum.Login);
			atlasNameToEnumDict.Add("Activity", DynamicAtlasEnum.Activity);
			atlasNameToEnumDict.Add("Building", DynamicAtlasEnum.Building);
			atlasNameToEnumDict.Add("LessUsed", DynamicAtlasEnum.LessUsed);
			atlasNameToEnumDict.Add("Family", DynamicAtlasEnum.Family);
			atlasNameToEnumDict.Add("WorldMap", DynamicAtlasEnum.WorldMap);
			atlasNameToEnumDict.Add("City", DynamicAtlasEnum.City);
			atlasNameToEnumDict.Add("AttackCity", DynamicAtlasEnum.AttackCity);
			atlasNameToEnumDict.Add("Faction", DynamicAtlasEnum.Faction);
		}

		if (atlasNameToEnumDict.ContainsKey(atlasName))
		{
			return atlasNameToEnumDict[atlasName];
		}
		return DynamicAtlasEnum.Login;
	}
	
	/// <summary>
	/// The wrapper is not stored in any table; the listener's event handlers hold it and drive
	/// provide and cancel. Only an object active in the hierarchy is provided now, and an inactive
	/// one waits for its activation event.
	/// </summary>
	public void ProvideAtlasForSingleUISprite(DynamicAtlasEnum whichAtlas, UISprite whichSprite)
	{
		if (whichSprite == null)
			return;
		var provideAtlasObj = new GameObjectWithDynamicSprites();
		provideAtlasObj.gameObject = whichSprite.gameObject;
		provideAtlasObj.sprites = new UISprite[]{whichSprite};
		provideAtlasObj.Loader = atlasLoaderDict[whichAtlas];
		var particleListen = whichSprite.gameObject.GetComponent<ParticleActiveListener>();
		if (particleListen == null)
			particleListen = whichSprite.gameObject.AddComponent<ParticleActiveListener>();
		particleListen.Event_ActiveState_Changed += provideAtlasObj.OnGameObjectActiveChanged;
		particleListen.Event_Destroyed += provideAtlasObj.OnGameObjectDestroyed;
		if (whichSprite.gameObject.activeInHierarchy)
			atlasLoaderDict[whichAtlas].ProvideAtlas(provideAtlasObj);
	}

	public void ProvideAtlasForPrefab(DynamicAtlasEnum whichAtlas, UnityEngine.GameObject rootObject, UISprite[] sprites, System.Action LoadFinishCallback = null)
	{
		// A root already in prefabObjectDict is ignored, so its first sprites and callback stay in
		// force until it is destroyed.
		if (rootObject == null || prefabObjectDict.ContainsKey(rootObject))
			return;
		var provideAtlasObj = new GameObjectWithDynamicSprites();
		provideAtlasObj.gameObject = rootObject;
		provideAtlasObj.sprites = sprites;
		provideAtlasObj.Loader = atlasLoaderDict[whichAtlas];
		provideAtlasObj.OnAtlasLoadFinish = LoadFinishCallback;
		prefabObjectDict.Add(rootObject, provideAtlasObj);
		var particleListen = rootObject.GetComponent<ParticleActiveListener>();
		if (particleListen == null)
			particleListen = rootObject.AddComponent<ParticleActiveListener>();
		particleListen.Event_ActiveState_Changed += provideAtlasObj.OnGameObjectActiveChanged;
		particleListen.Event_Destroyed += provideAtlasObj.OnGameObjectDestroyed;
		if (rootObject.activeInHierarchy)
			atlasLoaderDict[whichAtlas].ProvideAtlas(provideAtlasObj);
	}

	/// <summary>
	/// Pages have no listener, so each call here must be balanced by CancelProvideAtlasForPage. The
	/// return value is null while the atlas is still loading, and the callback then fires when the
	/// atlas arrives.
	/// </summary>
	public UIAtlas ProvideAtlasForPage(DynamicAtlasEnum whichAtlas, UnityEngine.GameObject pageObject, UISprite[] sprites, System.Action LoadFinishCallback)
	{
		if (pageObject == null)
		{
			Debug.LogWarning("ProvideAtlasForPage : pageObject is Null");
			return null;
		}
		GameObjectWithDynamicSprites provideAtlasObj = null;
		Dictionary<DynamicAtlasEnum, GameObjectWithDynamicSprites> atlasObjDict;
		if (!pageObjectDict.TryGetValue(pageObject, out atlasObjDict))
		{
			provideAtlasObj = new GameObjectWithDynamicSprites();
			provideAtlasObj.gameObject = pageObject;
            provideAtlasObj.sprites = sprites;
			provideAtlasObj.Loader = atlasLoaderDict[whichAtlas];
			provideAtlasObj.OnAtlasLoadFinish = LoadFinishCallback;
			atlasObjDict = new Dictionary<DynamicAtlasEnum, GameObjectWithDynamicSprites>();
			atlasObjDict.Add(whichAtlas, provideAtlasObj);
			pageObjectDict.Add(pageObject, atlasObjDict);
			
		}
		else if (!atlasObjDict.TryGetValue(whichAtlas, out provideAtlasObj))
		{
            provideAtlasObj = new GameObjectWithDynamicSprites();
            provideAtlasObj.gameObject = pageObject;
            provideAtlasObj.sprites = sprites;
            provideAtlasObj.Loader = atlasLoaderDict[whichAtlas];
			provideAtlasObj.OnAtlasLoadFinish = LoadFinishCallback;
			atlasObjDict.Add(whichAtlas, provideAtlasObj);
		}
		else
		{
			// A known page and atlas keep their original sprites array; only the callback is
			// replaced.
			provideAtlasObj.OnAtlasLoadFinish = LoadFinishCallback;
		}
		atlasLoaderDict[whichAtlas].ProvideAtlas(provideAtlasObj);
		return provideAtlasObj.Loader.Atlas;
	}

	/// <summary>
	/// The entry stays in pageObjectDict for reuse, and an unknown page or atlas is ignored.
	/// </summary>
	public void CancelProvideAtlasForPage(DynamicAtlasEnum whichAtlas, UnityEngine.GameObject pageObject)
	{
		if (pageObject == null)
		{
			Debug.LogWarning("CancelProvideAtlasForPage : pageObject is Null");
			return;
		}
		GameObjectWithDynamicSprites provideAtlasObj = null;
		Dictionary<DynamicAtlasEnum, GameObjectWithDynamicSprites> atlasObjDict = null;
		if (pageObjectDict.TryGetValue(pageObject, out atlasObjDict) && atlasObjDict.TryGetValue(whichAtlas, out provideAtlasObj))
		{
			atlasLoaderDict[whichAtlas].CancelProvideAtlas(provideAtlasObj);
		}
	}
}
