/*
 * Makes the Escape or back key press this object's button, unless the shared popup panel is open
 * or the key was already consumed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidBack : MonoBehaviour
{
    Button myButton;
    static GameObject AssingablePopup;
    
    [Tooltip("Set False, unless a child of the dynamic UI Popup")]
    public bool bypassPopup = false;

    void Awake()
    {
        // Only one of these per object is kept, so a single Escape press cannot invoke the button
        // twice.
        AndroidBack[] ab = GetComponents<AndroidBack>();
        if(ab.Length > 1)
            for(int i = 0; i < ab.Length;i++)
                if(ab[i] != this)
                    DestroyImmediate(ab[i]);
    }

    void Start()
    {
        myButton = GetComponent<Button>();
	    if (!AssingablePopup)
	    {
		    // The panel is looked up once and shared by every instance through the static field.
		    AssingablePopup = FindObjectOfType<UIPopup>().panel;
	    }
    }
    
    void Update () {
        if(Input.GetKeyDown(KeyCode.Escape) && !UIHandler.ESCConsumed)
            if(bypassPopup || !AssingablePopup.activeInHierarchy)
            {
                UIHandler.ESCConsumed = true;
                if(myButton)
                    myButton.onClick.Invoke();
            }
    }
}
