/*
 * Shows a floating "+ score ''name''" label that plays a sound and fades out the text, outline and
 * shadow together each time a score is added.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreAdd : MonoBehaviour {

	Graphic graphic;
	
	Outline outline;
	
	Shadow shadow;
	
	Text text;
	
	[SerializeField]
	
	private float animationSpeed = .8f;
	
	public AudioClip scoreSound;
	
	AudioSource audio;

	void Start () 
	{
		graphic = GetComponent<Graphic>();

		outline = GetComponent<Outline>();

		shadow = GetComponent<Shadow>();

		text = GetComponent<Text>();

		audio = GetComponent<AudioSource>();
	}
	
	private IEnumerator AddScoreAnimation()
	{
		float timer = 1.0f;
		
		Color color = graphic.color;
		
		Color outlineColor = outline.effectColor;
		
		while (timer >= 0.0f) 
		{
			color.a = timer;
			
			outlineColor.a = timer;
			
			graphic.color = color;
			
			outline.effectColor = outlineColor;
			
			shadow.effectColor = outlineColor;
			
			// Alpha runs from 1 down to 0, so at the default speed of 0.8 the fade lasts 1.25 s.
			// After the loop everything is set to exactly zero, because the last step can leave a
			// small positive alpha.
			timer -= Time.deltaTime * animationSpeed;
			
			yield return null;
		}
		
		color.a = 0.0f;
		
		outlineColor.a = 0.0f;
		
		graphic.color = color;
		
		outline.effectColor = outlineColor;
		
		shadow.effectColor = outlineColor;
	}
	
	public void AddScore (int score, string name) 
	{
		if (isActiveAndEnabled) 
		{
			text.text = "+ " + score + " \'\'" + name + "\'\'";
			
			// Stopping and restarting by name makes the fade start again from full opacity when
			// scores arrive in quick succession. Both calls use the string form so that
			// StopCoroutine can find the running coroutine.
			StopCoroutine("AddScoreAnimation");
			
			audio.PlayOneShot(scoreSound, .7f);
			
			StartCoroutine("AddScoreAnimation");
		}
	}
}
