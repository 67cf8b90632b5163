/*
 * Turns its own GameObject off as soon as this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class AndroidDisable : MonoBehaviour
{
	void OnEnable ()
	{
		// Reactivating the object runs OnEnable again, so it switches straight back off.
		gameObject.SetActive (false);
	
	}
}
