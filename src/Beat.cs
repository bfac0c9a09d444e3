/*
 * Serializable data holder pairing one beat's length, bpm and index, all set by the constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class Beat
{
    public float length;
    //average bpm of this section
    public float bpm;
    public int index;

    public Beat(float length, float bpm, int index)
    {
        this.length = length;
        this.bpm = bpm;
        this.index = index;
    }
}
