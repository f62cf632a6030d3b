/*
 * SalvageMan is a scene singleton: its instance getter finds an existing component or creates a
 * GameObject carrying one. It keeps a private Hashtable, asalvage. SalvageData pairs a name string
 * with a salvage string.
 */
using UnityEngine;
using System.Collections;

public class SalvageData
{
	public string name = string.Empty;
	public string salvage = string.Empty;
}

public class SalvageMan  : Photon.MonoBehaviour 
{
	private static SalvageMan s_Instance;
	
	
	private Hashtable asalvage = new Hashtable();
	
	public void Awake()
	{
		
	}

	// Use this for initialization
	public void Start () 
    {
		
    }
	
	//******** singleton instance
	public static SalvageMan instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(SalvageMan)) as SalvageMan;
			}

			if ( s_Instance == null )
			{
				GameObject go = new GameObject("SalvageMan");
				s_Instance = go.AddComponent(typeof(SalvageMan)) as SalvageMan;
				Debug.Log("Could not locate an SalvageMan object.  SalvageManager was Generated Automaticly.");
			}

			return s_Instance;
		}
	}
}
