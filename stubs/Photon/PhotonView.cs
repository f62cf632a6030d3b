// Stand-in for Photon PUN's PhotonView (no Photon cloud here): a view's ID and owner, RPCs by name to methods
// marked [PunRPC] on its object's scripts, and Find by ID. Views a scene builder places (viewID set by the
// builder, ownerId 0) belong to the room and are the master client's; PhotonNetwork.Instantiate sets both.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID { get; set; }
	public int ownerId { get; set; }
	[NonSerialized] internal bool removed;

	public PhotonPlayer owner { get { return ownerId == 0 ? null : PhotonPlayer.Find(ownerId); } }
	public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SendRpc(this, methodName, target, parameters ?? new object[] { null });
	}

	static readonly Dictionary<int, PhotonView> known = new Dictionary<int, PhotonView>();
	internal static void Forget() { known.Clear(); }

	public static PhotonView Find(int viewID)
	{
		PhotonView view;
		if (known.TryGetValue(viewID, out view) && view != null && !view.removed && view.viewID == viewID) return view;
		known.Clear();
		view = null;
		foreach (GameObject go in Engine.SceneObjects)
			foreach (PhotonView v in go.GetComponents<PhotonView>())
			{
				if (v.removed || v.viewID == 0 || known.ContainsKey(v.viewID)) continue;
				known[v.viewID] = v;
				if (v.viewID == viewID) view = v;
			}
		return view;
	}
}
