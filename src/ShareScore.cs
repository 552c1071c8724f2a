using UnityEngine;
using System.Collections;

public class ShareScore : MonoBehaviour {

    private string text;

    public void Clicked()
    {
        text = "Try to beat my score of " + ScoreSystem.GetDistanceScore().ToString() + "! Download Nitro Dash for free on Google Play: https://play.google.com/store/apps/details?id=com.example.carjumping";
        // The banner stays hidden while the screen is read and shared, and is shown again
        // afterwards.
        BannerAd.instance.Hide();
        StartCoroutine(Capture());
    }

    /// <summary>
    /// The screen can be read only once the frame is drawn, so the capture waits for its end.
    /// </summary>
    IEnumerator Capture()
    {
        yield return new WaitForEndOfFrame();

        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        // Reads the whole screen, so the texture has to be created at the screen's width and
        // height.
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenshot.Apply();

        UberPlugin.instance.ShareImage("Nitro Dash", text, screenshot);

        BannerAd.instance.Show();
    }
}
