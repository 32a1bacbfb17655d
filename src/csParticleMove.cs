/*
 * Shifts the object speed units along its local negative Z every frame.
 */
using UnityEngine;

public class csParticleMove : MonoBehaviour {

	//speed controller
	public float speed = 0.1f;

	//move particle to forward X axis
	void Update ()
	{
		transform.Translate (Vector3.back*speed);
	}
}
