/*
 * Serializable record holding an integer id and a company string.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CompanyData
{
	public int id;
	public string company;
}
