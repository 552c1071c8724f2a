/*
 * Starts Everyplay recording on Start or when OnReadyForRecording passes true, and pauses it in
 * GameEnd.
 */
using UnityEngine;

public class EveryplayRecorder : MonoBehaviour
{

	// Use this for initialization
	private void Start ()
	{
		StartRecording();
	}

	private void StartRecording ()
	{
		// When ResetContainer.hasReset is set, an existing recording is resumed instead of a new
		// one being started.
		if (ResetContainer.hasReset) {
			print ("RESUMING EVERYPLAY RECORDING");
			Everyplay.ResumeRecording ();
		}
		else {
			print ("STARTING EVERYPLAY RECORDING");
			Everyplay.StartRecording ();
		}
	}

	private void OnReadyForRecording (bool enabled)
	{
		if (enabled) StartRecording();
	}

	private void GameEnd ()
	{
		print ("PAUSING EVERYPLAY RECORDING");
		Everyplay.PauseRecording ();
	}
}
