/*
 * Switches every listed lamp on or off at random, first after startTime seconds and then every
 * interval seconds.
 */
using System.Collections.Generic;
using UnityEngine;


public class ControlAnimateLights : MonoBehaviour
{
    public float interval = 1.0f;
    public float startTime = 1.0f;

    public List<ButtonLamp> controls;

    private int result;

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("Run",startTime,interval);
    }

    void Run()
    {

        foreach (ButtonLamp control in controls)
        {
            // The integer overload excludes the upper bound, so each lamp gets 0 or 1, an even
            // chance of off or on.
            result = Random.Range(0, 2);
            control.on = intToBool(result);
        }
    }

    public static bool intToBool(int Number) {
        return Number != 0 ? true : false;
    }
}
