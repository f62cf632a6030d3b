/*
 * Holds network settings and ping counters. Start begins its coroutine, which waits time_shipCruisers
 * seconds, logs, walks network_shipCruisers (empty) and then starts itself again, so it repeats until stopped.
 */
using UnityEngine;
using System.Collections;

public class NetworkManager : Photon.MonoBehaviour
{
		
		public string version = "1.0";
		
		public string networkState = "connected";
		public string networkMode = "online";
		
		float pingFrequency = 2.0f;
		int pingTime = 0;
		int pingSum = 0;
		int pingCount = 0;
		
		public int pingAverage = 0;
		
		public bool offLineMode = false;
		
		private GameObject[] network_shipCruisers = new GameObject[0];
		public float time_shipCruisers = 20.0f;
		
		private bool connected = false;
		
		private GameManager gamemanager;
		
		void Start ()
		{
				StartCoroutine ("sync_network_shipCruiser");
		}
		
		IEnumerator sync_network_shipCruiser ()
		{
				yield return new WaitForSeconds (time_shipCruisers);
				print ("INUMERATOR sync_network_shipCruiser");
				foreach (GameObject c in network_shipCruisers)
				{
				}
				// Restarting by string name lets StopCoroutine with the same name end the loop.
				StartCoroutine ("sync_network_shipCruiser");
		}
}
