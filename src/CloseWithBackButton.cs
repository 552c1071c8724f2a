/*
 * Flags a menu as open while this object is enabled, and pops it out through the ButtonPop on the
 * same object when Escape, which is also the Android back key, is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class CloseWithBackButton : MonoBehaviour
{
	public static bool isMenuOpen;

	void OnEnable()
	{
		isMenuOpen = true;
	}

	void OnDisable()
	{
		isMenuOpen = false;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GetComponent<ButtonPop>().PopOut();
		}
	}

	public void QuitApplication()
	{
		Application.Quit();
	}
}
