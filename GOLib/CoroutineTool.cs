using System.Collections;
using UnityEngine;

namespace GOLib.Tool
{
	/// <summary>
	/// Runs coroutines for code that has no MonoBehaviour of its own, on a host object made at the
	/// first use. HasDestroyed turns true once that host is destroyed (the game closing), until a new
	/// one is made.
	/// </summary>
	public class CoroutineTool : MonoBehaviour
	{
		static CoroutineTool instance;
		static bool hasDestroyed;

		public static bool HasDestroyed
		{
			get { return hasDestroyed; }
		}

		public static CoroutineTool Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("CoroutineTool").AddComponent<CoroutineTool>();
					hasDestroyed = false;
				}
				return instance;
			}
		}

		public static Coroutine DoCoroutine(IEnumerator routine)
		{
			return Instance.StartCoroutine(routine);
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				hasDestroyed = true;
			}
		}
	}
}
