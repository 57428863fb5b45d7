namespace SLGSanGuo.Data
{
	/// <summary>
	/// A number of people; both events follow each change of the count.
	/// </summary>
	public class Population
	{
		public System.Action<Population> Event_PopulationCountChanged;
		public System.Action Event_PopulationCountChanged_NoParameter;

		private int mPopulationCount;

		public virtual int PopulationCount
		{
			get { return mPopulationCount; }
			set
			{
				mPopulationCount = value;
				if (Event_PopulationCountChanged != null)
				{
					Event_PopulationCountChanged(this);
				}
				if (Event_PopulationCountChanged_NoParameter != null)
				{
					Event_PopulationCountChanged_NoParameter();
				}
			}
		}
	}
}
