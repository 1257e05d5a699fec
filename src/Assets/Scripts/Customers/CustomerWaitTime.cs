/*
 * Wait thresholds for one customer type; AddBonusWaitTime shifts all three stages equally, leaving
 * initialOrderDuration unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public struct CustomerWaitTime
{
    public CustomerType type;
    public float initialOrderDuration;
    public int greenToYellow;
    public int yellowToRed;
    public int leave;

    public void AddBonusWaitTime(int addTime)
    {
        greenToYellow += addTime;
        yellowToRed += addTime;
        leave += addTime;
    }
}
