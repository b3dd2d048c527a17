using UnityEngine;

public class NetworkCar : Photon.MonoBehaviour
{
     CarControl control; 
	 Logic logic;
     TextMesh txtMesh;

     Vector3 newPos;
     Quaternion newRot;

     Vector3 newVel;
     Vector3 newAnVel;

     bool ready = false;

     CarSound carSound;

     public TextMesh playerName;

     void Start()
     {
         control = GetComponent<CarControl>();
         carSound = GetComponent<CarSound>();

         logic = Camera.main.GetComponent<Logic>();

         txtMesh = gameObject.transform.GetComponentInChildren<TextMesh>();

         if (!photonView.isMine && photonView.owner != null)
         {

             txtMesh.text = photonView.owner.name;
             txtMesh.text = ArabicSupport.ArabicFixer.Fix(txtMesh.text, false, false);

         }
         else if (txtMesh != null)
         {
             txtMesh.text = string.Empty;
         }
     }

     /// <summary>
     /// Remote cars are shown this many seconds in the past. Example: a network time of 10.00 plays
     /// back the state stamped 9.85.
     /// </summary>
     double interpolationBackTime = 0.15;

     internal struct State
     {
         internal float motorInput, steerInput, brakeInput;
         internal bool action;
         internal double timestamp;
         internal Vector3 pos;
         internal Quaternion rot;
         internal Vector3 vel;
         internal Vector3 anVel;
     }

     /// <summary>
     /// Slot 0 always holds the newest state, and older ones move toward the end.
     /// </summary>
     State[] m_BufferedState = new State[10]; // We store ten states with "playback" information
     int m_TimestampCount; // Keep track of what slots are used


     void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
     {
         if (stream.isWriting && photonView.isMine)
         {
             Vector3 VehPos = transform.localPosition;
             Quaternion VehRot = transform.localRotation;

             Vector3 VehVel = rigidbody.velocity;
             Vector3 anVel = rigidbody.angularVelocity;


             // The three inputs and then the horn flag are read back by casts in this exact order.
             // A type or order change throws on the receiving side.
             stream.SendNext(control.motorInput);
             stream.SendNext(control.steerInput);
             stream.SendNext(control.brakeInput);


             if (CFInput.GetButton("Action"))
             {
                 stream.SendNext(true);
             }
             else
             {
                 stream.SendNext(false);
             }


             // Written in the same order that a remote copy reads them: position, rotation,
             // velocity, angular velocity. Reordering either side mixes up the values.
             stream.Serialize(ref VehPos);
             stream.Serialize(ref VehRot);
             stream.Serialize(ref VehVel);
             stream.Serialize(ref anVel);
         }
         else if (!photonView.isMine)
         {
             Vector3 VehPos = transform.position;
             // These starting values are overwritten by the reads below.
             Quaternion VehRot = Quaternion.identity;
             Vector3 VehVel = Vector3.zero;
             Vector3 anVel = Vector3.zero;
             State state = new State();


             state.motorInput = (float)stream.ReceiveNext();
             state.steerInput = (float)stream.ReceiveNext();
             state.brakeInput = (float)stream.ReceiveNext();
             state.action = (bool)stream.ReceiveNext();
             // The horn only starts if it isn't already playing, so a held button doesn't restart
             // it on every update.
             if (state.action && !carSound.HornSound.isPlaying)
             {
                 carSound.HornSound.Play();
             }

             stream.Serialize(ref VehPos);
             stream.Serialize(ref VehRot);
             stream.Serialize(ref VehVel);
             stream.Serialize(ref anVel);

             // Shift the buffer sideways, deleting the oldest state
             for (int i = m_BufferedState.Length - 1; i >= 1; i--)
             {
                 m_BufferedState[i] = m_BufferedState[i - 1];
             }

             // Record current state in slot 0


             state.timestamp = info.timestamp;
             state.pos = VehPos;
             state.rot = VehRot;
             state.vel = VehVel;
             state.anVel = anVel;
			 m_BufferedState[0] = state;


             // Update used slot count, however never exceed the buffer size
             // Slots aren't actually freed so this just makes sure the buffer is
             // filled up and that uninitalized slots aren't used.
             m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);
         }

     }




     void Update()
     {


         // The own car is driven by local input and physics.
         if (photonView.isMine) return;

         if (logic != null)
         {
             // The name label takes the rotation of logic.target.
             txtMesh.transform.rotation = logic.target.transform.rotation;
         }


         #region Snapshot Interpolation

         // This is the target playback time of the rigid body
         double interpolationTime = PhotonNetwork.time - interpolationBackTime;


         // Use interpolation if the target playback time is present in the buffer
         if (m_BufferedState[0].timestamp > interpolationTime)
         {
             // If no used slot is old enough, the oldest one is taken. t then comes out negative,
             // and Lerp and Slerp clamp it to 0, so the oldest state is shown as is.
             for (int i = 0; i < m_TimestampCount; i++)
             {
                 // Find the state which matches the target state

                 if (m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount - 1)
                 {
                     // The state one slot newer than the best playback state
                     State lhs = m_BufferedState[Mathf.Max(i - 1, 0)];
                     // The best playback state (closest to the interpolation back time)
                     State rhs = m_BufferedState[i];

                     // Use the time between the two slots to determine if interpolation is necessary
                     double length = lhs.timestamp - rhs.timestamp;
                     // Example: rhs at 9.80, lhs at 9.90, playback time 9.85 gives t = 0.5, the
                     // midpoint.
                     float t = 0.0F;
                     // if length < 0.0001 then rhs.pos == lhs.pos because of division by 0 t becomes not a number
                     if (length > 0.0001)
                         t = (float)((interpolationTime - rhs.timestamp) / length);


                     // if t=0 => rhs is used directly
                     transform.localPosition = Vector3.Lerp(rhs.pos, lhs.pos, t);
                     transform.localRotation = Quaternion.Slerp(rhs.rot, lhs.rot, t);

                     control.motorInput = Mathf.Lerp(rhs.motorInput, lhs.motorInput, t);
                     control.steerInput = Mathf.Lerp(rhs.steerInput, lhs.steerInput, t);
                     control.brakeInput = Mathf.Lerp(rhs.brakeInput, lhs.brakeInput, t);

                     return;
                 }
             }
         }
         #endregion
         #region forward prediction
		 // Use Latest state
         else
         {

             // Reached when the newest state is older than the playback time, or when nothing has
             // arrived yet (timestamp 0). Only velocities are set, so physics carries the car
             // forward.
             State latest = m_BufferedState[0];

             rigidbody.velocity = latest.vel;
             rigidbody.angularVelocity = latest.anVel;

			 control.motorInput = latest.motorInput;
             control.steerInput = latest.steerInput;
             control.brakeInput = latest.brakeInput;
         }
         #endregion
     }




     /// <summary>
     /// Callers invoke this by its method name, so renaming it breaks incoming chat.
     /// </summary>
     [PunRPC]
     void ChatMessage(string usr, string msg)
     {
		 logic.AddChatMessage(usr, msg);
     }

}
