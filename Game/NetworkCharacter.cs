/*
 * Smooths a networked object over Photon. The owning client writes position and rotation on each
 * serialize tick. Other clients store the received values as targets and move the transform toward
 * them every frame. The first state received snaps the transform into place, so the object does
 * not glide in from where it spawned.
 */
using UnityEngine;

public class NetworkCharacter : Photon.MonoBehaviour
{
		public float poslerptime = 3.0f;
		public float rotlerptime = 3.0f;

		private Vector3 realPosition = Vector3.zero;
		private Quaternion realRotation;
		
		private bool gotFirstUpdate = false;
		
		Vector3 syncPosition = Vector3.zero;
		Vector3 syncVelocity = Vector3.zero;
		Quaternion syncRotation;
		float syncDelay = 0;
		float syncTime = 0;
		Vector3 syncStartPosition = Vector3.zero;
		Vector3 syncEndPosition = Vector3.zero;

		private float lastSyncTime = 0;

		private GameManager gameManager;

		void Start ()
		{
				// Overrides any Inspector value. At 60 fps each frame closes about a quarter of
				// the remaining gap (1/60 × 15 = 0.25).
				poslerptime = 15f;
				rotlerptime = 15f;
				transform.rotation = Quaternion.identity;
		}
		
		// Update is called once per frame
		void Update ()
		{
				if (photonView.isMine)
				{
				}
				else
				{
						transform.position = Vector3.Lerp (transform.position, realPosition, Time.deltaTime * poslerptime);
						// Rotation is skipped while the target is identity, which includes the
						// time before any update has arrived.
						if (realRotation == Quaternion.identity)
								return;
						transform.rotation = Quaternion.Lerp (transform.rotation, realRotation, Time.deltaTime * rotlerptime);
				}
		}
		
		void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
		{
				if (stream.isWriting)
				{
						// Read order must match write order: position first, then rotation.
						stream.SendNext (transform.position);
						stream.SendNext (transform.rotation);
			
				}
				else
				{
						realPosition = (Vector3)stream.ReceiveNext ();
						realRotation = (Quaternion)stream.ReceiveNext ();
						
						if (!gotFirstUpdate)
						{
								gotFirstUpdate = true;
								transform.position = realPosition;
								transform.rotation = realRotation;
						}
				}
		}
	
		private void SyncedMovement ()
		{
				syncTime += Time.deltaTime;
				GetComponent<Rigidbody>().rotation = syncRotation;
				GetComponent<Rigidbody>().position = Vector3.Lerp(syncStartPosition, syncEndPosition, syncTime / syncDelay);
		}
}
