using UnityEngine;
using UnityEngine.UI;

public class BaseCamp : MonoBehaviour
{
    public Text scoreTextObject;
    public Text distanceTextObject;
    
    // Use this for initialization
    void Start()
    {


        // Shows the stored best values. Both read 0 if nothing has been saved.
        scoreTextObject.text = PlayerPrefs.GetInt("HighScore").ToString();
        distanceTextObject.text = PlayerPrefs.GetInt("Distance").ToString();
    }

    // Update is called once per frame
    void Update()
    {
	
    }
}
