using System.Collections;
using UnityEngine;
using GOLib.Tool;

/// <summary>
/// Loads the atlas bundles (a bundle holds one atlas object named as the atlas, carrying its UIAtlas).
/// </summary>
public class ArtResManager
{
	public delegate void LoadBundleFinishedHandler(string error, string text, AssetBundle recieveBundle);

	public const string Login_Res_Path = "Atlas/Login";
	public const string Activity_Res_Path = "Atlas/Activity";
	public const string Building_Res_Path = "Atlas/Building";
	public const string LessUsed_Res_Path = "Atlas/LessUsed";
	public const string Family_Res_Path = "Atlas/Family";
	public const string World_Map_Res_Path = "Atlas/WorldMap";
	public const string City_Res_Path = "Atlas/City";
	public const string AttackCity_Res_Path = "Atlas/AttackCity";
	public const string Faction_Res_Path = "Atlas/Faction";

	/// <summary>Loads the bundle at the path and calls back a frame later: (null, path, bundle), or an error and a null bundle.</summary>
	public static void LoadAtlasRes(string path, LoadBundleFinishedHandler handler)
	{
		CoroutineTool.DoCoroutine(LoadBundle(path, handler));
	}

	static IEnumerator LoadBundle(string path, LoadBundleFinishedHandler handler)
	{
		yield return null;
		AssetBundle bundle = AssetBundle.CreateFromFile(path);
		handler(bundle == null ? "No asset bundle at " + path : null, path, bundle);
	}

	public static void UnloadAtlasRes(string path, AssetBundle bundle, bool unloadAllLoadedObjects)
	{
		bundle.Unload(unloadAllLoadedObjects);
	}
}
