/*
 * Pulses the uniform scale between 2 and 2 plus ScaleAdditive while enabled, starting again from 2
 * on each enable.
 */
using UnityEngine;
using System.Collections;

public class ScalingHeart : MonoBehaviour
{
	[SerializeField]
	private float ScaleAdditive;
	[SerializeField]
	private LivesOnDeath livesOnDeath;
	private float frequency = 0;


	private void OnEnable()
	{
		frequency = 0;
		StartCoroutine("Frequency");
	}

	private void OnDisable()
	{
		frequency = 0;
		StopCoroutine("Frequency");
	}

	private IEnumerator Frequency()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.01f);
			frequency += 0.008f;
			// With ScaleAdditive 1, frequency reaches 1 after 125 ticks, so the scale peaks at 3
			// and then falls back.
			float val = Mathf.PingPong(frequency, ScaleAdditive) + 2;

			transform.SetUniformScale(val);
		}
	}
}
