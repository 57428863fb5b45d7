using System;

namespace GOLib.ExtendType
{
	/// <summary>
	/// Two values kept together, d1 first and d2 second.
	/// </summary>
	[Serializable]
	public class Pair<T1, T2>
	{
		public T1 d1;
		public T2 d2;

		public Pair(T1 d1, T2 d2)
		{
			this.d1 = d1;
			this.d2 = d2;
		}
	}
}
