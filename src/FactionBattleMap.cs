/*
 * Builds a grid of FactionBattleMapCell objects from chapter terrain data and keeps it in step
 * with the player's troop state and the per-site battle data held by FactionBattleUI. CreateMap
 * works in two passes: it first gives every cell its terrain id and pass time, then picks road,
 * river and city sprites from each cell's neighbours. Flood searches over passable cells find
 * which cities the player can reach and the shortest route to a chosen city, and a leader's click
 * sends that route to the server. Refresh methods later redraw tip arrows, the attack arrow, city
 * labels, the faction slider and sword effects, with cells keyed by row*100+column.
 */
using UnityEngine;
using System.Collections;
using SLGSanGuo.DataClass;
using System.Collections.Generic;
using SimpleJson;
using System;

/// <summary>
/// MonoBehaviour whose mapCells grid, cityList and canMoveToCityList are the shared state for every
/// method below. MapCellOnClick reaches this map through FactionBattleUI.instance.FctBattleMap
/// rather than through this reference.
/// </summary>
public class FactionBattleMap : MonoBehaviour
{
    public UIGrid mapGrid;
    public UIScrollView mapScrollView;//为了解决mapGrid b拖动的问题,此为mapGrid之上级物体
    public Transform mapScaleHelper;//为了偏移中间放大的问题，一起放大的物体，此为mapGrid之同级物体
    public Transform mapScaleHelper2;//为了偏移中间放大的问题，相反倍数放大的物体，此为mapGrid之同级物体--for BG only
    public UIPanel mPanel;
    public UISprite battleArrow;
    /// <summary>
    /// Scale given to mapScaleHelper when mapZoomStep is 1. MapZoom uses STEP_2 for every other
    /// step, including the starting step 0, so the map opens at 0.86 and then toggles between 0.86
    /// and 1.3.
    /// </summary>
    private const float MAP_ZOOM_IN_STEP_1 = 1.3f;
    private const float MAP_ZOOM_IN_STEP_2 = 0.86f;
    /// <summary>
    /// Terrain id 0 in the chapter data. CreateMap draws such a cell with the Farm image and Farm
    /// pass time, but the cell's TerrainId stays 0, so none of the terrain branches in the second
    /// pass handle it.
    /// </summary>
    private const int EMPTY_TERRAIN_ID = 0;
    private const string PRE_NAMELOCKEY = "faction_1001";
    private const float OFFSET_CITYNAME = -63f;
    public UISprite[] switchButtonSprite;
    [HideInInspector]
    public GameObject battleVFXPrefab;
    public GameObject zoomSpritePlus;
    public GameObject zoomSpriteMinus;
    private UIAtlas factionAtlas;

    /// <summary>
    /// Cities that GetCity found reachable from the player's site. AddToCanMoveToCityList fills it
    /// without duplicates, and GetCityFromList checks it before a move is sent.
    /// </summary>
    private ArrayList canMoveToCityList = new ArrayList();//which city can go
    /// <summary>
    /// Every city-type cell, added in row-major order during the first CreateMap. Most refresh
    /// loops walk this list instead of the whole grid, so a cell that is missing here never gets
    /// labels, backgrounds or effects refreshed.
    /// </summary>
    private ArrayList cityList = new ArrayList();//all the city 

    /// <summary>
    /// Smoke particle systems that PlayFactionSmokeVFX toggles in and out of the list; a particle
    /// system already in the list is removed instead of added.
    /// </summary>
    public ArrayList battleParticleList = new ArrayList();
    /// <summary>
    /// Length of the best route GetRoute has found so far, with 1000 as the not-found starting
    /// value. ResetList must restore it before each search; otherwise an earlier, shorter result
    /// stops a new route from being recorded.
    /// </summary>
    private int minStep = 1000;
    /// <summary>
    /// Non-city cells of the best route found by GetRoute, in row-major scan order rather than
    /// walking order.
    /// </summary>
    private ArrayList routeArrayList = new ArrayList();
    /// <summary>
    /// Row and column offsets that GetRoute and GetAroundType try in the order right, down, left,
    /// up. The first entry of each pair is the row change and the second is the column change.
    /// </summary>
    private int[,] next = new int[,]{{0, 1}, {1, 0}, {0, -1}, {-1, 0} };
    private FactionBattleMapCell[,] mapCells;
    GameObject fbMapCellPrefab;
    GameObject factionBattleCityPropertyPrefab;
    /// <summary>
    /// Zoom toggle that MapZoomButtonOnClick keeps at 0 or 1 by incrementing it modulo 2.
    /// </summary>
    private int mapZoomStep = 0;

    /// <summary>
    /// Scratch result shared by GetRoadFlag or GetRiverFlag and GetRoadType. Each flag call
    /// replaces the array, so a flag method must run on the same cell right before GetRoadType
    /// reads it.
    /// </summary>
    private int[] directionFlag;//0up,1right,2down,3left
    private int arrayRow;
    private int arrayColumn;
    private int faction1CityCount = 0;
    private int faction2CityCount = 0;
    /// <summary>
    /// Visited marks for the current GetRoute walk: cells on the path hold 1 and all others hold 0.
    /// Each step resets its mark to 0 when the walk backs out, so after a complete search the array
    /// is back to all zeros.
    /// </summary>
    private int[,] mark;

    /// <summary>
    /// True while city labels show troop counts instead of names. RefreshCitySoldierCount sets it
    /// and RefreshAllCityName clears it, and ExchangeButtonOnClick toggles between the two based on
    /// this flag.
    /// </summary>
    private bool isDisplaySoldier = false;


    /// <summary>
    /// 将服务端定义的坐标格式转换成客户端的坐标格式
    /// </summary>
    public static int SiteIDServerToClient(int sSiteId)
    {
        // Server ids are 1-based row*100+column and client ids are 0-based. For example, server
        // 305 splits into row 3 and column 5, and (3-1)*100 + 5-1 gives client 204. Columns must
        // stay below 100 for the split to work.
        int row = sSiteId / 100;
        int column = sSiteId % 100;
        return (row - 1) * 100 + column - 1;
    }

    /// <summary>
    /// 将客户端的坐标格式转换成服务端定义的坐标格式
    /// </summary>
    public static int SiteIDClientToServer(int cSiteId)
    {
        // Inverse of SiteIDServerToClient: client 204 splits into row 2 and column 4, and
        // (2+1)*100 + (4+1) gives server 305.
        int row = cSiteId / 100;
        int column = cSiteId % 100;
        return ((row + 1) * 100 + (column + 1));
    }

    void Start()
    {
        // Hands the faction atlas to the switch button sprites and starts with the attack arrow
        // hidden until a move is shown.
        DynamicAtlasProvider.Instance.ProvideAtlasForPrefab(DynamicAtlasEnum.Faction, this.gameObject, switchButtonSprite);
        ShowBattleArrow(false);
    }

