/*
 * A serializable record of one stage's number, lock state and star count.
 */
using UnityEngine;
using System;

[Serializable]
public class StageData
{
    public enum State
    {
        Lock, Play, Clear,
    }
    public State state;
    public int stageNumber;
    public int starCount;
}
