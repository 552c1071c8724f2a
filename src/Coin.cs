/*
 * A pickup under a CoinController that hands itself back through Recycle once the main camera
 * passes it along z, or when a CowCatcher-tagged collider touches it, spawning a particle effect
 * under ResetObjectPositions.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
	public bool isInvisible;
	public float length;
	public float height;
	private CoinController controller;
	[SerializeField]
	private GameObject particleEffect;
	public bool isGear;
	[SerializeField]
	private AudioClip pickupSound;

	void Start()
	{
		controller = GetComponentInParent<CoinController>();
		SphereCollider col = GetComponent<SphereCollider>();

		// Length is the sphere's far edge along z from the origin, and the object is then shifted
		// in x by the radius.
		length = col.radius + col.center.z;
		height = col.radius;
		transform.SetPositionX(transform.position.x + height);

		transform.SetUniformScale(1);
	}

	void Update()
	{
		if (Camera.main.transform.position.z > transform.position.z)
		{
			controller.Recycle(gameObject);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "CowCatcher")
		{
			// A cow catcher without a PlayerCharacter child still spawns the effect and recycles,
			// but plays no sound and awards nothing.
			if (other.transform.parent.FindChild("PlayerCharacter"))
			{
				SFXPlayer.Play(pickupSound, 1.0f);

				if (isGear)
				{
					// A gold character earns two gears per gear pickup; anyone else earns one.
					if (Character.isGold)
						Upgrades.instance.gears += 2;
					else
						Upgrades.instance.gears += 1;

					Achievements.instance.AddProgress(AchievementType.GearsOfCar, 1);
				}
				controller.currencyUpdater.UpdateTextFields();
			}
			GameObject effect = (GameObject)Instantiate(particleEffect, transform.position, Quaternion.Euler(new Vector3(270, 0, 0)));
			effect.transform.parent = ResetObjectPositions.instance.transform;

			controller.Recycle(gameObject);
		}
	}
}
