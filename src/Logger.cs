/*
 * Appends logged messages to one growing text and draws it as a full-screen label on every GUI
 * pass; Log returns early unless the LogErrors flag, read with a false default, is set.
 */
using UnityEngine;

public class Logger : MonoBehaviour {

	private static Logger _instance;
	private static Logger instance {
		get {
			if(_instance==null){
				// The first permitted Log call creates the Logger's own GameObject.
				_instance = new GameObject("Logger").AddComponent<Logger>();
			}
			return _instance;
		}
	}

	private string text;


	// OnGUI for Testing purpose
	private GUIStyle style;
	public static void Log(string message){
		if (!PlayerprefsHelper.GetBool ("LogErrors", false)) {
			return;
		}
		instance.text += message+"\n";
	}
	void Start(){
		style = new GUIStyle();
		style.fontSize = 25;
		style.normal.textColor = new Color(0.95f, 0.5f,1f);

	}
	void OnGUI(){
		GUI.Label(new Rect(0,0,Screen.width,Screen.height),text,style);
	}
}
