/*
 * Pairs a city id with a type value, both set by the constructor.
 */
using UnityEngine;

public class FamilyAttackCityData
{
	public int cityId;
	public int type;
	public FamilyAttackCityData(int pCityId, int pType){
		cityId = pCityId;
		type = pType;
	}
}
