/*
 * Remembers the object's starting pose and, five seconds after any hit on something not tagged
 * Ground, puts it back there with its motion cleared.
 */
using UnityEngine;

public class ResetObj : MonoBehaviour
{
	private Vector3 startPos;
	private Quaternion startRot;
	private bool resetting;

	void Start()
	{
		startPos = transform.position;
		startRot = transform.rotation;
	}

	void OnCollisionEnter(Collision c)
	{
		// The flag stops hits during the wait from starting more coroutines, and it clears only
		// once the reset is done.
		if (resetting) return;
		if (c.collider.CompareTag("Ground")) return;

		resetting = true;
		StartCoroutine(PlaceObj());
	}

	System.Collections.IEnumerator PlaceObj()
	{
		yield return new WaitForSeconds(5.0f);

		transform.position = startPos;
		transform.rotation = startRot;
		transform.rigidbody.velocity = Vector3.zero;
		transform.rigidbody.angularVelocity = Vector3.zero;

		resetting = false;
	}
}
