/*
 * Serializable shop entry with content and price texts, an integer price and a multiple.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ShopInfo
{
	public int id;
	public string content;
	public string pricetext;
	public int multiple;
	public int price;
}
