/*
 * One tile of the faction battle map, holding its grid row and column and its terrain ID. The road
 * code picks land and terrain sprite names from the road shape and from whether the road is normal
 * or blocked, then sizes them. A city tile opens its site details outside the fight phase.
 * MapCellOnClick lets a living, non-moving team leader confirm a move: a route is fetched from
 * FctBattleMap and sent with FactionTeamMove. On success the callback updates the site page, last
 * position, attack arrow and horse, then requests a battle summary. Site IDs encode as row * 100 +
 * column.
 */
using UnityEngine;
using System.Collections;
using SimpleJson;

public class FactionBattleMapCell : MonoBehaviour 
{
	public System.Action<FactionBattleMapCell> Event_MapCellOnClick;
    public System.Action<FactionBattleMapCell> Event_MapCellTipArrowOnClick;
	public UISprite landImage;
	public UISprite terrainImage;
	
	// for cities
	[HideInInspector]
	public UILabel cityNameLabel;
	[HideInInspector]
	public UISprite cityNameBG;
	[HideInInspector]
	public UISprite tipArrow;
	[HideInInspector]
	public TweenPosition tipArrowTween;
	[HideInInspector]
	public UILabel soildierCount;
	
	public UIDragScrollView dragScrollView;
	
	public int passTime;
	
	public int row = 0;
	public int column = 0;
	
	public bool hasJudged = false;
	
	FactionTerrainID terrainId;
	public FactionTerrainID TerrainId
	{
		get {
				return terrainId; 
			}
		set
        {
            terrainId = value;
        }
	}
	
	/// <summary>
	/// Hooks the tile's drag into the map's scroll view so dragging a tile scrolls the map;
	/// factionBattleUI.FctBattleMap must exist by the time Start runs.
	/// </summary>
	void Start()
	{
		dragScrollView.scrollView = UISystem.Instance.factionBattleUI.FctBattleMap.mapScrollView;
	}
	
	public void ShowTerrain(bool show)
	{
		terrainImage.gameObject.SetActive(show);
	}
	
	public void CellOnClick()
	{
		// Only the five city terrain IDs react; clicks on any other tile do nothing here.
		if (terrainId == FactionTerrainID.BigCity|| terrainId == FactionTerrainID.SmallCity || terrainId == FactionTerrainID.MiddleCity || terrainId == FactionTerrainID.GranaryCity || terrainId == FactionTerrainID.ReliveCity)
		{
			CityMapCellOnClick();
		}
	}
	
