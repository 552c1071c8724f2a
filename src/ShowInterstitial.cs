/*
 * On Start, shows the shared interstitial unless the removeads flag is set.
 */
using UnityEngine;

public class ShowInterstitial : MonoBehaviour {
	void Start () {
        if (SecurePlayerPrefs.GetBool("removeads"))
            return;
        Interstitial.instance.Show();
	}
}
