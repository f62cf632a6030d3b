/*
 * Keeps a moving object in step across a Photon room: the master client simulates it and every
 * other client replays what it sends. On the master, Update drives the object by state (1 orbits a
 * centre point, 2 sinks under physics forces), and OnPhotonSerializeView writes position,
 * rotation, velocity and state at most about once per sendingTime seconds. Clients read those
 * values, take over the state, and SyncedMovement blends toward the received pose each frame.
 * Nothing moves until activate sets state to 1; setState changes the mode and, on the master, the
 * body's physics setup.
 */
using UnityEngine;

public class NetworkRB : Photon.MonoBehaviour 
{

	
	private Vector3 realPosition = Vector3.zero;
	private Quaternion realRotation = Quaternion.identity;
	private bool gotFirstUpdate = false;
	public Transform center;
	public float speed = 0.1f;
	// network
	private Quaternion syncRotation;
	public bool predictMovement = true;
	public float poslerptime = 3;
	public float rotlerptime = 3;
	private Vector3 syncPosition = Vector3.zero;
	private Vector3 syncVelocity = Vector3.zero;
	private Vector3 syncStartPosition = Vector3.zero;
	private Vector3 syncEndPosition = Vector3.zero;
	private float syncDelay = 0;
	private float syncTime = 0;
	private float lastSyncTime = 0;
	/// <summary>
	/// Mode shared by every method: 0 waits for activate, 1 orbits, 2 sinks, 3 only changes colour
	/// here; clients copy it from each received packet.
	/// </summary>
	private int state = 0;
	private int laststate = 0;
	private int syncState = 0;
	private PhotonView PV;
	private GameManager gameManager;
	public float timechange;
	private float timechangeCount = 0.0f;
	private Transform tr;
	private float sendingTimeCount = 0.0f;
	public float sendingTime = 3.0f;
	private Vector3 pos;
	private bool firstTime = true;
	private bool haveUpdate = false;

	void Start ()
	{
		tr = transform;
		syncRotation = Quaternion.identity;
	} // Start


	public void activate ()
	{
		// Both counters hold absolute times: with sendingTime 3 and activation at 10 s, the first
		// write can happen only after 13 s.
		timechangeCount = Time.time + timechange;
		sendingTimeCount = Time.time + sendingTime;
		state = 1;
		gameObject.active = true;
	} // activate

	void Update ()
	{
		// get things ready
		if (state == 0) // not active yet
		{
			return;
		} // 

		// Only the master moves the object itself; other clients wait for the first packet, which
		// snaps them to the master's pose before smoothing starts.
		if (PhotonNetwork.isMasterClient)
		{
			if (state == 1)
			{
				moveObjectNormal ();
			} // state = normal
			else if (state == 2)
			{
				moveObjectSinking();
			}
		}
		else 
		{
			if (gotFirstUpdate)
				SyncedMovement ();
		} // if client

	} // Update

	void OnPhotonSerializeView(PhotonStream stream,PhotonMessageInfo info)
	{
		// Reads always pass; writes pass only once the send timer has expired, and the timer
		// restarts on every pass, so the master sends roughly every sendingTime seconds.
		if (!stream.isWriting || (Time.time > sendingTimeCount))
		{
			
		sendingTimeCount = Time.time + sendingTime;
		
			// We own this player: send the others our data
			if (stream.isWriting == true && PhotonNetwork.isMasterClient)
			{
				print ("sending ship position from viewID=" + transform.GetComponent<PhotonView>().viewID);
				stream.SendNext(GetComponent<Rigidbody>().position);
				stream.SendNext(GetComponent<Rigidbody>().rotation);
				stream.SendNext(GetComponent<Rigidbody>().velocity);
				stream.SendNext(state);
				
			}
			else
			{
				print ("receiving ship position viewID=" + transform.GetComponent<PhotonView>().viewID);
				// Values are read in exactly the order and types they are written above, so both
				// sides must change together.
				syncPosition = (Vector3)stream.ReceiveNext();
				syncRotation = (Quaternion)stream.ReceiveNext();
				syncVelocity = (Vector3)stream.ReceiveNext();
				syncState = (int)stream.ReceiveNext();
				syncTime = 0f;
				syncDelay = Time.time - lastSyncTime;
				lastSyncTime = Time.time;
				// Extrapolates where the master will be if the next gap matches the last one and
				// velocity holds: position (0,0,0), velocity (1,0,0) and packets 3 s apart give an
				// end point of (3,0,0).
				syncEndPosition = syncPosition + syncVelocity * syncDelay;
				syncStartPosition = GetComponent<Rigidbody>().position;
				state = syncState;

				// This is the first read: jump to the position
				if (gotFirstUpdate == false)
				{
					print ("gotfirstupdate...syncPosition=" + syncPosition);
					gotFirstUpdate = true;
					GetComponent<Rigidbody>().position = syncPosition;
					GetComponent<Rigidbody>().rotation = syncRotation;
					// On the first packet start and end are the same point, so the object rests
					// there until the next packet supplies a real delay.
					syncEndPosition = GetComponent<Rigidbody>().position;
					syncStartPosition = GetComponent<Rigidbody>().position;
					syncDelay = 0f;
				}

			}
		
		
		} 
	} // OnPhotonSerializeView

