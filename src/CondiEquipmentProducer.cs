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
		if( equipment.ResourceData.ConsumeResourceList.Count <= 0 )return;

		EquipmentToEquipmentCount e2e = new EquipmentToEquipmentCount();
		e2e.equipmentId = equipment.Id;
		e2e.condiProducedCount = 0;
		e2e.ownedCount = equipment.ResourceCount;
		condiEquipmentList.Add(e2e);

		for( int i = 0, max = equipment.ResourceData.ConsumeResourceList.Count; i < max; i++ ){
			ResourceId r = (ResourceId)equipment.ResourceData.ConsumeResourceList[i].d1;
			int r2r = equipment.ResourceData.ConsumeResourceList[i].d2;
			bool found = false;
			for( int x = 0; x < consumingResourceList.Count; x++ ){
				if( r == consumingResourceList[x].resourceId ){
					consumingResourceList[x].rate += r2r;
					found = true;
					break;
				}
			}
			if( !found ){
				ResourceToResourceRate r2rr = new ResourceToResourceRate();
				r2rr.rate = r2r;
				r2rr.resourceId = r;
				consumingResourceList.Add(r2rr);
			}
		}
	}
	
	public int CondiProduce( int targetCount ){
		int condiProduceCount = targetCount;
		for( int i = 0; i < consumingResourceList.Count; i++ ){
			int sufficientCount = ( GameSystem.Resources[consumingResourceList[i].resourceId].ResourceCount  - consumingResourceList[i].condiConsumedCount) / consumingResourceList[i].rate;
			if( sufficientCount < condiProduceCount ){
				condiProduceCount = sufficientCount;
			}
		}

		for( int i = 0; i < consumingResourceList.Count; i++ ){
			consumingResourceList[i].condiConsumedCount += ( condiProduceCount * consumingResourceList[i].rate );
		}

		for( int i = 0; i < condiEquipmentList.Count; i++ ){
			condiEquipmentList[i].condiProducedCount += condiProduceCount;
		}

		return condiProduceCount;
	}

}
