using UnityEngine;

public class AttackCityArmy : MonoBehaviour {

	public GameObject[] leaders;
	public BattleArmyItem battleArmyItem;

	public SoldierId SoldierId {

		set {
			Soldier s = new Soldier( value, true );
			battleArmyItem.Soldier = s;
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
		ACArmyLeader leader = (ACArmyLeader)GOLib.Tool.RandomTool.IntRange( 0, 3 );
		SetLeader( leader );
	}

	void Start () {
		RandomLeader();
	}
}
