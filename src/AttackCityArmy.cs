/*
 * Shows a battle army item for a soldier id, with one of four leader objects visible. Setting the
 * id builds a new Soldier and picks a random leader, which Start also does.
 */
using UnityEngine;

public class AttackCityArmy : MonoBehaviour {

	public GameObject[] leaders;
	public BattleArmyItem battleArmyItem;

	public SoldierId SoldierId {

		set {
			battleArmyItem.Soldier = new Soldier( value, true );
			RandomLeader();
		}
		get { return battleArmyItem.SoldierId; }
	}

	public void SetLeader( ACArmyLeader armyLeader ){
		for( int i = 0; i < 4; i++ )
		{
			leaders[i].SetActive( false );
		}
		leaders[ (int)armyLeader ].SetActive( true );
	}

	public void RandomLeader(){
		SetLeader( (ACArmyLeader)GOLib.Tool.RandomTool.IntRange( 0, 3 ) );
	}

	void Start () {
		RandomLeader();
	}
}