    /// <summary>
    /// 更新vfx
    /// </summary>
    void Update()
    {
        // Runs every frame, but RefreshVFX does its work only while the map is being dragged
        // during the Fight phase.
        RefreshVFX();
    }
    /// <summary>
    /// create
    /// </summary>
    public void CreateMap()
    {
        // The three prefabs are loaded from Resources only once and cached in fields for later
        // calls, including the rebuild path.
        if (fbMapCellPrefab == null)
        {
            fbMapCellPrefab = Resources.Load("Prefab/FactionBattleMapCell") as GameObject;
        }

        if (factionBattleCityPropertyPrefab == null)
        {
            factionBattleCityPropertyPrefab = Resources.Load("Prefab/FactionBattleCityProperty") as GameObject;
        }

        if (battleVFXPrefab == null)
        {
            battleVFXPrefab = Resources.Load("Prefab/battleVFX") as GameObject;
        }


        // The faction atlas comes from the dynamic atlas loader. If the Faction entry is not
        // loaded yet, nothing is built and the null branch only logs a message.
        if (DynamicAtlasProvider.atlasLoaderDict.ContainsKey(DynamicAtlasEnum.Faction))
        {
            factionAtlas = DynamicAtlasProvider.atlasLoaderDict[DynamicAtlasEnum.Faction].Atlas;
        }
        if (factionAtlas != null)
        {
            // The grid is built only the first time. Later calls find mapCells already set and
            // take the else branch, which re-attaches the atlas that CancelMapAtlas removed.
            if (mapCells == null)
            {
                cityList = new ArrayList();
                // terrainIds is indexed [row, column] and must cover at least MapHeight by
                // MapWidth entries taken from the current battle data.
                int[,] terrainIds = DataManager.GetFactionMapDatas(FactionBattleUI.CurrentChapterID).rowColumn;
                FactionTerrainDatas terrainData = DataManager.GetFactionTerrainDatas();
                arrayRow = FactionBattleUI.instance.CurrentFBData.MapHeight;
                arrayColumn = FactionBattleUI.instance.CurrentFBData.MapWidth;
                // mark and mapCells are sized together, so GetRoute can index mark with any cell
                // coordinate.
                mark = new int[arrayRow, arrayColumn];
                mapCells = new FactionBattleMapCell[arrayRow, arrayColumn];
                mapGrid.maxPerLine = arrayRow;//设置中转数

                //create mapcells
                for (int i = 0; i < arrayRow; i++)
                {
                    for (int j = 0; j < arrayColumn; j++)
                    {
                        GameObject cellObj = NGUITools.AddChild(mapGrid.gameObject, fbMapCellPrefab);
                        // Zero-padded row then column, so row 3, column 12 becomes "0312MapCell"
                        // and the names sort in the same row-major order the cells are created in.
                        cellObj.name = string.Format("{0:00}{1:00}MapCell", i, j);
                        mapCells[i, j] = cellObj.GetComponent<FactionBattleMapCell>();
                        mapCells[i, j].TerrainId = (FactionTerrainID)terrainIds[i, j];
                        mapCells[i, j].landImage.atlas = factionAtlas;
                        mapCells[i, j].terrainImage.atlas = factionAtlas;
                        // Empty cells borrow the Farm sprite and pass time. Only non-empty cells
                        // are resized with MakePixelPerfect here.
                        if (terrainIds[i, j] == EMPTY_TERRAIN_ID)
                        {
                            mapCells[i, j].terrainImage.spriteName = terrainData.dict[(int)FactionTerrainID.Farm].Image;
                            mapCells[i, j].passTime = terrainData.dict[(int)FactionTerrainID.Farm].PassTime;
                        }
                        else
                        {
                            mapCells[i, j].terrainImage.spriteName = terrainData.dict[terrainIds[i, j]].Image;
                            mapCells[i, j].terrainImage.MakePixelPerfect();
                            mapCells[i, j].passTime = terrainData.dict[terrainIds[i, j]].PassTime;
                        }
                        mapCells[i, j].row = i;
                        mapCells[i, j].column = j;
                    }
                }

                //set mapcell by terrain

                for (int i = 0; i < arrayRow; i++)
                {
                    // The second pass runs only after every cell has its TerrainId and passTime.
                    // GetRoadFlag reads neighbours' passTime, and GetRiverFlag and GetAroundType
                    // read neighbours' TerrainId, including neighbours that come later in
                    // row-major order.
                    for (int j = 0; j < arrayColumn; j++)
                    {
                        // Road cells follow a fixed order: flags, then the shape from the flags,
                        // then whether a Road or BlockRoad neighbour is found first. The terrain
                        // sprite is then rotated to match the shape.
                        if (mapCells[i, j].TerrainId == FactionTerrainID.Road)
                        {
                            GetRoadFlag(i, j);
                            int roadType = GetRoadType(i, j);
                            int aroundType = GetAroundType(i, j);
                            mapCells[i, j].SetRoadType(true, roadType, aroundType, false);
                            SetRotateSprite(true, roadType, i, j);
                        }
                        else if (mapCells[i, j].TerrainId == FactionTerrainID.BlockRoad)
                        {
                            // BlockRoad cells go through exactly the same shape and rotation steps
                            // as Road cells.
                            GetRoadFlag(i, j);
                            int roadType = GetRoadType(i, j);
                            int aroundType = GetAroundType(i, j);
                            mapCells[i, j].SetRoadType(true, roadType, aroundType, false);
                            SetRotateSprite(true, roadType, i, j);
                        }
                        else if (mapCells[i, j].TerrainId == FactionTerrainID.Farm)
                        {
                            // Farm cells keep their base image and randomly get the farm2
                            // decoration.
                            SetForestSprite(i, j, TerrainName.farm2);
                        }
                        else if (mapCells[i, j].TerrainId == FactionTerrainID.Lake)
                        {
                            // Lakes join only with Lake or FerryCrossing neighbours. The int from
                            // GetRoadType is then read as a RiverType value for the sprite and the
                            // rotation.
                            GetRiverFlag(i, j);
                            int riverType = GetRoadType(i, j);
                            SetRiverType(true, riverType, i, j);
                            // The four corner river types are not rotated here, so their sprites
                            // keep whatever rotation they already had.
                            if (riverType != (int)RiverType.CornerOut_Right && riverType != (int)RiverType.CornerOut_Left && riverType != (int)RiverType.CornerInner_Left && riverType != (int)RiverType.CornerInner_Right)
                            {
                                RotateRiverSprite(true, riverType, i, j);
                            }
                        }
                        else if (mapCells[i, j].TerrainId == FactionTerrainID.SmallCity)
                        {
                            // AddProperty must run before SetCityName, because it creates the
                            // child object and assigns cityNameLabel, which SetCityName writes to.
                            AddProperty(i, j);
                            GetRoadFlag(i, j);
                            int roadType = GetRoadType(i, j);
                            int aroundType = GetAroundType(i, j);
                            // For city cells the first argument is false, and the rotation below
                            // is applied to the land image rather than the terrain image.
                            mapCells[i, j].SetRoadType(false, roadType, aroundType, false);
                            SetSmallCitySprite(i, j);
                            SetRotateSprite(false, roadType, i, j);
                            SetCityName(i, j);
                            AddToCityList(i, j);
                        }
                        else if (mapCells[i, j].TerrainId == FactionTerrainID.FerryCrossing)
                        {
                            // A ferry only gets a special sprite when its passable neighbours form
                            // a straight line. Any other shape keeps the image set in the first
                            // pass.
                            GetRoadFlag(i, j);
                            int roadType = GetRoadType(i, j);
                            if (roadType == (int)RoadType.HorizontalStraight)
                            {
                                SetTerrainSprite(i, j, TerrainName.horizontalFerryCrossing);
                            }
                            else if (roadType == (int)RoadType.VerticalStraight)
                            {
                                SetTerrainSprite(i, j, TerrainName.verticalFerryCrossing);
                            }
                        }
                        else if (mapCells[i, j].TerrainId == FactionTerrainID.BigCity)
                        {
                            // Big, relive and granary cities get a farm land image under a terrain
                            // sprite scaled to 1.5.
                            AddProperty(i, j);
                            GetRoadFlag(i, j);
                            int roadType = GetRoadType(i, j);
                            int aroundType = GetAroundType(i, j);
                            mapCells[i, j].SetRoadType(false, roadType, aroundType, false);
                            SetBigCitySprite(i, j);
                            SetRotateSprite(false, roadType, i, j);
                            SetCityName(i, j);
                            AddToCityList(i, j);
                        }
                        else if (mapCells[i, j].TerrainId == FactionTerrainID.MiddleCity)
                        {
                            AddProperty(i, j);
                            GetRoadFlag(i, j);
                            int roadType = GetRoadType(i, j);
                            int aroundType = GetAroundType(i, j);
                            mapCells[i, j].SetRoadType(false, roadType, aroundType, false);
                            SetRotateSprite(false, roadType, i, j);
                            // Middle cities get only their terrain sprite. SetLandSprite is not
                            // called, so the 65-pixel land size in SetLandSprite does not apply
                            // here.
                            SetMiddleCity(i, j);
                            SetCityName(i, j);
                            AddToCityList(i, j);
                        }
                        else if (mapCells[i, j].TerrainId == FactionTerrainID.ReliveCity)
                        {
                            AddProperty(i, j);
                            GetRoadFlag(i, j);
                            int roadType = GetRoadType(i, j);
                            int aroundType = GetAroundType(i, j);
                            mapCells[i, j].SetRoadType(false, roadType, aroundType, false);
                            SetRotateSprite(false, roadType, i, j);
                            SetTerrainSprite(i, j, TerrainName.reliveCity);
                            SetLandSprite(i, j, TerrainName.farm);
                            // The 1.5 scale is set after SetTerrainSprite, so MakePixelPerfect
                            // inside it does not undo the enlargement.
                            mapCells[i, j].terrainImage.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                            SetCityName(i, j);
                            AddToCityList(i, j);
                        }
                        else if (mapCells[i, j].TerrainId == FactionTerrainID.GranaryCity)
                        {
                            AddProperty(i, j);
                            GetRoadFlag(i, j);
                            int roadType = GetRoadType(i, j);
                            int aroundType = GetAroundType(i, j);
                            mapCells[i, j].SetRoadType(false, roadType, aroundType, false);
                            SetRotateSprite(false, roadType, i, j);
                            SetTerrainSprite(i, j, TerrainName.granaryCity);
                            SetLandSprite(i, j, TerrainName.farm);
                            mapCells[i, j].terrainImage.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                            SetCityName(i, j);
                            AddToCityList(i, j);
                        }
                    }
                }

                // The line length is set to the column count before the reposition. With cells
                // created row by row, each grid line then holds one map row.
                mapGrid.maxPerLine = arrayColumn;
                mapGrid.repositionNow = true;
                // Passing true shows city names on the first build, whatever the label mode was
                // before, and leaves isDisplaySoldier false.
                ExchangeButtonOnClick(true);
            }
            else
            {
                // Rebuild path: only the atlas references are restored, and the sprites, names and
                // properties built earlier are kept.
                int r = mapCells.GetLength(0);
                int c = mapCells.GetLength(1);
                for (int i = 0; i < r; i++)
                {
                    for (int j = 0; j < c; j++)
                    {
                        mapCells[i, j].terrainImage.atlas = factionAtlas;
                        mapCells[i, j].landImage.atlas = factionAtlas;
                    }
                }
            }
            // Reapplied on every call, so a rebuilt map keeps the zoom level chosen before.
            MapZoom(mapZoomStep);


        }
        else
        {
            // Without the atlas the map is neither built nor refreshed, and later calls that use
            // mapCells need a successful build first.
            Debug.Log("Faction atlas == null !!");
        }
    }

