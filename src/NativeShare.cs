/*
 * Takes a screenshot and shares it with text once the file exists. The old file is deleted first,
 * and a coroutine then polls for the new one every 0.2 s, giving up after about 2 s. Only once the
 * file appears is Share called with the text and path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class NativeShare : MonoBehaviour
{
    // ----------------------------------------------
    // Native share
    // ----------------------------------------------

	private const string ScreenshotName="screenshot.png";
    public static void ShareScreenshotWithText( string text )
    {
		string screenshotPath = Application.persistentDataPath + "/" + ScreenshotName;
		// Without this step, the poll could find the previous screenshot and share it.
		File.Delete(screenshotPath);
		Application.CaptureScreenshot(ScreenshotName);
		// A static method has no MonoBehaviour of its own, so the coroutine runs through
		// Coroutiner.
		Coroutiner.StartCoroutine(DelayedShare(text, screenshotPath));
    }

    /// <summary>
    /// The screenshot is written later in the frame rather than during the capture call, hence the
    /// wait.
    /// </summary>
    static IEnumerator DelayedShare(string text, string screenshotPath)
    {
        float startTime = Time.time;
        while (!File.Exists(screenshotPath)) {
            if (Time.time-startTime>2) {
                yield break;
            }
            yield return new WaitForSeconds(.2f);
        }
        Share(text, screenshotPath, string.Empty, string.Empty);
    }

    /// <summary>
    /// Share specified text with imagePath.
    /// </summary>
    /// <param name="shareText">Share text.</param>
    /// <param name="url">URL.</param>
    /// <param name="subject">Optional Subject</param>
    public static void Share(string shareText, string imagePath, string url, string subject = "")
    {
		Debug.LogError("Not implemented, use UberPlugin instead");
		return;
    }

    public static void Share(string shareText, string subject)
    {
       Debug.LogError("Not implemented, use UberPlugin instead");
		return;
    }
}
