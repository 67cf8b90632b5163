/*
 * Destroys each direct child of this object; Destroy is deferred, so child indexes stay valid
 * during the loop.
 */
using UnityEngine;

public class DestroyAllChildren : MonoBehaviour {

	public void DestroyChildren() {
		int childNumber = transform.childCount;

		for (int i = 0; i < childNumber; ++i) {
			Destroy (transform.GetChild (i).gameObject);
		}
	}
}
