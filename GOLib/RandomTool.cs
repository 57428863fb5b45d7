namespace GOLib.Tool
{
	public static class RandomTool
	{
		/// <summary>
		/// A random whole number from min to max, both included.
		/// </summary>
		public static int IntRange(int min, int max)
		{
			return UnityEngine.Random.Range(min, max + 1);
		}
	}
}
