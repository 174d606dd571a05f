/*
 * Serializable localisation row: a string id key with one text per language field.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class GameLanguageData
{
	public string id;
	public string Cn;
	public string En;
	public string Hk;
	public string Jp;
	public string Kr;
	public string FR;
	public string GE;
	public string rs;
}
