/*
 * Serializable record pairing a payID with a number of days.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class SubscriptionData
{
    public int payID;
    public int days;
}