	public void MapCellOnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		// Only a leader whose team is alive and not already moving gets the move confirmation;
		// everyone else just hears the click sound.
		if (FactionBattleUI.FBMyInfo.iAmLeader && FactionBattleUI.FBMyInfo.teamAlive && FactionBattleUI.FBMyInfo.troopState != FactionTroopState.Moving)
		{
			// confirm
			UISystem.ShowDialog(
					TextManager.GetText("fb_confirm_move"),
					string.Empty,
					ConfirmStyle.YesNo,
							XiaoChanStyle.normal,
							MoveConfirm);
		}
	}

	void MoveConfirm(bool result)
	{
		if (result)
		{
			// Even after confirmation, the move is sent only when GetCityFromList accepts this row
			// and column.
			if (UISystem.Instance.factionBattleUI.FctBattleMap.GetCityFromList(row, column) == true)
			{
				// Positions are packed as row * 100 + column, e.g. position (3, 7) gives 307 and
				// target row 12, column 5 gives 1205; a column of 100 or more would collide with
				// the next row.
				int originClientID = FactionBattleUI.FBMyInfo.sitePosX * 100 + FactionBattleUI.FBMyInfo.sitePosY;
				int targetClientID = row * 100 + column;
				
				// ResetList, GetRoute and GetRouteArraylist are called in this order on the same
				// map object, and the list read last is what gets sent as the route.
				FactionBattleUI.instance.FctBattleMap.ResetList();
				FactionBattleUI.instance.FctBattleMap.GetRoute(FactionBattleUI.FBMyInfo.sitePosX,
					FactionBattleUI.FBMyInfo.sitePosY, row, column, 0, true);
				
				ArrayList route = FactionBattleUI.instance.FctBattleMap.GetRouteArraylist();
				NetworkManager.FactionTeamMove(originClientID, targetClientID, route, FactionTeamMoveCallBack);
			}
		}
	}
	
	public void CityMapCellOnClick()
	{
		if (FactionBattleUI.CurrentPhase != FactionBattlePhase.Fight)
		{
			UISystem.Instance.factionBattleUI.siteDetailPage.Show(row * 100 + column);
		}
		else
		{
			UISystem.ShowDialog(TextManager.GetText("fb_no_detail_when_figiting"), string.Empty, ConfirmStyle.Yes, XiaoChanStyle.normal);
		}
	}
	
	public void FactionTeamMoveCallBack(JsonObject data)
	{
		// Only CODE_OK triggers any update; other codes are only logged.
		int code = System.Convert.ToInt32(data["code"]);
		string msg  = System.Convert.ToString(data["msg"]);
		Debug.Log(string.Format("FactionTeamMoveCallBack  --------------- with code:{0} data:{1} msg{2}", code, data, msg));
		if (NetworkManager.CODE_OK == code)
		{
			UISystem.Instance.factionBattleUI.siteDetailPage.SetSiteRowColumn(row, column);
			// The last position is decoded from the siteID held when the reply arrives, e.g. 1205
			// gives X = 12 and Y = 5.
			FactionBattleUI.FBMyInfo.lastSitePosX = FactionBattleUI.FBMyInfo.siteID / 100;
			FactionBattleUI.FBMyInfo.lastSitePosY = FactionBattleUI.FBMyInfo.siteID % 100;
			
			// move the arrow and the character sprite
			Vector3 direction = FactionBattleUI.instance.FctBattleMap.GetArrowDirection(row,column);
			Vector3 pos 	= FactionBattleUI.instance.FctBattleMap.GetArrowPosition(row,column);
			// Vector3.Angle returns an unsigned 0–180 angle from the left direction, e.g. a
			// direction pointing straight up gives 90.
			float arrowAngle 	= Vector3.Angle(-Vector3.right,direction);
			
			FactionBattleUI.instance.FctBattleMap.SetAttackArrowRotation(pos, direction, arrowAngle);
			FactionBattleUI.instance.FctBattleMap.SetBattleArrow(FactionBattleUI.FBMyInfo.lastSitePosX, FactionBattleUI.FBMyInfo.lastSitePosY,
					row, column);
			FactionBattleUI.instance.FctBattleMap.ShowBattleArrow(true);
			FactionBattleUI.instance.RefreshHorsePosition(pos, false);
			
			// The move targets are cleared first, then a fresh summary is requested and handled by
			// FactionBattleSummaryFinish.
			FactionBattleUI.instance.FctBattleMap.ClearCanMoveToCityList();
			NetworkManager.FactionBattleSummary(FactionBattleUI.instance.FactionBattleSummaryFinish);
		}
	}
	
	/// <summary>
	/// Every case passes the same value it matched, and the default passes the raw type, so the
	/// result is the same as calling SetRoadSprite(isTerrainSprite, type, aroundType); isCity is
	/// not read.
	/// </summary>
	public void SetRoadType(bool isTerrainSprite, int type, int aroundType, bool isCity=false)
    {
        switch(type)
        {
        case (int)RoadType.HorizontalStraight:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.HorizontalStraight, aroundType);
            break;
        case (int)RoadType.VerticalStraight:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.VerticalStraight, aroundType);
            break;
        case (int)RoadType.RightOutCorner:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.RightOutCorner, aroundType);
            break;
        case (int)RoadType.LeftOutCorne:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.LeftOutCorne, aroundType);
            break;    
        case (int)RoadType.LeftInnerCorner:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.LeftInnerCorner, aroundType);
            break; 
        case (int)RoadType.RightInnerCorner:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.RightInnerCorner, aroundType);
            break; 
        case (int)RoadType.T_Up:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.T_Up, aroundType);
            break; 
        case (int)RoadType.T_Right:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.T_Right, aroundType);
            break;  
        case (int)RoadType.T_Left:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.T_Left, aroundType);
            break;  
        case (int)RoadType.T_Down:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.T_Down, aroundType);
            break; 
        case (int)RoadType.Cross:
		    SetRoadSprite(isTerrainSprite, (int)RoadType.Cross, aroundType);
            break; 
        default:
		    SetRoadSprite(isTerrainSprite, type, aroundType);
            break; 
        }
	}
	
	/// <summary>
	/// Each shape picks the plain sprite when TerrainId is Road or aroundType is 0, and the "2"
	/// variant when it is BlockRoad or aroundType is 1. Any other combination leaves both sprites
	/// as they were, and so does an unknown roadType.
	/// </summary>
	public void SetRoadSprite(bool isTerrainSprite, int roadType, int aroundType)
	{
            if (roadType == (int)RoadType.HorizontalStraight)
            {
            	// Only this branch tests TerrainId before aroundType. So BlockRoad with aroundType
            	// 0 gets horizontal_straight_Road2 here, but the plain sprite in the else branch
            	// below, where "Road or aroundType 0" is tested first.
            	if (isTerrainSprite)
	            {
	                if (TerrainId == FactionTerrainID.Road)
	                {
	                    SetLandSprite(row, column, TerrainName.horizontal_straight_Road);
	                    SetTerrainSprite(row, column, TerrainName.horizontal_straight_Road);
	                }
	                else if (TerrainId == FactionTerrainID.BlockRoad)
	                {
	                    SetLandSprite(row, column, TerrainName.horizontal_straight_Road2);
	                    SetTerrainSprite(row, column, TerrainName.horizontal_straight_Road2);
	                }
		            else if (aroundType == 0)
	                {
	                    SetLandSprite(row, column, TerrainName.horizontal_straight_Road);
	                    SetTerrainSprite(row, column, TerrainName.horizontal_straight_Road);
	                }
	                else if (aroundType == 1)
	                {
	                    SetLandSprite(row, column, TerrainName.horizontal_straight_Road2);
	                    SetTerrainSprite(row, column, TerrainName.horizontal_straight_Road2);
	                }
	            }
                else
                {
                    if (TerrainId == FactionTerrainID.Road || aroundType == 0)
                    {
                        SetLandSprite(row, column, TerrainName.horizontal_straight_Road);
                        SetTerrainSprite(row, column, TerrainName.horizontal_straight_Road);
                    }
                    else if (TerrainId == FactionTerrainID.BlockRoad || aroundType == 1)
                    {
                        SetLandSprite(row, column, TerrainName.horizontal_straight_Road2);
                        SetTerrainSprite(row, column, TerrainName.horizontal_straight_Road2);
                    }
                }
            }
            else if (roadType == (int)RoadType.VerticalStraight)
            {
                // For vertical roads both branches do the same thing, so isTerrainSprite has no
                // effect.
                if (isTerrainSprite)
                {
                    if (TerrainId == FactionTerrainID.Road || aroundType == 0)
                    {
                        SetLandSprite(row, column, TerrainName.vertical_straight_Road);
                        SetTerrainSprite(row, column, TerrainName.vertical_straight_Road);
                    }
                    else if (TerrainId == FactionTerrainID.BlockRoad || aroundType == 1)
                    {
                        SetLandSprite(row, column, TerrainName.vertical_straight_Road2);
                        SetTerrainSprite(row, column, TerrainName.vertical_straight_Road2);
                    }
                }
                else
                {
                    if (TerrainId == FactionTerrainID.Road || aroundType == 0)
                    {
                        SetLandSprite(row, column, TerrainName.vertical_straight_Road);
                        SetTerrainSprite(row, column, TerrainName.vertical_straight_Road);
                    }
                    else if (TerrainId == FactionTerrainID.BlockRoad || aroundType == 1)
                    {
                        SetLandSprite(row, column, TerrainName.vertical_straight_Road2);
                        SetTerrainSprite(row, column, TerrainName.vertical_straight_Road2);
                    }
                }
            }
            else if(roadType == (int)RoadType.RightOutCorner || roadType == (int)RoadType.LeftOutCorne || roadType == (int)RoadType.LeftInnerCorner || roadType == (int)RoadType.RightInnerCorner)
            {
                // For corners, and for T shapes below, isTerrainSprite decides which single image
                // gets the sprite; the other image keeps its previous one.
                if (isTerrainSprite)
                {
                    if (TerrainId == FactionTerrainID.Road || aroundType == 0)
                    {
                        SetTerrainSprite(row, column, TerrainName.cornerRoad);
                    }
                    else if (TerrainId == FactionTerrainID.BlockRoad || aroundType == 1)
                    {
                        SetTerrainSprite(row, column, TerrainName.cornerRoad2);
                    }
                }
                else
                {
                    if (TerrainId == FactionTerrainID.Road || aroundType == 0)
                    {
                        SetLandSprite(row, column, TerrainName.cornerRoad);
                    }
                    else if (TerrainId == FactionTerrainID.BlockRoad || aroundType == 1)
                    {
                        SetLandSprite(row, column, TerrainName.cornerRoad2);
                    }
                }
            }
            else if(roadType == (int)RoadType.T_Up || roadType == (int)RoadType.T_Right || roadType == (int)RoadType.T_Left || roadType == (int)RoadType.T_Down)
            {
                if (isTerrainSprite)
                {
                    if (TerrainId == FactionTerrainID.Road || aroundType == 0)
                    {
                        SetTerrainSprite(row, column, TerrainName.T_Road);
                    }
                    else if (TerrainId == FactionTerrainID.BlockRoad || aroundType == 1)
                    {
                        SetTerrainSprite(row, column, TerrainName.T_Road2);
                    }
                }
                else
                {
                    if (TerrainId == FactionTerrainID.Road || aroundType == 0)
                    {
                        SetLandSprite(row, column, TerrainName.T_Road);
                    }
                    else if (TerrainId == FactionTerrainID.BlockRoad || aroundType == 1)
                    {
                        SetLandSprite(row, column, TerrainName.T_Road2);
                    }
                }
            }
            else if(roadType == (int)RoadType.Cross)
            {
                // Crossroads set both images whatever isTerrainSprite is.
                if (TerrainId == FactionTerrainID.Road || aroundType == 0)
                {
                    SetTerrainSprite(row, column, TerrainName.crossRoad);
                    SetLandSprite(row, column, TerrainName.crossRoad);
                }
                else if (TerrainId == FactionTerrainID.BlockRoad || aroundType == 1)
                {
                    SetTerrainSprite(row, column, TerrainName.crossRoad2);
                    SetLandSprite(row, column, TerrainName.crossRoad2);
                }
            }
	}
	
	/// <summary>
	/// The sprite is first made pixel-perfect. Road and the five city terrains are then forced to
	/// 65x65, while other terrains keep the sprite's native size. rowIndex and columnIndex are not
	/// read.
	/// </summary>
	public void SetLandSprite(int rowIndex, int columnIndex, string imageName)
	{
		landImage.spriteName = imageName;
		ResetSpriteSize(false);
		
		if (TerrainId == FactionTerrainID.Road)
		{
			landImage.width = 65;
			landImage.height = 65;
		}
		else if (TerrainId == FactionTerrainID.SmallCity || TerrainId == FactionTerrainID.MiddleCity ||
			TerrainId == FactionTerrainID.BigCity || TerrainId == FactionTerrainID.ReliveCity ||
			TerrainId == FactionTerrainID.GranaryCity)
		{
			landImage.width = 65;
			landImage.height = 65;
		}
	}
	
	public void SetTerrainSprite(int rowIndex, int columnIndex, string imageName)
	{
		terrainImage.spriteName = imageName;
		// For Road, the land image is resized to 65x65 here too, so the order of SetLandSprite and
		// SetTerrainSprite calls does not change the final land size.
		ResetSpriteSize(true);
		
		if (TerrainId == FactionTerrainID.Road)
		{
			terrainImage.width = 65;
			terrainImage.height = 65;
			landImage.width = 65;
			landImage.height = 65;
		}
	}
	
	/// <summary>
	/// MakePixelPerfect snaps only the chosen image to its sprite's native dimensions; callers
	/// override the size afterwards where needed.
	/// </summary>
	public void ResetSpriteSize(bool isTerrain)
	{
		if (isTerrain)
		{
			terrainImage.MakePixelPerfect();
		}
		else
		{
			landImage.MakePixelPerfect();
		}
	}
}
