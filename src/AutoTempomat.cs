/*
 * Each time any listed key is released, sets the linked Tempomat's speed to the configured value,
 * from 0 to 200.
 */
using System;
using UnityEngine;

public class AutoTempomat : MonoBehaviour
{
    public KeyCode[] tempomatKeys;
    public Tempomat tempomat;

    [Range(0, 200)]
    public int speed = 50;

    void Update()
    {
        for (int i = 0; i < tempomatKeys.Length; i++)
        {
            if (Input.GetKeyUp(tempomatKeys[i]))
            {
                tempomat.SetSpeedExternal(speed);
            }
        }
    }
}
