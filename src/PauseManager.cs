/*
 * Holds the single pause controller for the scene. Pausing sets timeScale to 0 right away.
 * Resuming runs a real-time 3, 2, 1 countdown, shows "go", and only then restores timeScale, so
 * the game stays frozen during the count. Initialize has to run first: until it does, focus
 * changes are ignored. It also starts two loops that publish frame deltas, one of them zero while
 * paused. Losing app focus pauses the game and the Everyplay recording, and regaining focus
 * resumes both, unless the character is dead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PauseManager : MonoBehaviour
{

	public static PauseManager instance;
	[HideInInspector] public bool pause;
	[SerializeField] private Text countDownText;
	[SerializeField] private GameObject greyOut;
	private int count;
	[SerializeField] private float animationTime = 0.1f;
	public float pausableDeltaTime;
	public float unpausableDeltaTime;
	private float lastTime;
	private float ulastTime;
	private bool isResuming;
	public bool canPause = true;
	private bool isInit;
	void Awake()
	{
		// The first instance wins; any later copy destroys its whole game object.
		if (instance == null) {
			instance = this;
		} else {
			Destroy(gameObject);
		}

		isInit = false;
	}

	public void Initialize(){
		// The game starts frozen and goes through the same countdown as a normal resume.
		Time.timeScale = 0f;
		Resume();
		StartCoroutine(UpdatePausableDeltaTime());
		StartCoroutine(UpdateUnpausableDeltaTime());
		isInit = true;
	}

	public void OnApplicationFocus(bool focus)
	{
		if (!focus && !pause && !Character.instance.isDead && isInit) {
			Everyplay.PauseRecording();
			Pause ();
		} else if(!isResuming && pause && !Character.instance.isDead && isInit && focus){
			Everyplay.ResumeRecording();
			Resume();
		}
	}

	public void Pause()
	{
		Time.timeScale = 0;
		pause = true;
		if(MusicPlayer.instance != null)
		{
			// Music drops to half volume while paused, and the 3-second wait brings it back up.
			MusicPlayer.instance.volumeMultiplier = 0.5f;
		}
	}

	public void DisablePause()
	{
		canPause = false;
	}

	public void EnablePause()
	{
		canPause = true;
	}
	internal void Resume()
	{
		isResuming = true;
		StartCoroutine(WaitforResume());
	}

	private IEnumerator WaitforResume()
	{
		countDownText.gameObject.SetActive(false);
		// Switching the text off and on restarts it, so its display and animation begin fresh with
		// each countdown.
		countDownText.gameObject.SetActive(true);
		greyOut.SetActive(true);
		// With timeScale at 0, scaled waits would never end, so both waits measure
		// realtimeSinceStartup.
		yield return StartCoroutine(WaitForRealSeconds(3, true));
		countDownText.text = "go";
		Time.timeScale = 1f;
		pause = false;
		isResuming = false;
		greyOut.SetActive(false);
		yield return StartCoroutine(WaitForRealSeconds(1, false));
		countDownText.text = string.Empty;
	}

	private IEnumerator AnimateObject(RectTransform t)
	{
		t.gameObject.SetActive(true);
		t.localScale = Vector3.one*2;
		float lastTime = Time.realtimeSinceStartup;
		float timer = 0;
		while(timer <= animationTime)
		{
			float deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			t.localScale = Vector3.Lerp(Vector3.one*2, Vector3.one, Mathf.SmoothStep(0, 1, timer/animationTime));
			timer += deltaTime;
			yield return null;
		}

		t.localScale = Vector3.one;

	}

	private IEnumerator WaitForRealSeconds(float time, bool changeCount = true)
	{
		float start = Time.realtimeSinceStartup;
		int lastCount = 0;
		while (Time.realtimeSinceStartup < start + time)
		{
			NitroButton.buttonDown = false;
			// The shown number is the whole seconds left, rounded up, so a 3-second wait shows 3,
			// then 2, then 1. Each change replays the shrink animation. The nitro button's pressed
			// state is cleared on every waiting frame.
			count = Mathf.CeilToInt (time - (Time.realtimeSinceStartup-start));
			if(count!= lastCount) StartCoroutine(AnimateObject(countDownText.rectTransform));
			lastCount = count;
			if(changeCount) countDownText.text = count.ToString();
			if(MusicPlayer.instance != null && time == 3)
			{
				// Only the 3-second countdown raises the volume: each frame adds the elapsed
				// seconds divided by 5, clamped to 1. Any wait then ends with the volume at full.
				MusicPlayer.instance.volumeMultiplier += (Time.realtimeSinceStartup - start)/5;
				MusicPlayer.instance.volumeMultiplier = Mathf.Clamp01(MusicPlayer.instance.volumeMultiplier);
			}
			yield return null;
		}
		if(MusicPlayer.instance != null)
		{
			MusicPlayer.instance.volumeMultiplier = 1;
		}
	}

	private IEnumerator UpdatePausableDeltaTime()
	{
		// Both loops run from Initialize on; the pausable delta is zero while paused.
		while (true)
		{
			float timestamp = Time.realtimeSinceStartup;
			// Game code can use this delta to stop progress while paused; the other loop's delta
			// keeps running.
			pausableDeltaTime = pause ? 0 : timestamp - lastTime;
			lastTime = timestamp;
			yield return null;
		}
	}

	private IEnumerator UpdateUnpausableDeltaTime()
	{
		while (true)
		{
			float timestamp = Time.realtimeSinceStartup;
			unpausableDeltaTime = timestamp - ulastTime;
			ulastTime = timestamp;
			yield return null;
		}
	}
}
