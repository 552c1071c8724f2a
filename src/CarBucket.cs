/*
 * Shares a new CarMovement list through a static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarBucket : MonoBehaviour
{
    public static CarBucket instance;

    public List<CarMovement> allCars;

    void Awake()
    {
        // If several exist, the last one to wake becomes the instance.
        instance = this;
        allCars = new List<CarMovement>();
    }
}
