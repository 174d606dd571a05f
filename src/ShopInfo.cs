/*
 * Serializable shop entry: id, content, display price text, a multiple and an integer price.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class ShopInfo{
	public int id;
	public string content;
	public string pricetext;
	public int multiple;
    public int price;
}
