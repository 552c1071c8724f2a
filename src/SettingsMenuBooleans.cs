/*
 * Binds a Toggle to an integer PlayerPref keyed by the Settings name, storing 1 for on and 0 for
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuBooleans : MonoBehaviour
{
	[SerializeField]
	private Settings type;
	[SerializeField]
	private GameObject popup;
	[SerializeField]
	private int defaultValue;
	private Toggle toggle;

	private void Start()
	{
		toggle = GetComponent<Toggle>();

		if (toggle)
		{
			// defaultValue applies only when no pref is stored, and only a value of exactly 1
			// turns the toggle on.
			toggle.isOn = PlayerPrefs.GetInt(type.ToString(), defaultValue) == 1;
		}
	}

	public void SetSetting()
	{
		PlayerPrefs.SetInt(type.ToString(), toggle.isOn ? 1 : 0);
	}

	public void ResetPlayerPrefs()
	{
		popup.SetActive(true);
	}

	public void SetGodMode()
	{
		// GodMode is written only in debug builds.
		if (Debug.isDebugBuild)
			PlayerPrefs.SetInt("GodMode", toggle.isOn ? 1 : 0);
	}
}
