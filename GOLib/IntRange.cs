using System;

namespace GOLib.ExtendType
{
	/// <summary>
	/// A range of whole numbers from min to max, both included.
	/// </summary>
	[Serializable]
	public class IntRange
	{
		public int min;
		public int max;

		public IntRange(int min, int max)
		{
			this.min = min;
			this.max = max;
		}

		/// <summary>
		/// Reads "min,max", e.g. "10,20"; a single number "5" is the range 5 to 5.
		/// </summary>
		public static IntRange Parse(string text)
		{
			string[] parts = text.Split(',');
			int min = Convert.ToInt32(parts[0]);
			int max = parts.Length > 1 ? Convert.ToInt32(parts[1]) : min;
			return new IntRange(min, max);
		}
	}
}
