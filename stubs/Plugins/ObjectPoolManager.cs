// Stand-in for the object pool plug-in (ObjectPoolManager): CreatePooled hands back an active copy of a prefab,
// reusing one that DestroyPooled gave back (placed, activated, and started again: its scripts' Start runs again
// before their next Update, as for a new copy, so its effect plays again) or instantiating a new one. An object
// given back is deactivated; one the pool didn't make is only deactivated.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolManager {
	static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);
	static readonly Dictionary<GameObject, List<GameObject>> free = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);

	static ObjectPoolManager() { Engine.Resetting += () => { prefabOf.Clear(); free.Clear(); }; }

	public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation) {
		List<GameObject> list;
		if (free.TryGetValue(prefab, out list))
			while (list.Count > 0) {
				GameObject go = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
				if (!go) { prefabOf.Remove(go); continue; }	// destroyed meanwhile (a scene load)
				go.transform.position = position;
				go.transform.rotation = rotation;
				foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) mb.started = false;
				go.SetActive(true);
				return go;
			}
		GameObject copy = (GameObject)Object.Instantiate(prefab, position, rotation);
		prefabOf[copy] = prefab;
		return copy;
	}

	public static void DestroyPooled(GameObject go) {
		if (!go) return;
		GameObject prefab;
		if (!prefabOf.TryGetValue(go, out prefab)) { go.SetActive(false); return; }
		List<GameObject> list;
		if (!free.TryGetValue(prefab, out list)) free[prefab] = list = new List<GameObject>();
		if (list.Contains(go)) return;
		go.transform.parent = null;
		go.SetActive(false);
		list.Add(go);
	}
}
