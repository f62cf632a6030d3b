/*
 * Keeps a networked rigidbody in step across clients. The owner writes its position and rotation
 * into the Photon stream. Other clients store those values and ease their copy toward them each
 * physics step.
 */
using UnityEngine;

public class NetworkRigid : Photon.MonoBehaviour 
{
	private Vector3 realPosition;
	private Quaternion realRotation;
	private bool gotFirstUpdate;
	public float poslerptime = 5.0f;
	public float rotlerptime = 5.0f;

	void  Start (){}

	void FixedUpdate()
	{
		// The owner's body is left to its own physics; only remote copies are moved here.
		if(this.photonView.isMine)
		{
				//Local player, we handle our own movement
				}
		else if(this.gotFirstUpdate)
		{
			//Remote player, once the first state has come

			//Update the position with the new position so it will interpolate when recieved
			this.GetComponent<Rigidbody>().MovePosition(Vector3.Lerp(this.GetComponent<Rigidbody>().position, this.realPosition, Time.deltaTime * poslerptime));

			//Update the rotation
			this.GetComponent<Rigidbody>().MoveRotation(Quaternion.Lerp(this.GetComponent<Rigidbody>().rotation, this.realRotation, Time.deltaTime * rotlerptime));
		}
	}
	//Our custom view msg for how we want to serialize our object with the network
	void  OnPhotonSerializeView (PhotonStream stream ,PhotonMessageInfo info)
	{	
		// Values must be read back in the order they are sent, position then rotation, or the
		// casts fail.
		if (stream.isWriting)
		{
			//We own this player send the others our data
			stream.SendNext(this.GetComponent<Rigidbody>().position);
			stream.SendNext(this.GetComponent<Rigidbody>().rotation);

		}
		else
		{
			//Network player, receive data
			this.realPosition = (Vector3)stream.ReceiveNext();
			this.realRotation = (Quaternion)stream.ReceiveNext();

			// The first received state is applied directly, so a remote copy does not glide in
			// from where it spawned.
			if (this.gotFirstUpdate == false)
			{
				this.gotFirstUpdate = true;
				//No need to lerp the first position we receive, so just set directly
				this.GetComponent<Rigidbody>().MovePosition(this.realPosition);
				this.GetComponent<Rigidbody>().MoveRotation(this.realRotation);
			}

		}
	}
}
