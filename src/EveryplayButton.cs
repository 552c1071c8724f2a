/*
 * Tags the recording with the distance score and stops it on start, and opens sharing when
 * clicked.
 */
using UnityEngine;

public class EveryplayButton : MonoBehaviour 
{
	void Start () 
	{
		Everyplay.SetMetadata("distance", ScoreSystem.GetDistanceScore());
        Everyplay.StopRecording();
		print("STOPPED EVERYPLAY RECORDING");
	}
	
	public void Clicked () 
	{
		print("CLICKED EVERYPLAY BUTTON");
		Everyplay.ShowSharingModal();
	}
}
