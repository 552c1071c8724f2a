/*
 * Scales its own transform in short eased animations: a pop-in on every enable, a brief squash on
 * Pop, and a shrink to zero on PopOut that ends by deactivating the object. Each animation is a
 * coroutine that moves a 0 to 1 timer by Time.deltaTime times speed, so at speed 4 a single-rate
 * phase takes 0.25 s. The popping flag guards only Pop, which measures from the current scale and
 * would keep halving it if runs overlapped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonPop : MonoBehaviour
{
	private bool popping;

	[SerializeField]
	float speed = 4;

	[SerializeField]
	Vector3 startScale = new Vector3(0.2f, 0.2f, 0.2f);

	void OnEnable ()
	{
		// Resetting to one first makes the pop-in end at full size, even after a PopOut left the
		// scale at zero.
		transform.localScale = Vector3.one;
		StartCoroutine(PopInAnim());
	}

	public void ToggleActive ()
	{
		if (gameObject.activeSelf)
		{
			PopOut ();
		}
		else
		{
			gameObject.SetActive (true);
		}
    }

    public void PopOut ()
    {
		// Stops a running pop-in or squash, so two coroutines never write the scale at once.
		StopAllCoroutines();
		// A pop cut short here would otherwise leave the flag set for good.
		popping = false;

		// Coroutines can't start on an inactive object, so an object that is already hidden is
		// left as it is.
		if (gameObject.activeInHierarchy)
		{
       	 	StartCoroutine(PopOutAnim());
		}
    }

	public void Pop ()
	{
		if (!popping)
		{
			StartCoroutine (PopAnim());
		}
	}
	
	IEnumerator PopAnim()
	{
		float timer = 0;
		popping = true;
		// Squashes to half and back at double rate; at speed 4 each half lasts 0.125 s.
		var targetScale = transform.localScale / 2.0f;
		var startScale = transform.localScale;
		while (timer < 1.0f)
		{
			transform.localScale = Vector3.Lerp(startScale, targetScale, Mathf.SmoothStep(0.0f, 1.0f, timer));
			timer += Time.deltaTime * speed * 2;
			yield return null;
		}
		timer = 0;
		while (timer < 1.0f)
		{
			transform.localScale = Vector3.Lerp(targetScale, startScale, Mathf.SmoothStep(0.0f, 1.0f, timer));
			timer += Time.deltaTime * speed * 2;
			yield return null;
		}

		transform.localScale = startScale;
		popping = false;
	}

	IEnumerator PopOutAnim()
	{
		var timer = 0.0f;
		var targetScale = Vector3.zero;
		var startScale = transform.localScale;

		while (timer < 1.0f)
		{
			transform.localScale = Vector3.Lerp(startScale, targetScale, Mathf.SmoothStep(0.0f, 1.0f, timer));
			timer += Time.deltaTime * speed;
			yield return null;
		}
		gameObject.SetActive(false);
	}

	public void PopIn()
	{
		StartCoroutine(PopInAnim());
	}

	IEnumerator PopInAnim()
	{
		float timer = 0;
		var targetScale = transform.localScale;
		while (timer < 1.0f)
		{
			// Overshoots to 110% of the target before settling, so from a unit scale it goes 0.2
			// to 1.1 and then back to 1.
			transform.localScale = Vector3.Lerp(startScale, targetScale * 1.1f, Mathf.SmoothStep(0.0f, 1.0f, timer));
			timer += Time.deltaTime * speed;
			yield return null;
		}
		timer = 0;
		while (timer < 1.0f)
		{
			transform.localScale = Vector3.Lerp(targetScale * 1.1f, targetScale, Mathf.SmoothStep(0.0f, 1.0f, timer));
			timer += Time.deltaTime * speed * 2;
			yield return null;
		}
		transform.localScale = targetScale;
	}
}
