/*
 * Keeps a static running score and shows it divided by 1000 with one decimal, pulsing the label's
 * scale and color when points are added. The score lives in two statics: totalScore drives the
 * label during play, and distanceScore holds the same sum as a Base64-encoded Int32 for
 * GetDistanceScore. Awake clears both unless a reset container says otherwise.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ScoreSystem : MonoBehaviour {

	static int totalScore = 0;

	static Text text;

	RectTransform rect;

	private static string distanceScore;

	private static bool lerping;

	private static bool lerpingBack;

	private float lerpTimer;

	[SerializeField]

	private Color firstColor;

	[SerializeField]

	private Color secondColor;

	void Awake()
	{
		// When ResetContainer.hasReset is true, the previous static totals carry over into this
		// scene.
		if (!ResetContainer.hasReset) 
		{
			totalScore = 0;

			byte[] distanceScoreBytes = BitConverter.GetBytes(0);

			distanceScore = Convert.ToBase64String(distanceScoreBytes);
		}

		text = GetComponent<Text>();

		rect = GetComponent<RectTransform>();

		text.text = GetDistanceScore().ToString("0.0");
	}

	void Update()
	{
		if (lerping || lerpingBack) 
		{

			if (lerping)
				lerpTimer += Time.deltaTime * 5;

			if (lerpingBack)
				lerpTimer -= Time.deltaTime * 5;

			// lerpTimer climbs at 5 per second to 1 (0.2 s), scaling the label up to 1.1, and then
			// falls back. AddScore never restarts a pulse while it is returning.
			rect.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.1f, 1.1f, 1.1f), Mathf.SmoothStep(0, 1, lerpTimer));

			double distance = Math.Round((totalScore / 1000d), 1);

			// The color changes only on whole values. For example, totalScore 3000 rounds to 3.0
			// and gets tinted, while 3400 gives 3.4 and leaves the color as it was.
			if (distance == Math.Floor(distance)) 
				
				text.color = Color.Lerp(firstColor, secondColor, Mathf.SmoothStep(0, 1, lerpTimer));

			if (lerpTimer >= 1.0f) 
			{
				lerping = false;

				lerpingBack = true;
			}

			if (lerpTimer <= 0 && lerpingBack) 
			{
				lerpingBack = false;

				lerpTimer = 0;
			}
		}
	}

	public static void AddDistanceScore (int score) 
	{
		Achievements.instance.AddProgress(AchievementType.Lucky, score);

		AddScore(score);

		int storedDistanceScoreInt = BitConverter.ToInt32(Convert.FromBase64String(distanceScore), 0);

		byte[] newDistanceScoreBytes = BitConverter.GetBytes(storedDistanceScoreInt + score);

		distanceScore = Convert.ToBase64String(newDistanceScoreBytes);
	}

	public static void ResetScore () 
	{
		totalScore = 0;

		distanceScore = Convert.ToBase64String(BitConverter.GetBytes(0));

		text.text = GetDistanceScore().ToString("0.0");
	}

	public static double GetDistanceScore () 
	{
		// Example: a stored 12345 gives 12.345, which rounds to 12.3.
		return Math.Round((BitConverter.ToInt32(Convert.FromBase64String(distanceScore), 0) / 1000d), 1);
	}
	
	public static void AddPedestriansScore (int score) 
	{
		Achievements.instance.AddProgress(AchievementType.HitNRun, 1);
		
		Achievements.instance.AddProgress(AchievementType.ManiacDriver, 1);
		
		Achievements.instance.AddProgress(AchievementType.Genocide, 1);
		
		AICarPolice.StartChase();
	}

	private static void AddScore (int score) 
	{
		if (!lerpingBack) 
			
			lerping = true;
		
		totalScore += score;

		double distance = Math.Round((totalScore / 1000d), 1);

		string distanceString = distance.ToString("0.0");

		text.text = distanceString;
	}
}
