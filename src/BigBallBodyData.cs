/*
 * Serializable stat record for a larger ball type, with the same per-language names and stats as
 * BallBodyData plus a required level (needlevel) and a damage radius.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class BigBallBodyData
{
    public int id;
    public bool islock; 
    public string cnname;
    public string enname;
    public string hkname;
    public string jpname;
    public string krname;
    public string frname;
    public string gename;
    public string rsname;
    public float size; //体积
    public float speed; //速度
    public float damage;//伤害
    public float cost;  //消耗
    public int needlevel;
    public float damageRadius;
    public int damageindex;
    public int costindex;
}
