/*
 * Shows the application version in this object's Text each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionNumber : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<Text>().text = Application.version;
    }
}