    /// <summary>
    /// 添加挺有用的东西
    /// </summary>
    void AddProperty(int i, int j)
    {

        // Adds the city overlay to a cell and stores its label, background and tip-arrow widgets
        // on the cell. SetCityName, SetCityNameBG and ShowTipArrow depend on these fields.
        GameObject propertyObj = NGUITools.AddChild(mapCells[i, j].gameObject, factionBattleCityPropertyPrefab);
        propertyObj.name = "CityProperty";
        mapCells[i, j].cityNameLabel = propertyObj.transform.FindChild("CityName").GetComponent<UILabel>();
        // Clicking the name calls the cell's CityMapCellOnClick, while clicking the tip arrow
        // calls MapCellOnClick. Arrows are hidden until GetTargetCell shows them for reachable
        // cities.
        EventDelegate.Add(mapCells[i, j].cityNameLabel.GetComponent<UIEventTrigger>().onClick, mapCells[i, j].CityMapCellOnClick);
        // Lets a drag that starts on the label scroll the map instead of being swallowed by the
        // label.
        mapCells[i, j].cityNameLabel.GetComponent<UIDragScrollView>().scrollView = mapScrollView;
        mapCells[i, j].cityNameBG = propertyObj.transform.FindChild("CityName/CityNameBG").GetComponent<UISprite>();
        mapCells[i, j].tipArrow = propertyObj.transform.FindChild("TipArrow").GetComponent<UISprite>();
        mapCells[i, j].tipArrow.gameObject.SetActive(false);
        EventDelegate.Add(mapCells[i, j].tipArrow.GetComponent<UIEventTrigger>().onClick, mapCells[i, j].MapCellOnClick);

        // Each city starts with a hidden child named "swordVFX". HideSingleVFX and PlaySingleVFX
        // find it by that name.
        GameObject vfxObj = NGUITools.AddChild(mapCells[i, j].gameObject, battleVFXPrefab);
        vfxObj.name = "swordVFX";
        vfxObj.transform.localPosition = Vector3.one;
        vfxObj.transform.localScale = Vector3.one;
        vfxObj.SetActive(false);
    }
    /// <summary>
    /// 地图大小切换
    /// </summary>
    public void MapZoomButtonOnClick()
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
        // Before scaling, mapScaleHelper is moved opposite to the scroll offset and
        // mapScaleHelper2 with it, so the zoom is centred on the current view.
        Vector3 pos = mapScrollView.transform.localPosition;
        mapScaleHelper.localPosition = -pos;
        mapScaleHelper2.localPosition = pos;
        // Incrementing modulo 2 flips the step: 0 becomes 1 (zoom to 1.3) and 1 becomes 0 (back to
        // 0.86).
        mapZoomStep++;
        mapZoomStep %= 2;
        MapZoom(mapZoomStep);
        // After the scale changes, the content is pushed back inside the panel so the zoomed map
        // does not leave the clipped area.
        KeepMapOffset();
    }

    /// <summary>
    /// 显示兵力or城市名
    /// </summary>
    public void ExchangeButtonOnClick(bool isFirstEnter = false)
    {
        // The first entry always shows names. After that, each click switches to whichever label
        // mode is not showing.
        if (isFirstEnter) {
            RefreshAllCityName();
            return;
        }
        if (isDisplaySoldier)
        {
            RefreshAllCityName();
        }
        else
        {
            // forceRefresh is needed here because isDisplaySoldier is still false when switching
            // from names to counts.
            RefreshCitySoldierCount(true);
        }
    }
    /// <summary>
    /// 进行地图放大
    /// </summary>
    void MapZoom(int step) {
        // Only step 1 zooms in. Any other value takes the default branch, shows the plus icon and
        // scales to STEP_2.
        float scale = 1;
        switch (step)
        {
            case 1:
                scale = MAP_ZOOM_IN_STEP_1;
                zoomSpriteMinus.SetActive(true);
                zoomSpritePlus.SetActive(false);
                break;
            default:
                scale = MAP_ZOOM_IN_STEP_2;
                zoomSpritePlus.SetActive(true);
                zoomSpriteMinus.SetActive(false);
                break;
        }
        mapScaleHelper.localScale = new Vector3(scale, scale, 1);
    }

    /// <summary>
    /// 地图格子点击
    /// </summary>
    public void MapCellOnClick(FactionBattleMapCell mapCell)
    {
        SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
        // Only a leader can move the troop, and only to a city in canMoveToCityList, which
        // GetTargetCell fills during the Operate phase. A click on any other cell plays the sound
        // and does nothing else.
        if (FactionBattleUI.FBMyInfo.iAmLeader && FactionBattleUI.instance.FctBattleMap.GetCityFromList(mapCell.row, mapCell.column))//是军团长才可以拖动军队
        {
            // Both ids use client format, row*100+column. sitePosX holds the row and sitePosY the
            // column, so row 2, column 7 gives 207.
            int originClientID = FactionBattleUI.FBMyInfo.sitePosX * 100 + FactionBattleUI.FBMyInfo.sitePosY;
            int targetClientID = mapCell.row * 100 + mapCell.column;
            // minStep is reset before the search so that a route from an earlier click cannot
            // block the new one.
            FactionBattleUI.instance.FctBattleMap.ResetList();
            FactionBattleUI.instance.FctBattleMap.GetRoute(FactionBattleUI.FBMyInfo.sitePosX, FactionBattleUI.FBMyInfo.sitePosY, mapCell.row, mapCell.column, 0, true);
            ArrayList route = FactionBattleUI.instance.FctBattleMap.GetRouteArraylist();
            // The route sent is routeArrayList itself, holding the road cells between the two
            // cities in row-major order. The cell handles the server's reply.
            NetworkManager.FactionTeamMove(originClientID, targetClientID, route, mapCell.FactionTeamMoveCallBack);
            // Arrows for every city are hidden as soon as the request is sent, and the reachable
            // list is emptied.
            ClearCanMoveToCityList();
        }
    }

    /// <summary>
    /// 关闭界面的时候干掉资源
    /// </summary>
    public void CancelMapAtlas()
    {
        // Nothing to release when the map was never built.
        if (mapCells == null)
        {
            return;
        }
        int r = mapCells.GetLength(0);
        int c = mapCells.GetLength(1);
        for (int i = 0; i < r; i++)
        {
            for (int j = 0; j < c; j++)
            {
                // Only the atlas references are dropped. The cells stay, so the next CreateMap
                // takes the rebuild path.
                mapCells[i, j].terrainImage.atlas = null;
                mapCells[i, j].landImage.atlas = null;

            }
        }
        // Cleared so the next CreateMap fetches the atlas again from the loader.
        factionAtlas = null;
    }

    /// <summary>
    /// 保证在新一次缩放后坐标的相对位置不变
    /// </summary>
    private void KeepMapOffset()
    {
        // Measures the scroll view content in its own space, asks the panel how far that box lies
        // outside its clip area, and moves the content back by that offset.
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(mapScrollView.transform, mapScrollView.transform);
        Vector3 constrainOffset = mPanel.CalculateConstrainOffset(b.min, b.max);
        mapScrollView.MoveRelative(constrainOffset);
    }

    /// <summary>
    /// 获取某格子的道路标记
    /// </summary>
    void GetRoadFlag(int rowIndex, int columnIndex)
    {
        // Sets a flag to 1 for each neighbour (up, right, down, left) whose passTime is not -1,
        // which GetCity and GetRoute also treat as impassable. Each border branch skips the
        // neighbours that lie off the grid.
        directionFlag = new int[4];
        if (rowIndex > 0 && rowIndex < arrayRow - 1 && columnIndex > 0 && columnIndex < arrayColumn - 1)
        {
            if (mapCells[rowIndex - 1, columnIndex].passTime != -1 || mapCells[rowIndex - 1, columnIndex].passTime != -1 || mapCells[rowIndex - 1, columnIndex].passTime != -1)
            {
                directionFlag[0] = 1;
            }
            if (mapCells[rowIndex, columnIndex + 1].passTime != -1 || mapCells[rowIndex, columnIndex + 1].passTime != -1 || mapCells[rowIndex, columnIndex + 1].passTime != -1)
            {
                directionFlag[1] = 1;
            }
            if (mapCells[rowIndex + 1, columnIndex].passTime != -1 || mapCells[rowIndex + 1, columnIndex].passTime != -1 || mapCells[rowIndex + 1, columnIndex].passTime != -1)
            {
                directionFlag[2] = 1;
            }
            if (mapCells[rowIndex, columnIndex - 1].passTime != -1 || mapCells[rowIndex, columnIndex - 1].passTime != -1 || mapCells[rowIndex, columnIndex - 1].passTime != -1)
            {
                directionFlag[3] = 1;
            }
        }
        else if (rowIndex == 0 && columnIndex < arrayColumn)
        {
            // Top row: the up neighbour is never checked, and right and left are checked only when
            // they exist.
            if (columnIndex < arrayColumn - 1 && (mapCells[rowIndex, columnIndex + 1].passTime != -1 || mapCells[rowIndex, columnIndex + 1].passTime != -1 || mapCells[rowIndex, columnIndex + 1].passTime != -1))
            {
                directionFlag[1] = 1;
            }
            if (mapCells[rowIndex + 1, columnIndex].passTime != -1 || mapCells[rowIndex + 1, columnIndex].passTime != -1 || mapCells[rowIndex + 1, columnIndex].passTime != -1)
            {
                directionFlag[2] = 1;
            }
            if (columnIndex > 0 && (mapCells[rowIndex, columnIndex - 1].passTime != -1 || mapCells[rowIndex, columnIndex - 1].passTime != -1 || mapCells[rowIndex, columnIndex - 1].passTime != -1))
            {
                directionFlag[3] = 1;
            }
        }
        else if (rowIndex < arrayRow && columnIndex == 0)
        {

            // Left column below the top row. The left neighbour is never checked, and down is
            // checked only above the last row.
            if (mapCells[rowIndex - 1, columnIndex].passTime != -1 || mapCells[rowIndex - 1, columnIndex].passTime != -1 || mapCells[rowIndex - 1, columnIndex].passTime != -1)
            {
                directionFlag[0] = 1;
            }
            if (mapCells[rowIndex, columnIndex + 1].passTime != -1 || mapCells[rowIndex, columnIndex + 1].passTime != -1 || mapCells[rowIndex, columnIndex + 1].passTime != -1)
            {
                directionFlag[1] = 1;
            }
            if (rowIndex < arrayRow - 1 && (mapCells[rowIndex + 1, columnIndex].passTime != -1 || mapCells[rowIndex + 1, columnIndex].passTime != -1 || mapCells[rowIndex + 1, columnIndex].passTime != -1))
            {
                directionFlag[2] = 1;
            }
        }
        else if (rowIndex == arrayRow - 1 && columnIndex >= 0)
        {

            // Last row, including its corners away from the top. Up is never off the grid here,
            // because the top row is handled earlier.
            if (mapCells[rowIndex - 1, columnIndex].passTime != -1 || mapCells[rowIndex - 1, columnIndex].passTime != -1 || mapCells[rowIndex - 1, columnIndex].passTime != -1)
            {
                directionFlag[0] = 1;
            }
            if (columnIndex < arrayColumn - 1 && (mapCells[rowIndex, columnIndex + 1].passTime != -1 || mapCells[rowIndex, columnIndex + 1].passTime != -1 || mapCells[rowIndex, columnIndex + 1].passTime != -1))
            {
                directionFlag[1] = 1;
            }
            if (mapCells[rowIndex, columnIndex - 1].passTime != -1 || mapCells[rowIndex, columnIndex - 1].passTime != -1 || mapCells[rowIndex, columnIndex - 1].passTime != -1)
            {
                directionFlag[3] = 1;
            }
        }
        else if (columnIndex == arrayColumn - 1 && rowIndex >= 0)
        {

            // Right column strictly between the first and last rows, since both corners are caught
            // by the earlier top-row and last-row branches.
            if (mapCells[rowIndex - 1, columnIndex].passTime != -1 || mapCells[rowIndex - 1, columnIndex].passTime != -1 || mapCells[rowIndex - 1, columnIndex].passTime != -1)
            {
                directionFlag[0] = 1;
            }
            if (mapCells[rowIndex + 1, columnIndex].passTime != -1 || mapCells[rowIndex + 1, columnIndex].passTime != -1 || mapCells[rowIndex + 1, columnIndex].passTime != -1)
            {
                directionFlag[2] = 1;
            }
            if (mapCells[rowIndex, columnIndex - 1].passTime != -1 || mapCells[rowIndex, columnIndex - 1].passTime != -1 || mapCells[rowIndex, columnIndex - 1].passTime != -1)
            {
                directionFlag[3] = 1;
            }
        }
    }

    /// <summary>
    /// 确定道路类型
    /// </summary>
    int GetRoadType(int rowIndex, int columnIndex)
    {
        // Maps the four flags to a RoadType value. Dead ends count as straight: a cell open only
        // to the right or only to the left is HorizontalStraight, and one open only up or only
        // down is VerticalStraight. For example, up and right open gives RightOutCorner.
        if (directionFlag[1] == 1 && directionFlag[3] == 1 && directionFlag[0] == 0 && directionFlag[2] == 0)
        {
            return (int)RoadType.HorizontalStraight;
        }
        else if (directionFlag[1] == 1 && directionFlag[3] == 0 && directionFlag[0] == 0 && directionFlag[2] == 0)
        {
            return (int)RoadType.HorizontalStraight;
        }
        else if (directionFlag[3] == 1 && directionFlag[1] == 0 && directionFlag[0] == 0 && directionFlag[2] == 0)
        {
            return (int)RoadType.HorizontalStraight;
        }
        else if (directionFlag[2] == 1 && directionFlag[1] == 0 && directionFlag[0] == 0 && directionFlag[3] == 0)
        {
            return (int)RoadType.VerticalStraight;
        }
        else if (directionFlag[0] == 1 && directionFlag[2] == 0 && directionFlag[1] == 0 && directionFlag[3] == 0)
        {
            return (int)RoadType.VerticalStraight;
        }
        else if (directionFlag[0] == 1 && directionFlag[2] == 1 && directionFlag[1] == 0 && directionFlag[3] == 0)
        {
            return (int)RoadType.VerticalStraight;
        }
        else if (directionFlag[0] == 1 && directionFlag[1] == 1 && directionFlag[2] == 0 && directionFlag[3] == 0)
        {
            return (int)RoadType.RightOutCorner;
        }
        else if (directionFlag[0] == 1 && directionFlag[3] == 1 && directionFlag[1] == 0 && directionFlag[2] == 0)
        {
            return (int)RoadType.LeftOutCorne;
        }
        else if (directionFlag[2] == 1 && directionFlag[3] == 1 && directionFlag[0] == 0 && directionFlag[1] == 0)
        {
            return (int)RoadType.LeftInnerCorner;
        }
        else if (directionFlag[1] == 1 && directionFlag[2] == 1 && directionFlag[0] == 0 && directionFlag[3] == 0)
        {
            return (int)RoadType.RightInnerCorner;
        }
        else if (directionFlag[0] == 1 && directionFlag[1] == 1 && directionFlag[3] == 1 && directionFlag[2] == 0)
        {
            return (int)RoadType.T_Up;
        }
        else if (directionFlag[0] == 1 && directionFlag[1] == 1 && directionFlag[2] == 1 && directionFlag[3] == 0)
        {
            return (int)RoadType.T_Right;
        }
        else if (directionFlag[0] == 1 && directionFlag[2] == 1 && directionFlag[3] == 1 && directionFlag[1] == 0)
        {
            return (int)RoadType.T_Left;
        }
        else if (directionFlag[1] == 1 && directionFlag[2] == 1 && directionFlag[3] == 1 && directionFlag[0] == 0)
        {
            return (int)RoadType.T_Down;
        }
        else if (directionFlag[0] == 1 && directionFlag[1] == 1 && directionFlag[2] == 1 && directionFlag[3] == 1)
        {
            return (int)RoadType.Cross;
        }
        else if (directionFlag[0] == 0 && directionFlag[1] == 0 && directionFlag[2] == 0 && directionFlag[3] == 0)
        {
            return 0;
        }
        return 0;
    }
    int GetAroundType(int row, int col)
    {
        // Checks neighbours in the order of next (right, down, left, up) and stops at the first
        // Road (0) or BlockRoad (1). For example, Road on the left and BlockRoad below returns 1,
        // because down is checked first. With neither present it returns 0.
        for (int j = 0; j <= 3; j++)
        {
            int nextRow = row + next[j, 0];
            int nextColumn = col + next[j, 1];
            if (nextRow >= 0 && nextRow < arrayRow && nextColumn >= 0 && nextColumn < arrayColumn)
            {
                if (mapCells[nextRow, nextColumn].TerrainId == FactionTerrainID.Road)
                {
                    return 0;
                }
                else if (mapCells[nextRow, nextColumn].TerrainId == FactionTerrainID.BlockRoad)
                {
                    return 1;
                }
            }
        }
        
        return 0;
    }

    /// <summary>
    /// 道路类型确定后,设置其精灵图贴图方向。
    /// </summary>
    void SetRotateSprite(bool isTerrainSprite, int roadType, int row, int col)
    {
        // Turns the road shape into a z angle for the chosen sprite. Straight pieces and the
        // default use 0, so horizontal and vertical pieces need their own sprite images rather
        // than a rotation.
        switch (roadType)
        {
            case (int)RoadType.HorizontalStraight:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
            case (int)RoadType.VerticalStraight:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
            case (int)RoadType.RightOutCorner:
                RotateSprite(isTerrainSprite, row, col, -180);
                break;
            case (int)RoadType.LeftOutCorne:
                RotateSprite(isTerrainSprite, row, col, -90);
                break;
            case (int)RoadType.LeftInnerCorner:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
            case (int)RoadType.RightInnerCorner:
                RotateSprite(isTerrainSprite, row, col, 90);
                break;
            case (int)RoadType.T_Up:
                RotateSprite(isTerrainSprite, row, col, 180);
                break;
            case (int)RoadType.T_Right:
                RotateSprite(isTerrainSprite, row, col, 90);
                break;
            case (int)RoadType.T_Left:
                RotateSprite(isTerrainSprite, row, col, -90);
                break;
            case (int)RoadType.T_Down:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
            case (int)RoadType.Cross:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
            default:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
        }
    }
    /// <summary>
    /// 获取某格子的水域标记--水域在city和道路上可以通过
    /// </summary>
    void GetRiverFlag(int rowIndex, int columnIndex)
    {
        // Same border handling as GetRoadFlag, but a neighbour counts only when it is a Lake or
        // FerryCrossing, whatever its pass time.
        directionFlag = new int[4];
        if (rowIndex > 0 && rowIndex < arrayRow - 1 && columnIndex > 0 && columnIndex < arrayColumn - 1)
        {
            if (mapCells[rowIndex - 1, columnIndex].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex - 1, columnIndex].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[0] = 1;
            }
            if (mapCells[rowIndex, columnIndex + 1].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex, columnIndex + 1].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[1] = 1;
            }
            if (mapCells[rowIndex + 1, columnIndex].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex + 1, columnIndex].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[2] = 1;
            }
            if (mapCells[rowIndex, columnIndex - 1].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex, columnIndex - 1].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[3] = 1;
            }
        }
        else if (rowIndex == 0 && columnIndex < arrayColumn)
        {
            if (columnIndex < arrayColumn - 1 && (mapCells[rowIndex, columnIndex + 1].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex, columnIndex + 1].TerrainId == FactionTerrainID.Lake))
            {
                directionFlag[1] = 1;
            }
            if (mapCells[rowIndex + 1, columnIndex].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex + 1, columnIndex].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[2] = 1;
            }
            if (columnIndex > 0 && (mapCells[rowIndex, columnIndex - 1].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex, columnIndex - 1].TerrainId == FactionTerrainID.Lake))
            {
                directionFlag[3] = 1;
            }
        }
        else if (rowIndex < arrayRow && columnIndex == 0)
        {

            if (mapCells[rowIndex - 1, columnIndex].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex - 1, columnIndex].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[0] = 1;
            }
            if (mapCells[rowIndex, columnIndex + 1].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex, columnIndex + 1].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[1] = 1;
            }
            if (rowIndex < arrayRow - 1 && (mapCells[rowIndex + 1, columnIndex].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex + 1, columnIndex].TerrainId == FactionTerrainID.Lake))
            {
                directionFlag[2] = 1;
            }
        }
        else if (rowIndex == arrayRow - 1 && columnIndex >= 0)
        {

            if (mapCells[rowIndex - 1, columnIndex].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex - 1, columnIndex].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[0] = 1;
            }
            if (columnIndex < arrayColumn - 1 && (mapCells[rowIndex, columnIndex + 1].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex, columnIndex + 1].TerrainId == FactionTerrainID.Lake))
            {
                directionFlag[1] = 1;
            }
            if (mapCells[rowIndex, columnIndex - 1].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex, columnIndex - 1].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[3] = 1;
            }
        }
        else if (columnIndex == arrayColumn - 1 && rowIndex >= 0)
        {

            if (mapCells[rowIndex - 1, columnIndex].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex - 1, columnIndex].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[0] = 1;
            }
            if (mapCells[rowIndex + 1, columnIndex].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex + 1, columnIndex].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[2] = 1;
            }
            if (mapCells[rowIndex, columnIndex - 1].TerrainId == FactionTerrainID.FerryCrossing || mapCells[rowIndex, columnIndex - 1].TerrainId == FactionTerrainID.Lake)
            {
                directionFlag[3] = 1;
            }
        }
    }

    /// <summary>
    /// 确定水域类型
    /// </summary>
    void SetRiverType(bool isTerrainSprite, int type, int row, int col)
    {
        // Every case, including the default, passes the same arguments to SetRiverSprite, so the
        // chosen sprite depends only on SetRiverSprite.
        switch (type)
        {
            case (int)RiverType.Straight_Horizontal:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            case (int)RiverType.Straight_Vertical:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            case (int)RiverType.CornerOut_Right:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            case (int)RiverType.CornerOut_Left:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            case (int)RiverType.CornerInner_Left:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            case (int)RiverType.CornerInner_Right:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            case (int)RiverType.T_River_3Direction_up:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            case (int)RiverType.T_River_3Direction_right:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            case (int)RiverType.T_River_3Direction_left:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            case (int)RiverType.T_River_3Direction_bottom:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            case (int)RiverType.Cross_River_4Direction:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
            default:
                SetRiverSprite(isTerrainSprite, type, row, col);
                break;
        }
    }

    /// <summary>
    /// 设置水域类型后,为其设置对应的精灵图
    /// </summary>
    void SetRiverSprite(bool isTerrainSprite, int riverType, int rowNum, int colNum)
    {
        // Straight rivers always put farm land under the river sprite. Corners and T pieces put
        // the river on the terrain or the land image depending on isTerrainSprite. Any other type
        // changes nothing.
        if (riverType == (int)RiverType.Straight_Vertical)
        {
            if (isTerrainSprite) {
                SetLandSprite(rowNum, colNum, TerrainName.farm);
                SetTerrainSprite(rowNum, colNum, TerrainName.vertical_straight_River);
            } else {
                SetLandSprite(rowNum, colNum, TerrainName.farm);
                SetTerrainSprite(rowNum, colNum, TerrainName.vertical_straight_River);
            }

        }
        else if (riverType == (int)RiverType.Straight_Horizontal)
        {
            if (isTerrainSprite) {
                SetLandSprite(rowNum, colNum, TerrainName.farm);
                SetTerrainSprite(rowNum, colNum, TerrainName.horizontal_straight_River);
            } else {
                SetLandSprite(rowNum, colNum, TerrainName.farm);
                SetTerrainSprite(rowNum, colNum, TerrainName.horizontal_straight_River);
            }
        }
        else if (riverType == (int)RiverType.CornerOut_Right)
        {
            if (isTerrainSprite) {
                SetTerrainSprite(rowNum, colNum, TerrainName.right_out_CornerRiver);
            } else {
                SetLandSprite(rowNum, colNum, TerrainName.right_out_CornerRiver);
            }
        }
        else if (riverType == (int)RiverType.CornerOut_Left)
        {
            if (isTerrainSprite) {
                SetTerrainSprite(rowNum, colNum, TerrainName.left_out_CornerRiver);
            } else {
                SetLandSprite(rowNum, colNum, TerrainName.left_out_CornerRiver);
            }
        }
        else if (riverType == (int)RiverType.CornerInner_Left)
        {
            if (isTerrainSprite) {
                SetTerrainSprite(rowNum, colNum, TerrainName.left_inner_CornerRiver);
            } else {
                SetLandSprite(rowNum, colNum, TerrainName.left_inner_CornerRiver);
            }
        }
        else if (riverType == (int)RiverType.CornerInner_Right)
        {
            if (isTerrainSprite) {
                SetTerrainSprite(rowNum, colNum, TerrainName.right_inner_CornerRiver);
            } else {
                SetLandSprite(rowNum, colNum, TerrainName.right_inner_CornerRiver);
            }
        }
        else if (riverType == (int)RiverType.T_River_3Direction_up || riverType == (int)RiverType.T_River_3Direction_right || riverType == (int)RiverType.T_River_3Direction_bottom || riverType == (int)RiverType.T_River_3Direction_left)
        {
            if (isTerrainSprite) {
                SetTerrainSprite(rowNum, colNum, TerrainName.T_River);
            } else {
                SetLandSprite(rowNum, colNum, TerrainName.T_River);
            }
        }
        else if (riverType == (int)RiverType.Cross_River_4Direction)
        {
            // A cross is always drawn on the land image, whatever isTerrainSprite says.
            SetLandSprite(rowNum, colNum, TerrainName.crossRiver);
        }
    }

    /// <summary>
    /// 设置水域精灵的角度
    /// </summary>
    void RotateRiverSprite(bool isTerrainSprite, int riverType, int row, int col)
    {
        // Rotates the river sprite by its type. CreateMap does not call this for the four corner
        // types, so their angles listed here only apply when another caller uses them.
        switch (riverType)
        {
            case (int)RiverType.Straight_Horizontal:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
            case (int)RiverType.Straight_Vertical:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
            case (int)RiverType.CornerOut_Right:
                RotateSprite(isTerrainSprite, row, col, 90);
                break;
            case (int)RiverType.CornerOut_Left:
                RotateSprite(isTerrainSprite, row, col, 180);
                break;
            case (int)RiverType.CornerInner_Left:
                RotateSprite(isTerrainSprite, row, col, -90);
                break;
            case (int)RiverType.CornerInner_Right:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
            case (int)RiverType.T_River_3Direction_right:
                RotateSprite(isTerrainSprite, row, col, 90);
                break;
            case (int)RiverType.T_River_3Direction_up:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
            case (int)RiverType.T_River_3Direction_left:
                RotateSprite(isTerrainSprite, row, col, -180);
                break;
            case (int)RiverType.T_River_3Direction_bottom:
                RotateSprite(isTerrainSprite, row, col, -90);
                break;
            case (int)RiverType.Cross_River_4Direction:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
            default:
                RotateSprite(isTerrainSprite, row, col, 0);
                break;
        }
    }

    /// <summary>
    /// 设置格子的角度
    /// </summary>
    /// <param name="rowIndex"></param>
    /// <param name="columnIndex"></param>
    /// <param name="angle"></param>
    void RotateSprite(bool isTerrainSprite, int rowIndex, int columnIndex, float angle)
    {
        // Sets world-space euler angles, so the resulting angle does not depend on any rotation of
        // the parent objects.
        if (isTerrainSprite) {
            mapCells[rowIndex, columnIndex].terrainImage.transform.eulerAngles = new Vector3(0, 0, angle);
        } else {
            mapCells[rowIndex, columnIndex].landImage.transform.eulerAngles = new Vector3(0, 0, angle);
        }
    }

    /// <summary>
    /// 设置小城图片
    /// </summary>
    /// <param name="rowIndex"></param>
    /// <param name="columnIndex"></param>
    void SetSmallCitySprite(int rowIndex, int columnIndex)
    {
        SetTerrainSprite(rowIndex, columnIndex, TerrainName.smallCity);
    }
    /// <summary>
    /// 设置大城图片
    /// </summary>
    /// <param name="rowIndex"></param>
    /// <param name="columnIndex"></param>
    void SetBigCitySprite(int rowIndex, int columnIndex)
    {
        // The farm land goes under the city, and the enlarged terrain sprite is scaled after
        // SetTerrainSprite, so its pixel-perfect resize does not undo the scale.
        SetTerrainSprite(rowIndex, columnIndex, TerrainName.bigCity);
        SetLandSprite(rowIndex, columnIndex, TerrainName.farm);
        mapCells[rowIndex, columnIndex].terrainImage.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
    }

    /// <summary>
    /// 设置中城图片
    /// </summary>
    /// <param name="row"></param>
    /// <param name="column"></param>
    public void SetMiddleCity(int row, int column)
    {
        SetTerrainSprite(row, column, TerrainName.middleCity);
    }

    /// <summary>
    /// 重新设置精灵的宽和高
    /// </summary>
    /// <param name="isTerrain"></param>
    /// <param name="rowIndex"></param>
    /// <param name="columnIndex"></param>
    void ResetSpriteSize(bool isTerrain, int rowIndex, int columnIndex)
    {
        // Resizes the chosen sprite to its atlas pixel size. Any fixed size a caller wants must be
        // applied after this.
        if (isTerrain)
        {
            mapCells[rowIndex, columnIndex].terrainImage.MakePixelPerfect();
        }
        else
        {
            mapCells[rowIndex, columnIndex].landImage.MakePixelPerfect();
        }
    }

    /// <summary>
    /// 设置地形
    /// </summary>
    void SetTerrainSprite(int rowIndex, int columnIndex, string imageName)
    {
        // The sprite is resized to its pixel size first, and Road cells are then forced to 65 by
        // 65 on both images, so road tiles keep the same size whatever the sprite's source size.
        mapCells[rowIndex, columnIndex].terrainImage.spriteName = imageName;
        ResetSpriteSize(true, rowIndex, columnIndex);
        if (mapCells[rowIndex, columnIndex].TerrainId == FactionTerrainID.Road)
        {
            mapCells[rowIndex, columnIndex].terrainImage.width = 65;
            mapCells[rowIndex, columnIndex].terrainImage.height = 65;
            mapCells[rowIndex, columnIndex].landImage.width = 65;
            mapCells[rowIndex, columnIndex].landImage.height = 65;
        }
        
    }

    /// <summary>
    /// 设置森林图片
    /// </summary>
    /// <param name="rowIndex"></param>
    /// <param name="columnIndex"></param>
    /// <param name="imageName"></param>
    void SetForestSprite(int rowIndex, int columnIndex, string imageName)
    {
        // Random.Range with floats gives a value from 0 to 1, so about one farm cell in five gets
        // the decoration sprite. The others keep their base image, and the result changes on each
        // first build.
        float randomNum = UnityEngine.Random.Range(0, 1f);
        if (randomNum > 0.8f)
        {
            mapCells[rowIndex, columnIndex].terrainImage.spriteName = imageName;
            ResetSpriteSize(true, rowIndex, columnIndex);
        }
    }

    /// <summary>
    /// 设置地图图片
    /// </summary>
    void SetLandSprite(int rowIndex, int columnIndex, string imageName)
    {
        // Land is resized to pixel size first; the fixed sizes below then override it for the
        // listed terrain types.
        mapCells[rowIndex, columnIndex].landImage.spriteName = imageName;
        ResetSpriteSize(false, rowIndex, columnIndex);
        //道路和城市的图片都比地面小
        if (mapCells[rowIndex, columnIndex].TerrainId == FactionTerrainID.Road)
        {
            mapCells[rowIndex, columnIndex].terrainImage.width = 65;
            mapCells[rowIndex, columnIndex].terrainImage.height = 65;
        }
        else if (mapCells[rowIndex, columnIndex].TerrainId == FactionTerrainID.SmallCity || mapCells[rowIndex, columnIndex].TerrainId == FactionTerrainID.MiddleCity)
        {
            // Small and middle city land is set to 65 by 65. Other cities keep the pixel-perfect
            // size from ResetSpriteSize.
            mapCells[rowIndex, columnIndex].landImage.width = 65;
            mapCells[rowIndex, columnIndex].landImage.height = 65;
        }
    }

    void SetLastRowColumn()
    {

    }

    /// <summary>
    /// 设置城市名字
    /// </summary>
    void SetCityName(int rowIndex, int columnIndex)
    {
        // Takes client row and column. The label shows the localized text of the cell's name key
        // and requires cityNameLabel from AddProperty.
        FactionMapCellData cellData = DataManager.GetFactionMapCellData(rowIndex, columnIndex);
        mapCells[rowIndex, columnIndex].cityNameLabel.text = TextManager.GetText(cellData.NameLocKey);
    }

    /// <summary>
    /// 刷新城池名字
    /// </summary>
    public void RefreshAllCityName() {

        // The colour is reset to black because RefreshCitySoldierCount sets it to white for the
        // count display.
        for (int i = 0; i < cityList.Count; i++)
        {
            FactionBattleMapCell cell = cityList[i] as FactionBattleMapCell;
            cell.cityNameLabel.color = Color.black;
            SetCityName(cell.row, cell.column);
        }
        // Clearing the flag stops later refresh calls without forceRefresh from putting counts
        // back on the labels.
        isDisplaySoldier = false;
}
    /// <summary>
    /// 显示城和集中点名字
    /// </summary>
    void ShowCityName(bool isShow, int rowIndex, int columnIndex)
    {
        // Hides or shows only the label object. The label's text and colour are not changed.
        mapCells[rowIndex, columnIndex].cityNameLabel.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 根绝阵营的不同显示相像底板
    /// </summary>
    void SetCityNameBG(FactionID factionId, int rowIndex, int columnIndex)
    {
            // The atlas is set again on every call. A faction id other than the three handled
            // below keeps the previous sprite.
            mapCells[rowIndex, columnIndex].cityNameBG.atlas = factionAtlas;
            if (factionId == FactionID.None)
            {//中立
                mapCells[rowIndex, columnIndex].cityNameBG.spriteName = "nameLabelBG_2";
            }
            else if (factionId == FactionID.Faction1)
            {//蜀
                mapCells[rowIndex, columnIndex].cityNameBG.spriteName = "nameLabelBG_3";
            }
            else if (factionId == FactionID.Faction2)
            {//魏
                mapCells[rowIndex, columnIndex].cityNameBG.spriteName = "nameLabelBG_1";
            }
    }

    /// <summary>
    /// 设置攻击箭头的位置和角度
    /// </summary>
    public void SetAttackArrowRotation(Vector3 position, Vector3 direction, float rotateAngle)
    {
        battleArrow.transform.position = position;
        battleArrow.transform.eulerAngles = -Vector3.right;
        // Vector3.Angle gives an unsigned angle from 0 to 180, so the angle is negated when the
        // current row index is lower than the previous one. Moves toward lower rows then turn the
        // other way.
        if (FactionBattleUI.FBMyInfo.sitePosX < FactionBattleUI.FBMyInfo.lastSitePosX) {
            rotateAngle = -rotateAngle;
        }
        battleArrow.transform.eulerAngles = new Vector3(0, 0, rotateAngle);
        // Shows the arrow only when a previous site is recorded, and sets its width from the
        // distance between the two cells.
        ShowBattleArrow();
    }
    public Vector3 GetArrowDirection(int row, int column)
    {
        // World-space unit vector from the previous site to the given cell, used to orient the
        // attack arrow.
        Vector3 finalPosition = GetMapCellPosition(row, column);
        Vector3 beginningPosition = GetMapCellPosition(FactionBattleUI.FBMyInfo.lastSitePosX, FactionBattleUI.FBMyInfo.lastSitePosY);
        return (finalPosition - beginningPosition).normalized;
    }
    public Vector3 GetArrowPosition(int row, int column)
    {
        Vector3 finalPosition = GetMapCellPosition(row, column);
        Vector3 beginningPosition = GetMapCellPosition(FactionBattleUI.FBMyInfo.lastSitePosX, FactionBattleUI.FBMyInfo.lastSitePosY);
        Vector3 directionVector3 = finalPosition - beginningPosition;
        // Only x and y are halved, so the result is the x/y midpoint with the target's z. For
        // example, start (0,0,0) and target (2,4,1) give (1,2,1).
        directionVector3 = new Vector3(directionVector3.x * 0.5f, directionVector3.y * 0.5f, directionVector3.z);
        return beginningPosition + directionVector3;
    }
    /// <summary>
    /// 显示战斗方向
    /// </summary>
    void ShowBattleArrow()
    {
        // A previous position of 0 or less in both row and column means no earlier site, and then
        // no arrow is drawn.
        if (FactionBattleUI.FBMyInfo.lastSitePosX <= 0 && FactionBattleUI.FBMyInfo.lastSitePosY <= 0)
        {
            battleArrow.gameObject.SetActive(false);
        }
        else
        {
            SetBattleArrow(FactionBattleUI.FBMyInfo.lastSitePosX, FactionBattleUI.FBMyInfo.lastSitePosY, FactionBattleUI.FBMyInfo.sitePosX, FactionBattleUI.FBMyInfo.sitePosY);
            battleArrow.gameObject.SetActive(true);
        }
    }
    public void ShowBattleArrow(bool isShow)
    {
        battleArrow.gameObject.SetActive(isShow);
    }
    /// <summary>
    /// 设置方向
    /// </summary>
    public void SetBattleArrow(int lastSitePosX, int lastSitePosY, int sitePosX, int sitePosY)
    {
        // Uses local positions, so the width is in the grid's own units. For example, cells 150
        // apart give an arrow width of 100, with the fraction truncated.
        Vector3 beginningPosition = GetMapCellPosition(lastSitePosX, lastSitePosY, true);
        Vector3 finalPosition = GetMapCellPosition(sitePosX, sitePosY, true);
        float distance = Vector3.Distance(beginningPosition, finalPosition);
        float attackArrowWidth = distance * 2 / 3;
        battleArrow.width = (int)attackArrowWidth;
    }

    /// <summary>
    /// World position by default. Pass true for the position relative to the grid, as
    /// SetBattleArrow does.
    /// </summary>
    public Vector3 GetMapCellPosition(int row, int column, bool isLocalPos = false)
    {
        if (isLocalPos)
        {
            return mapCells[row, column].transform.localPosition;
        }
        else
        {
            return mapCells[row, column].transform.position;
        }
    }

    public FactionBattleMapCell GetMapCell(int row, int column)
    {
        return mapCells[row, column];
    }

    /// <summary>
    /// 获取可移动到目的地,根据上一步的上下左右方向
    /// </summary>
    /// <param name="isFirstCell">是否为起点</param>
    void GetCity(int row, int column, int fromDir, bool isFirstCell = false)
    {
        //输入的row和column为客户端的坐标系统
        if (!isFirstCell)
        {
            //判断是否可通过，可以在考虑是否已经走过
            if (row >= 0 && column >= 0 && row < arrayRow && column < arrayColumn && !(mapCells[row, column].hasJudged))
            {
                //判断城池地形
                if (mapCells[row, column].TerrainId == FactionTerrainID.SmallCity || mapCells[row, column].TerrainId == FactionTerrainID.BigCity || mapCells[row, column].TerrainId == FactionTerrainID.MiddleCity)
                {
                    // Reaching a small, big or middle city stops the flood there, and only a city
                    // other than the player's own site is recorded. Relive and granary cities are
                    // not in this test, so the flood treats them like any cell with a pass time.
                    if(row != FactionBattleUI.FBMyInfo.sitePosX || column != FactionBattleUI.FBMyInfo.sitePosY)
                        AddToCanMoveToCityList(row, column);
                    return;
                }
                else if (mapCells[row, column].passTime != -1)
                {
                    // Only passable non-city cells are marked, so each such cell is expanded at
                    // most once per search. City cells can be reached again, and
                    // AddToCanMoveToCityList removes the duplicates.
                    mapCells[row, column].hasJudged = true;
                    // fromDir is the direction just travelled (0 up, 1 right, 2 down, 3 left). The
                    // reverse direction is skipped; for example, after moving up, the search tries
                    // up, left and right but not down.
                    if (fromDir == 0)
                    {
                        GetCity(row - 1, column, 0, false);//上
                        GetCity(row, column - 1, 3, false);//左
                        GetCity(row, column + 1, 1, false);//右
                    }
                    else if (fromDir == 1)
                    {
                        GetCity(row - 1, column, 0, false);//上
                        GetCity(row + 1, column, 2, false);//下
                        GetCity(row, column + 1, 1, false);//右
                    }
                    else if (fromDir == 2)
                    {
                        GetCity(row, column - 1, 3, false);//左
                        GetCity(row + 1, column, 2, false);//下
                        GetCity(row, column + 1, 1, false);//右

                    }
                    else if (fromDir == 3)
                    {
                        GetCity(row - 1, column, 0, false);//上
                        GetCity(row + 1, column, 2, false);//下
                        GetCity(row, column - 1, 3, false);//左
                    }
                }
                else
                {
                    return;
                }
            }
        }
        else
        {
            // The start call clears every hasJudged flag first, so each search starts fresh. The
            // start cell itself is never marked or tested.
            foreach (FactionBattleMapCell cell in mapCells)
            {
                cell.hasJudged = false;
            }
            GetCity(row - 1, column, 0, false);//上
            GetCity(row + 1, column, 2, false);//下
            GetCity(row, column - 1, 3, false);//左
            GetCity(row, column + 1, 1, false);//右
        }
    }

    /// <summary>
    /// originClientID,targetClientID = 客户端坐标
    /// </summary>
    /// <param name="originRow"></param>
    /// <param name="originColumn"></param>
    /// <param name="targetRow"></param>
    /// <param name="targetColumn"></param>
    public void GetRoute(int originRow, int originColumn, int targetRow, int targetColumn, int step, bool isFirstCell = false)
    {
        // Depth-first search over passable cells that tries every path, backtracking through mark.
        // A city cell ends a branch, so routes never pass through another small, big or middle
        // city. The start cell, flagged by isFirstCell, is the only city expanded.
        if (!isFirstCell)
        {
            if (mapCells[originRow, originColumn].TerrainId == FactionTerrainID.SmallCity || mapCells[originRow, originColumn].TerrainId == FactionTerrainID.BigCity || mapCells[originRow, originColumn].TerrainId == FactionTerrainID.MiddleCity)
            {
                // The route is recorded only when this branch reached the target in fewer steps
                // than the best so far. For example, origin, one road cell, then target gives step
                // 2, and the list holds that one road cell.
                if (originRow == targetRow && originColumn == targetColumn && step < minStep)
                {
                    minStep = step;
                    routeArrayList.Clear();
                    // The path is read back from mark, which holds exactly the cells of the
                    // current branch. Collecting them row by row gives scan order, not walking
                    // order.
                    for (int i = 0; i < arrayRow; i++)
                    {
                        for (int j = 0; j < arrayColumn; j++)
                        {
                            if (mark[i, j] != 0 && mapCells[i, j].TerrainId != FactionTerrainID.SmallCity && mapCells[i, j].TerrainId != FactionTerrainID.BigCity && mapCells[i, j].TerrainId != FactionTerrainID.MiddleCity)
                            {
                                routeArrayList.Add(mapCells[i, j]);
                            }
                        }
                    }
                }
                // Any city other than the start ends the branch here, whether or not it is the
                // target.
                return;
            }
        }

        for (int i = 0; i <= 3; i++)
        {
            int nextRow = originRow + next[i, 0];
            int nextColumn = originColumn + next[i, 1];
            // A neighbour is entered only if it is inside the grid, passable (passTime is not -1)
            // and not already on the current path.
            if (nextRow >= 0 && nextRow < arrayRow && nextColumn >= 0 && nextColumn < arrayColumn && mapCells[nextRow, nextColumn].passTime != -1 && mark[nextRow, nextColumn] == 0)
            {
                mark[nextRow, nextColumn] = 1;
                GetRoute(nextRow, nextColumn, targetRow, targetColumn, step + 1);
                // Unmarking after the recursive call lets other paths use this cell again. This
                // allows every path to be tried and leaves mark all zeros afterwards.
                mark[nextRow, nextColumn] = 0;
            }
        }
    }

    public void ResetList()
    {
        // Only the best length is reset. routeArrayList keeps its old contents until a new route
        // to the target is found.
        minStep = 1000;
    }

    public ArrayList GetRouteArraylist()
    {
        // Returns the live list rather than a copy, so the next GetRoute that finds a route
        // changes what callers are holding.
        return routeArrayList;
    }

    /// <summary>
    /// 清理可达城池列表
    /// </summary>
    public void ClearCanMoveToCityList()
    {
        // Hides the tip arrow on every city in cityList, not only the reachable ones, then empties
        // the reachable list.
        if (canMoveToCityList != null)
        {
            for (int i = 0; i < cityList.Count; i++)
            {
                FactionBattleMapCell cell = cityList[i] as FactionBattleMapCell;
                ShowTipArrow(cell.row, cell.column);
            }
            canMoveToCityList.Clear();
        }
    }
    /// <summary>
    /// 添加到可达城池列表
    /// </summary>
    public void AddToCanMoveToCityList(int row, int column)
    {
        // Keeps the list free of duplicates, since GetCity can reach the same city from several
        // road cells.
        if (!canMoveToCityList.Contains(mapCells[row, column]))
        {
            canMoveToCityList.Add(mapCells[row, column]);
        }
    }

    public bool GetCityFromList(int row, int column)
    {
        if (canMoveToCityList.Contains(mapCells[row, column]))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 显示提示箭头
    /// </summary>
    public void ShowTipArrow(int row, int column, string spriteName = "rank_07", bool isShow = false)
    {
        // The defaults hide the arrow. Callers pass true and a sprite name to show it.
        if (isShow)
        {
            mapCells[row, column].tipArrow.gameObject.SetActive(true);
            SetTipArrow(row, column, spriteName);
        }
        else
        {
            mapCells[row, column].tipArrow.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 设置提示方向
    /// </summary>
    void SetTipArrow(int row, int column, string spriteName)
    {
        mapCells[row, column].tipArrow.spriteName = spriteName;
        // rank_08 is drawn unflipped and rank_07 is flipped vertically. Any other name changes
        // only the sprite, with no flip or resize.
        if (spriteName == "rank_08")
        {
            mapCells[row, column].tipArrow.flip = UIBasicSprite.Flip.Nothing;
            mapCells[row, column].tipArrow.MakePixelPerfect();
        }
        else if (spriteName == "rank_07")
        {
            mapCells[row, column].tipArrow.spriteName = "rank_07";
            mapCells[row, column].tipArrow.flip = UIBasicSprite.Flip.Vertically;
            mapCells[row, column].tipArrow.MakePixelPerfect();
        }
    }
        /// <summary>
    /// 刷新地图的数据信息
    /// </summary>
    public void CoroutineRefresh() {
        // The refresh is deferred through a coroutine started by name, and only while the map
        // object is active.
        if (FactionBattleUI.instance.FctBattleMap.gameObject.activeSelf)
        {
            StartCoroutine("FactionBattleMoveInfo", 0.0001f);
        }
    }
    /// <summary>
    /// 协程掉update
    /// </summary>
    IEnumerator FactionBattleMoveInfo(float waitTime)
    {
        // After the short wait the active state is checked again, so a map closed in between is
        // not refreshed.
        yield return new WaitForSeconds(waitTime);
        if (FactionBattleUI.instance.FctBattleMap.gameObject.activeSelf)
        {
            // siteID is split as client row*100+column; for example, 512 gives row 5, column 12. A
            // siteID of 0 gives row 0, column 0, and the panel is then hidden below.
            FactionBattleUI.FBMyInfo.sitePosX = FactionBattleUI.FBMyInfo.siteID / 100;
            FactionBattleUI.FBMyInfo.sitePosY = FactionBattleUI.FBMyInfo.siteID % 100;
            RefreshFactionBattleMoveInfo();
            if (FactionBattleUI.FBMyInfo.siteID == 0) {
                FactionBattleUI.instance.ShowMyInfo(false);
            }
        }
    }

        /// <summary>
    /// 刷新信息
    /// </summary>
    public void RefreshFactionBattleMoveInfo()
    {
        // A troop that is not alive goes to the final else branch, which shows the same dead-state
        // display as TroopDead.
        if (FactionBattleUI.FBMyInfo.teamAlive)
        {
            FactionBattleUI.instance.ShowTroopDeadSprite(false);
            if (FactionBattleUI.FBMyInfo.troopState == FactionTroopState.AtSite)
            {
                // Fight phase: counts are refreshed only if count mode is on, move arrows and the
                // attack arrow are hidden, and the horse is placed on the current site's cell.
                if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Fight)
                {
                    RefreshCitySoldierCount();
                    ClearCanMoveToCityList();
                    ShowBattleArrow(false);
                    FactionBattleUI.FBMyInfo.sitePosX = FactionBattleUI.FBMyInfo.siteID / 100;
                    FactionBattleUI.FBMyInfo.sitePosY = FactionBattleUI.FBMyInfo.siteID % 100;
                    FactionBattleUI.instance.RefreshHorsePosition(mapCells[FactionBattleUI.FBMyInfo.sitePosX, FactionBattleUI.FBMyInfo.sitePosY].transform.position, true, mapCells[FactionBattleUI.FBMyInfo.sitePosX, FactionBattleUI.FBMyInfo.sitePosY].transform);
                }
                else if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Operate)
                {
                    // Operate phase: reachable cities are recomputed from scratch by clearing the
                    // old arrows, flooding from the current site, and showing an arrow on each
                    // reachable city that has site data.
                    HideAllVFX();
                    ClearCanMoveToCityList();
                    GetTargetCell(FactionBattleUI.FBMyInfo.sitePosX, FactionBattleUI.FBMyInfo.sitePosY);
                    int mapCellRow = FactionBattleUI.FBMyInfo.sitePosX;
                    int mapCellColumn = FactionBattleUI.FBMyInfo.sitePosY;
                    // The horse is placed on the cell only when no previous site is recorded (both
                    // values 0).
                    if (FactionBattleUI.FBMyInfo.lastSitePosX == 0 && FactionBattleUI.FBMyInfo.lastSitePosY == 0)
                    {
                        FactionBattleUI.instance.RefreshHorsePosition(mapCells[mapCellRow, mapCellColumn].transform.position, true, mapCells[mapCellRow, mapCellColumn].transform);
                    }
                    ShowBattleArrow(false);
                    RefreshCitySoldierCount();
                }
                else if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Rest)
                {
                    HideAllVFX();
                }
                else if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Join)
                {
                    HideAllVFX();
                    // A siteID of 0 means the troop has no site yet, so the horse is not placed.
                    if (FactionBattleUI.FBMyInfo.siteID != 0)
                    {
                        FactionBattleUI.instance.RefreshHorsePosition(mapCells[FactionBattleUI.FBMyInfo.sitePosX, FactionBattleUI.FBMyInfo.sitePosY].transform.position, true, mapCells[FactionBattleUI.FBMyInfo.sitePosX, FactionBattleUI.FBMyInfo.sitePosY].transform);
                    }
                }
                else if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Reward)
                {
                    HideAllVFX();
                }
            }
            else if (FactionBattleUI.FBMyInfo.troopState == FactionTroopState.Moving)
            {
                HideAllVFX();
                FactionBattleUI.FBMyInfo.sitePosX = FactionBattleUI.FBMyInfo.siteID / 100;
                FactionBattleUI.FBMyInfo.sitePosY = FactionBattleUI.FBMyInfo.siteID % 100;
                // Without a recorded previous site, the server's fromSiteID is used, split the
                // same way; for example, 304 gives row 3, column 4.
                if (FactionBattleUI.FBMyInfo.lastSitePosX == 0 && FactionBattleUI.FBMyInfo.lastSitePosY == 0)
                {
                    FactionBattleUI.FBMyInfo.lastSitePosX = FactionBattleUI.FBMyInfo.fromSiteID / 100;
                    FactionBattleUI.FBMyInfo.lastSitePosY = FactionBattleUI.FBMyInfo.fromSiteID % 100;
                }
                Vector3 directionVector3 = FactionBattleUI.instance.FctBattleMap.GetArrowDirection(FactionBattleUI.FBMyInfo.sitePosX, FactionBattleUI.FBMyInfo.sitePosY);
                Vector3 arrowPosition = FactionBattleUI.instance.FctBattleMap.GetArrowPosition(FactionBattleUI.FBMyInfo.sitePosX, FactionBattleUI.FBMyInfo.sitePosY);
                // Angle measured from the left-pointing axis: moving straight left gives 0 and
                // moving straight right gives 180, and the sign is fixed later in
                // SetAttackArrowRotation.
                float arrowAngle = Vector3.Angle(-Vector3.right, directionVector3);
                FactionBattleUI.instance.FctBattleMap.SetAttackArrowRotation(arrowPosition, directionVector3, arrowAngle);
                // While moving, the horse sits at the arrow's midpoint instead of on a cell.
                FactionBattleUI.instance.RefreshHorsePosition(arrowPosition, false, null);
                ClearCanMoveToCityList();
                RefreshCitySoldierCount();
            }
            else if (FactionBattleUI.FBMyInfo.troopState == FactionTroopState.DoNotJoinBattle)
            {
                FactionBattleUI.instance.ShowMyInfo(false);
                FactionBattleUI.instance.ShowTroopDeadSprite(false);
                ShowBattleArrow(false);
                HideAllVFX();
                // SetCityBG must run before RefreshSlider, because the slider reads the faction
                // city counts that SetCityBG recounts.
                SetCityBG();
                RefreshSlider();
                FactionBattleUI.instance.ShowMyInfo(false);
                RefreshCitySoldierCount();
            }
            else if (FactionBattleUI.FBMyInfo.troopState == FactionTroopState.NoJoinTroop)
            {
                HideAllVFX();
                FactionBattleUI.instance.ShowMyInfo(false);
            }
            else if (FactionBattleUI.FBMyInfo.troopState == FactionTroopState.TroopDead)
            {
                HideAllVFX();
                FactionBattleUI.instance.ShowMyInfo(false);
                ClearCanMoveToCityList();
                FactionBattleUI.instance.ShowTroopDeadSprite(true);
                ShowBattleArrow(false);
            }
        }
        else
        {
            HideAllVFX();
            FactionBattleUI.instance.ShowMyInfo(false);
            ClearCanMoveToCityList();
            FactionBattleUI.instance.ShowTroopDeadSprite(true);
            ShowBattleArrow(false);
        }

        // During the Fight phase the sword effect is shown on every city whose site is in PK,
        // whatever this player's troop state is.
        if (FactionBattleUI.CurrentPhase == FactionBattlePhase.Fight) {
            for (int i = 0; i < cityList.Count; i++) {
                FactionBattleMapCell cell = cityList[i] as FactionBattleMapCell;
                if (FactionBattleUI.instance.Sites.ContainsKey(cell.row * 100 + cell.column))
                {
                    FactionBattleSite site = FactionBattleUI.instance.Sites[cell.row * 100 + cell.column];
                    if (site.isPK) {
                        PlaySingleVFX(cell.row, cell.column);
                    }
                }
            }
        }
}

        /// <summary>
    /// 获取目标的格子
    /// </summary>
    public void GetTargetCell(int row, int column)
    {
        // Floods from the current site to fill canMoveToCityList, then marks each reachable city
        // that has site data.
        GetCity(row, column, 0, true);
        for (int i = 0; i < canMoveToCityList.Count; i++)
        {
            FactionBattleMapCell cell = canMoveToCityList[i] as FactionBattleMapCell;
            int siteId = cell.row * 100 + cell.column;
            if (FactionBattleUI.instance.Sites.ContainsKey(siteId))
            {
                FactionBattleSite site = FactionBattleUI.instance.Sites[siteId];
                // Own-faction or neutral cities get the rank_07 arrow and enemy cities get
                // rank_08. Reachable cities with no entry in Sites get no arrow.
                if (FactionBattleUI.FBMyInfo.factionId == site.factionId || site.factionId == FactionID.None)
                {
                    ShowTipArrow(cell.row, cell.column, "rank_07", true);
                }
                else
                {
                    ShowTipArrow(cell.row, cell.column, "rank_08", true);
                }
            }
        }
    }

    /// <summary>
    /// 获取某个格子的阵营
    /// </summary>
    FactionID GetCityFaction(int row, int column)
    {
        //输入的row和column为客户端的坐标系统
        if (FactionBattleUI.instance.Sites.ContainsKey(row * 100 + column))
        {
            // Sites is keyed by client row*100+column. A cell with no entry counts as neutral.
            return FactionBattleUI.instance.Sites[row * 100 + column].factionId;
        }
        return FactionID.None;
    }

    /// <summary>
    /// 根据阵营设置城市底板
    /// </summary>
    public void SetCityBG()
    {
        // Counts are reset and then rebuilt from Sites. Cities without an entry keep their old
        // background and are not counted.
        faction1CityCount = 0;
        faction2CityCount = 0;
        for (int i = 0; i < cityList.Count; i++)
        {
            FactionBattleMapCell cell = cityList[i] as FactionBattleMapCell;
            if (FactionBattleUI.instance.Sites.ContainsKey(cell.row * 100 + cell.column))
            {
                FactionID factionId = GetCityFaction(cell.row, cell.column);
                SetCityNameBG(factionId, cell.row, cell.column);
                if (factionId == FactionID.Faction1)
                {
                    faction1CityCount++;
                }
                else if (factionId == FactionID.Faction2)
                {
                    faction2CityCount++;
                }
            }
        }
    }

    /// <summary>
    /// 刷新进度条
    /// </summary>
    public void RefreshSlider()
    {
        FactionBattleUI.instance.ShowFactionBattleSlider(true);
        float faction1CityPercent = 0.0f;
        if (faction1CityCount + faction2CityCount > 0)
        {
            // Share of the counted cities held by Faction1. For example, 3 against 1 gives 0.75,
            // and when neither faction holds a city the value stays 0.
            faction1CityPercent = ((float)faction1CityCount) / ((float)(faction1CityCount + faction2CityCount));
        }
        FactionBattleUI.instance.factionBattleSlider.value = faction1CityPercent;
        FactionBattleUI.instance.RefreshPointer();
    }

    /// <summary>
    /// 刷新已知城池兵力情况
    /// </summary>
    public void RefreshCitySoldierCount(bool forceRefresh = false)
    {
        // Without forceRefresh, counts are redrawn only when they are already showing, so periodic
        // refreshes do not overwrite city names.
        if (isDisplaySoldier || forceRefresh)
        {
            for (int i = 0; i < cityList.Count; i++)
            {
                FactionBattleMapCell cell = cityList[i] as FactionBattleMapCell;
                if (FactionBattleUI.instance.Sites.ContainsKey(cell.row * 100 + cell.column))
                {
                    FactionBattleSite site = FactionBattleUI.instance.Sites[cell.row * 100 + cell.column];
                    cell.cityNameLabel.color = Color.white;
                    // NGUI colour markup shows troopNum1, a black colon, then troopNum2. A city
                    // with no site entry keeps its current text.
                    cell.cityNameLabel.text = string.Format("[00CCFF]{0}[-] [000000]:[-] [CD0000]{1}[-]", site.troopNum1, site.troopNum2);
                }
            }
            isDisplaySoldier = true;
        }
    }
    /// <summary>
    /// 添加到城池列表
    /// </summary>
    public void AddToCityList(int row, int column)
    {
        // Adds the cell only if it is not already present, so calling it again for the same city
        // leaves a single entry.
        if (!cityList.Contains(mapCells[row, column])) {
            cityList.Add(mapCells[row, column]);
        }
        if (!cityList.Contains(mapCells[row, column]))
        {
            cityList.Add(mapCells[row, column]);
        }
    }
    /// <summary>
    /// 清理城池列表
    /// </summary>
    public void ClearCity()
    {
        cityList.Clear();
    }

    /// <summary>
    /// 播放城池烟雾特效
    /// </summary>
    void PlayFactionSmokeVFX()
    {
        for (int i = 0; i < cityList.Count; i++)
        {
            FactionBattleMapCell cell = cityList[i] as FactionBattleMapCell;
            // Smoke is added only to cities that have no "swordVFX" child. It is then named
            // "swordVFX" itself, so later lookups by that name find the smoke instead.
            if (cell.transform.Find("swordVFX") == null)
            {
                ParticleSystem vfx = VFXManager.GetInstance().PlayVFX(SkillVFX.warMaskSmoke, cell.transform.position);
                // The particle start size is set right after the effect starts, and the effect is
                // reparented to the city cell and centred on it.
                vfx.startSize = 0.004f;
                vfx.transform.parent = mapCells[cell.row, cell.column].transform;
                vfx.transform.localPosition = Vector3.zero;
                vfx.name = "swordVFX";
                if (battleParticleList.Contains(vfx)) {
                    battleParticleList.Remove(vfx);
                } else {
                    battleParticleList.Add(vfx);
                }
            }
        }
    }
    /// <summary>
    /// 隐藏单个格子特效
    /// </summary>
    /// <param name="row"></param>
    /// <param name="column"></param>
    void HideSingleVFX(int row, int column)
    {
        // Only deactivates the effect object; it stays on the cell, so PlaySingleVFX can reuse it.
        if (mapCells[row, column].transform.Find("swordVFX") != null)
        {
            Transform swordVFX = mapCells[row, column].transform.Find("swordVFX");
            swordVFX.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 隐藏全部特效
    /// </summary>
    void HideAllVFX()
    {
        // Only cities with an entry in Sites are hidden. Effects on other cities stay as they are.
        for (int i = 0; i < cityList.Count; i++)
        {
            FactionBattleMapCell cell = cityList[i] as FactionBattleMapCell;
            if (FactionBattleUI.instance.Sites.ContainsKey(cell.row * 100 + cell.column))
            {
                HideSingleVFX(cell.row, cell.column);
            }
        }
    }
    /// <summary>
    /// 单个播放
    /// </summary>
    void PlaySingleVFX(int row, int column)
    {
        // An existing effect is activated only when its site is in PK. If the child is missing, a
        // new one is created and activated without checking PK.
        if (mapCells[row, column].transform.Find("swordVFX") != null)
        {
            if (FactionBattleUI.instance.Sites.ContainsKey(row * 100 + column))
            {
                FactionBattleSite site = FactionBattleUI.instance.Sites[row * 100 + column];
                if (site.isPK)
                {
                    Transform swordVFX = mapCells[row, column].transform.Find("swordVFX");
                    swordVFX.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Created the same way as in AddProperty, but left active.
            GameObject vfxObj = NGUITools.AddChild(mapCells[row, column].gameObject, battleVFXPrefab);
            vfxObj.name = "swordVFX";
            vfxObj.transform.localPosition = Vector3.one;
            vfxObj.transform.localScale = Vector3.one;
            vfxObj.SetActive(true);
        }
    }

    /// <summary>
    /// 更新vfx
    /// </summary>
    public void RefreshVFX()
    {
        // Runs only while the map is being dragged in the Fight phase. PK cities whose world y
        // lies between -0.720 and 0.530 (exclusive) show the effect, and those outside that band
        // have it hidden.
        if (mapScrollView.isDragging && FactionBattleUI.CurrentPhase == FactionBattlePhase.Fight)
        {
            for (int i = 0; i < cityList.Count; i++)
            {
                FactionBattleMapCell cell = cityList[i] as FactionBattleMapCell;
                if (FactionBattleUI.instance.Sites.ContainsKey(cell.row * 100 + cell.column))
                {
                    FactionBattleSite site = FactionBattleUI.instance.Sites[cell.row * 100 + cell.column];
                    if (site.isPK)
                    {
                        if (cell.transform.position.y >= 0.530f || cell.transform.position.y <= -0.720f) {
                            HideSingleVFX(cell.row, cell.column);
                        }
                        else
                        {
                            PlaySingleVFX(cell.row, cell.column);
                        }
                    }
                }
            }
        }
    }
}
