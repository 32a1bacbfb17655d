/*
 * Destroys its own game object when X, Z or C is pressed.
 */
using UnityEngine;

public class csDestroyEffect : MonoBehaviour {

	void Update ()
	{
		if (Input.GetKeyDown ("x") || Input.GetKeyDown ("z") || Input.GetKeyDown("c"))
		{ Destroy (gameObject);	}
	}
	

}
