/*
 * Lazy singleton. instance finds an existing NetManager in the scene or, if none exists, creates a
 * GameObject with one attached, then caches the result for later calls.
 */
using UnityEngine;

public class NetManager : Photon.MonoBehaviour
{
		
		private static NetManager s_Instance = null;
		public static NetManager instance
		{
				get 
				{ 
			
						if (s_Instance == null)  s_Instance = FindObjectOfType(typeof(NetManager)) as NetManager;
						if (s_Instance == null)
						{
								GameObject gameManInstance = new GameObject("NetManager");
								s_Instance = gameManInstance.AddComponent(typeof(NetManager)) as NetManager;
								Debug.Log("Could not locate an NetManager object.  NetManager was Generated Automaticly.");
						}
						return s_Instance;
				}
		}
		
		private bool maxccu = false;
		private bool joined = false;
		private bool single = true;
}
