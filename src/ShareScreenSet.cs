/*
 * Exposes the last instance to wake as Inst, which captures the screen as a new Texture2D.
 */
using UnityEngine;

public class ShareScreenSet : MonoBehaviour {

    public static ShareScreenSet Inst { get; private set; }

    private void Awake() {
        Inst = this;
    }

    public Texture2D TakeScreenShot() {
        return ScreenCapture.CaptureScreenshotAsTexture();
    }
}
