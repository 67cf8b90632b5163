using UnityEngine;
using UnityEngine.UI;

public class CrossPromoiPhoneXAdjustment : MonoBehaviour {

    void Awake()
    {
        // Height over width in portrait, e.g. 1920x1080 gives 1.78, which stays below 1.8 and is
        // left unchanged.
        float aspect = (float)Screen.height / Screen.width;

        if(aspect < 1f) //If our height is less than the width (landscape)
        {
            Debug.LogError("Not made to handle landscape orientation!");
            return;
        }

        //The iPhone X has 2436x1125 resolution, the ratio of that is 2.165
        //But lets give ourselves some wiggle room in case other devices have a similar aspect ratio
        //Therfore we'll go with 1.8
        if (aspect > 1.8f)
        {
            float canvasOffset = 50f;
            float panelOffset = 80f;

            RectTransform panelRect = GetComponent<RectTransform>();
            Canvas canvas = transform.GetComponentInParent<Canvas>();
            CanvasScaler canvasScaler = canvas.transform.GetComponent<CanvasScaler>();
            Vector2 referenceResolution = canvasScaler.referenceResolution;

            // Shrinks the panel by 130 units in height and moves its centre down by 15, since (50
            // - 80) * 0.5 = -15.
            panelRect.sizeDelta = new Vector2(0, -panelOffset - canvasOffset);
            panelRect.anchoredPosition = new Vector3(0, (canvasOffset - panelOffset) * 0.5f, 0);
            // A value of 0 scales by width only.
            canvasScaler.matchWidthOrHeight = 0;
            canvasScaler.referenceResolution = new Vector2(referenceResolution.x, referenceResolution.y);
        }
    }
}
