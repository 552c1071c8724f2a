/*
 * Every two seconds, while enabled and a car is set, moves this object along its own z axis by
 * minus the car's z and passes the car's velocity to ParticleManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResetObjectPositions : MonoBehaviour {

    public static Transform car;
    public static ResetObjectPositions instance;
    public static bool isEnabled = true;

    private void Awake()
    {
        // The field is static, so the last instance to wake is the one other scripts find.
        instance = this;
        StartCoroutine("DoCheck");
    }

    IEnumerator DoCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(2f);
            if (isEnabled && car != null)
            {
                transform.Translate(new Vector3(0, 0, -car.position.z));
                ParticleManager.instance.worldVelocity = car.gameObject.GetComponent<Rigidbody>().velocity;
            }
        }
    }
}