	public void setState (int thestate)
	{
		state = thestate;
		setColor ();
		if (PhotonNetwork.isMasterClient)
		{
			if (state == 1)
			{
				// Orbit mode moves the transform directly, so physics is switched off and the
				// object is pinned to the water line at y = 0.
				GetComponent<Rigidbody>().isKinematic = true;
				GetComponent<Rigidbody>().useGravity = false;
				GetComponent<Rigidbody>().drag = 0;
				GetComponent<Rigidbody>().angularDrag = 0;
				Vector3 thepos = tr.position;
				thepos.y = 0;
				tr.position = thepos;
			} // state = smooth
			else 
			{
				// Any other state hands the body to physics with gravity and heavy drag, which
				// moveObjectSinking then pushes down and forward.
				GetComponent<Rigidbody>().isKinematic = false;
				GetComponent<Rigidbody>().useGravity = true;
				GetComponent<Rigidbody>().drag = 3;
				GetComponent<Rigidbody>().angularDrag = 3;
			} // normal or sinking mode
		} // only if master client
	}// setState

	void setColor () 
	{
		// States outside 1 to 3 leave the current colour unchanged.
		switch (state)
		{
			case 1:
				GetComponent<Renderer>().material.color = Color.green;
				break;
			case 2:
				GetComponent<Renderer>().material.color = Color.yellow;
				break;
			case 3:
				GetComponent<Renderer>().material.color = Color.red;
				break;
		} // switch
	} // setColor

	void SyncedMovement ()
	{
		syncTime += Time.deltaTime;
		if (predictMovement == true)
		{
		GetComponent<Rigidbody>().rotation = Quaternion.Lerp(GetComponent<Rigidbody>().rotation,syncRotation , Time.deltaTime * rotlerptime);
		// syncTime/syncDelay runs from 0 to 1 over the gap between packets: with a 3 s gap, 1.5 s
		// after a packet the object is halfway to the extrapolated end; Vector3.Lerp clamps past
		// 1, so it then waits there.
		GetComponent<Rigidbody>().position = Vector3.Lerp(syncStartPosition,syncEndPosition, syncTime/syncDelay);
		}
		else
		{
		// Update remote player (smooth this, this looks good, at the cost of some accuracy)
		GetComponent<Rigidbody>().rotation = Quaternion.Lerp(GetComponent<Rigidbody>().rotation,syncRotation , Time.deltaTime * rotlerptime);
		// Covers a fixed fraction of the remaining gap each frame: at 60 fps with poslerptime 3
		// that is 5 percent per frame, so it approaches but trails the received position.
		GetComponent<Rigidbody>().position = Vector3.Lerp(GetComponent<Rigidbody>().position,syncPosition , Time.deltaTime * poslerptime);
		}
	} // syncedMovement


	void moveObjectNormal ()
	{
		// speed is in degrees per second around the world up axis through center, which must be
		// assigned.
		GetComponent<Rigidbody>().transform.RotateAround (center.position, Vector3.up, Time.deltaTime * speed);
	} // moveObjectNormal

	void moveObjectSinking ()
	{
		// Forces are added every frame while sinking: a pull of 5 downward and a push of 2 along
		// world forward.
		GetComponent<Rigidbody>().AddForce(-Vector3.up * 5);
		GetComponent<Rigidbody>().AddForce(Vector3.forward * 2);
	} // moveObjectSinking

	void setLocation ()
	{
		print ("firstTime syncPosition=" + syncPosition);
		// Snaps the body straight to the last received pose without any blending.
		GetComponent<Rigidbody>().position = syncPosition;
		GetComponent<Rigidbody>().rotation = syncRotation;
	} // setLocation

} // NetworkRB
