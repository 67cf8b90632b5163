/*
 * An empty MonoBehaviour: it declares no fields or methods.
 */
using UnityEngine;

public class FirstPushNotification : MonoBehaviour {
}
