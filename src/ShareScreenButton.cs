using System.IO;
using System.Collections;
using UnityEngine;

/// <summary>
/// For a button that allows the player to share a screenshot.
/// </summary>
public class ShareScreenButton : MonoBehaviour
{
    [TextArea]
    public string screenshotText; // Text to accompany the screenshot being shared
    public string appStoreId; // SET THIS in the inspector to the id of the app on the store
    private string screenshotName = "screenshot.png"; // Name of the file to save - doesn't matter what it is
   
    /// <summary>
    /// Take a screenshot and share it
    /// </summary>
    public void ShareScreenshot()
    {
        // Delete screenshot (from last time)
        var screenShotPath = Application.persistentDataPath + "/" + screenshotName;
        // The old file is removed first so that DelayedShare's File.Exists wait cannot pass on
        // last time's image.
        if (File.Exists(screenShotPath))
        {
            File.Delete(screenShotPath);
        }

        // Write the screenshot
        byte[] ss = ShareScreenSet.Inst.TakeScreenShot().EncodeToPNG();
        File.WriteAllBytes(screenShotPath, ss);

        // Share screenshot and text
        var text = string.Format(screenshotText, PlayerController.instance.score);
        text = text + " http://play.google.com/store/apps/details?id=" + Application.identifier;
        // Coins are granted when the button is pressed, before the share sheet opens or finishes.
        EndOfRound.instance.GiveFreeCoins();
        StartCoroutine(DelayedShare(screenShotPath, text));
        UnityEngine.Analytics.Analytics.CustomEvent("ShareButton_Pressed");
        PlayerPrefs.SetInt("isShare", 1);
    }

    // Wait for the screenshot to finish writing
    private IEnumerator DelayedShare(string screenShotPath, string text)
    {
        // Polls in real time, so it still advances while Time.timeScale is zero.
        while (!File.Exists(screenShotPath))
        {
            yield return new WaitForSecondsRealtime(.05f);
        }       

        // Share through the native share plugin
        NativeShare.Share(text, screenShotPath, string.Empty, string.Empty, "image/png", true, string.Empty);
    }
}
