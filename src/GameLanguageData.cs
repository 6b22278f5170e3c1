/*
 * Serializable row keyed by a string id, with two text fields, Cn and En.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GameLanguageData
{
	public string id;
	public string Cn;
	public string En;
}
