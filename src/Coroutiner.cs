/*
 * Runs an iterator as a coroutine with no MonoBehaviour of its own: each call creates a new
 * persistent GameObject whose CoroutinerInstance runs the work and destroys that object
 * afterwards.
 */
using UnityEngine;
using System.Collections;

public class Coroutiner
{
	public static Coroutine StartCoroutine(IEnumerator iterationResult)
	{
		var containerObject = new GameObject("Coroutiner");
        var containerObjectComponent = containerObject.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;
        return containerObjectComponent.ProcessWork(iterationResult);
	}
}

public class CoroutinerInstance : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public Coroutine ProcessWork(IEnumerator iterationResult)
	{
		return StartCoroutine(DestroyWhenComplete(iterationResult));
	}

	public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
	{
		// Yielding the nested coroutine makes Destroy wait until the work has finished.
		yield return StartCoroutine(iterationResult);
		Destroy(gameObject);
	}
}
