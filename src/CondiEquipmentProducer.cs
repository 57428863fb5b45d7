/*
 * Works out how many units of a set of equipment can be made from current resources, adding up
 * per-resource rates across all the equipment taken. TakeEquipment registers each piece and merges
 * its consumption list. CondiProduce then grants as much of a requested count as every resource
 * can cover, and reserves the consumed amounts so later calls only see what is left. Reset clears
 * both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class CondiEquipmentProducer {

	private class EquipmentToEquipmentCount{
		public ResourceId equipmentId;
		public int condiProducedCount;
		public int ownedCount;
		public int CondiCount{ get { return condiProducedCount + ownedCount; } }
	}

	public class ResourceToResourceRate{
		public ResourceId resourceId;
		public int rate;
		public int condiConsumedCount;
	}

	private List<EquipmentToEquipmentCount> condiEquipmentList = new List<EquipmentToEquipmentCount>();
	private List<ResourceToResourceRate> consumingResourceList = new List<ResourceToResourceRate>();
	
	public int CondiCanProducedCount{
		get{
			return 0;
		}
	}
	
	public List<ResourceToResourceRate> ConsumingResourceList{
		get{ return consumingResourceList; }
	}
		
	public void Reset(){
		condiEquipmentList.Clear();
		consumingResourceList.Clear();
	}
		
	public void TakeEquipment( Resource equipment ){
		// Equipment that consumes nothing is not tracked at all.
		if( equipment.ResourceData.ConsumeResourceList.Count <= 0 )return;

		EquipmentToEquipmentCount equipmentCount = new EquipmentToEquipmentCount();
		equipmentCount.equipmentId = equipment.Id;
		equipmentCount.condiProducedCount = 0;
		equipmentCount.ownedCount = equipment.ResourceCount;
		condiEquipmentList.Add(equipmentCount);

		for( int i = 0, max = equipment.ResourceData.ConsumeResourceList.Count; i < max; i++ ){
			ResourceId resourceId = (ResourceId)equipment.ResourceData.ConsumeResourceList[i].d1;
			int rate = equipment.ResourceData.ConsumeResourceList[i].d2;
			bool found = false;
			for( int x = 0; x < consumingResourceList.Count; x++ ){
				if( resourceId == consumingResourceList[x].resourceId ){
					// Rates for the same resource add up, so two items that each need 3 of it
					// count as 6 per unit.
					consumingResourceList[x].rate += rate;
					found = true;
					break;
				}
			}
			if( !found ){
				ResourceToResourceRate resourceRate = new ResourceToResourceRate();
				resourceRate.rate = rate;
				resourceRate.resourceId = resourceId;
				consumingResourceList.Add(resourceRate);
			}
		}
	}
	
	public int CondiProduce( int targetCount ){
		int condiProduceCount = targetCount;
		for( int i = 0; i < consumingResourceList.Count; i++ ){
			// Integer division rounds down, so 20 left at rate 6 allows 3 units; the smallest
			// result over all resources caps the count.
			int sufficientCount = ( GameSystem.Resources[consumingResourceList[i].resourceId].ResourceCount  - consumingResourceList[i].condiConsumedCount) / consumingResourceList[i].rate;
			if( sufficientCount < condiProduceCount ){
				condiProduceCount = sufficientCount;
			}
		}

		for( int i = 0; i < consumingResourceList.Count; i++ ){
			// Reserves the consumed amounts so the next CondiProduce call only sees the resources
			// still left.
			consumingResourceList[i].condiConsumedCount += ( condiProduceCount * consumingResourceList[i].rate );
		}

		for( int i = 0; i < condiEquipmentList.Count; i++ ){
			condiEquipmentList[i].condiProducedCount += condiProduceCount;
		}

		return condiProduceCount;
	}

}
