/*
 * Serializable records: BallBodyData holds a ball's static stats and one name string per language
 * field, and BallSaveData holds the player's saved lock state, level, damage and cost, with damage
 * and cost each paired with an int index.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class BallBodyData
{
    public int id;	         //编号
    public string cnname;
    public string enname;
    public string hkname;
    public string jpname;
    public string krname;
    public string frname;
    public string gename;
    public string rsname;
    public bool islock; //初始化   是否解锁
    public float size; //体积
    public float speed; //速度
    public float damage;//伤害
    public float cost;  //消耗
    public int damageindex;
    public int costindex;
}
[System.Serializable]
public class BallSaveData
{
    public bool  m_IsLock;
    public int   m_Level;
    public  float m_Damage;
public  int m_DamageIndex;
    public  float m_Cost;
public  int m_CostIndex;
}
