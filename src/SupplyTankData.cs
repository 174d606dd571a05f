/*
 * Serializable float settings: star speed, min and max ranges for star scale and stick round, a
 * stick length and a ball size.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class SupplyTankData
{
    public float starspeed;
    public float starscalemin;
    public float starscalemax ;
    public float sticklenth ;
    public float stickroundmin ;
    public float stickroundmax;
    public float ballsize ;
}
